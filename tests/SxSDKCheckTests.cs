/*
 * Checks the SxSDKCheck window and the sxInfo helpers it shares against two cameras, an H694 and a
 * LodeStar, using the same Ui helpers as the CsdkTester tests. Window tests open a fresh form,
 * click connect and inspect the info text box, the handles parsed from it and the connect button's
 * state. The remaining tests call sxInfo and SxSDKAccess directly, opening the cameras themselves.
 */
using System;
using System.Windows.Forms;
using SxSDKCheck;
using Xunit;

public class SxSDKCheckTests {
    static Form1 Shown() {
        Form1 form = new Form1();
        form.Show();
        return form;
    }

    [Fact]
    public void StartShowsTheDriverVersion() {
        using ( Form1 form = Shown() ) {
            // On start the info box holds only the checker's title and the driver version, with
            // nothing from any camera.
            Assert.Equal( "SxSDK Checker v0.02\r\nUSB:DLL Version 1.3.7\r\n", Ui.Info( form ) );
        }
    }

    [Fact]
    public void ConnectListsEachCamera() {
        using ( Form1 form = Shown() ) {
            Ui.Click( form, "buttonConnect" );
            string info = Ui.Info( form );
            Assert.Contains( "Number of cameras = 2\r\n", info );
            // Unlike CsdkTester, this window also lists the front and back porch of each camera.
            Assert.Contains( "Firmware = 1.18\r\nBuild = 1147\r\nModel = 0x57, Name = H694\r\nWidth = 2750\r\nHeight = 2200\r\n"
                + "Front Porch = 16\r\nBack Porch = 12\r\nFitted = EEprom Cooler Shutter \r\n", info );
            Assert.Contains( "Model = 0x46, Name = LodeStar\r\nWidth = 752\r\nHeight = 580\r\n", info );
            Assert.Equal( 2, Ui.Handles( info ).Length );
            Button connect = Ui.Get<Button>( form, "buttonConnect" );
            // A successful connect relabels the button Connected and disables it, so connect
            // cannot run twice.
            Assert.Equal( "Connected", connect.Text );
            Assert.False( connect.Enabled );
        }
    }

    [Fact]
    public void ConnectWithoutCamerasSaysSoAndKeepsTheButton() {
        Ui.WithSetting( "SXUSB_CAMERAS", "0", () => {
            using ( Form1 form = Shown() ) {
                Ui.Click( form, "buttonConnect" );
                Assert.EndsWith( "No Sx Cameras found!\r\n", Ui.Info( form ) );
                Button connect = Ui.Get<Button>( form, "buttonConnect" );
                // With no cameras the button keeps its Connect label and stays enabled, so
                // connecting can be tried again.
                Assert.Equal( "Connect", connect.Text );
                Assert.True( connect.Enabled );
            }
        } );
    }

    [Fact]
    public void ClosingTheWindowClosesEachHandle() {
        Form1 form = Shown();
        Ui.Click( form, "buttonConnect" );
        IntPtr[] handles = Ui.Handles( Ui.Info( form ) );
        form.Close();
        Assert.Equal( 2, handles.Length );
        // Each handle parsed before closing must give 0 from sxClose once the form is gone.
        foreach ( IntPtr handle in handles ) Assert.Equal( 0, SxSDKAccess.sxClose( handle ) );
    }

    [Fact]
    public void ModelNumbersNameTheirModels() {
        Assert.Equal( "H694", sxInfo.getModelName( 0x57 ) );
        Assert.Equal( "LodeStar", sxInfo.getModelName( 0x46 ) );
        // 40 here is decimal, unlike the hexadecimal model numbers around it.
        Assert.Equal( "H814", sxInfo.getModelName( 40 ) );
        Assert.Equal( "UltraStarC", sxInfo.getModelName( 0xBC ) );
        // Numbers with no known model, including 0x1FF, map to Unknown.
        Assert.Equal( "Unknown", sxInfo.getModelName( 0x17 ) );
        Assert.Equal( "Unknown", sxInfo.getModelName( 0x1FF ) );
    }

    [Fact]
    public void InfoPackReadsFeatureBitsAndAsksForTheBuildFromFirmware1_16() {
        IntPtr[] handles = new IntPtr[20];
        Assert.Equal( 2, SxSDKAccess.sxOpen( handles ) );
        sxInfoPack h694 = sxInfo.readInfoPack( handles[0] );
        sxInfoPack lodeStar = sxInfo.readInfoPack( handles[1] );
        Assert.Equal( new[] { false, true, false, true, true },
            new[] { h694.hasStar2K, h694.hasEEProm, h694.hasGuider, h694.hasCooler, h694.hasShutter } );
        Assert.Equal( new[] { true, false, true, false, false },
            new[] { lodeStar.hasStar2K, lodeStar.hasEEProm, lodeStar.hasGuider, lodeStar.hasCooler, lodeStar.hasShutter } );
        Assert.Equal( new[] { 1, 18, 1147 }, new[] { h694.upperFirmwareVersion, h694.lowerFirmwareVersion, h694.buildNumber } );
        Assert.Equal( new[] { 1, 4, 0 }, new[] { lodeStar.upperFirmwareVersion, lodeStar.lowerFirmwareVersion, lodeStar.buildNumber } );
        // A successful info read reports result 1.
        Assert.Equal( 1, h694.result );
    }
}
