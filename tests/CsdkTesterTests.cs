/*
 * Drives the CsdkTester window as a user would, clicking buttons by name, moving sliders and radio
 * buttons, and reading back the info text box and labels, then calls the SDK wrappers
 * (sxUtilities, sxImage, sxInfo, SxSDKAccess) directly. Window tests start from Shown, and those
 * that need a camera go through Selected, which connects before choosing a combo index so the
 * camera list is filled first. Camera handles are not kept in fields; they are parsed from the
 * info text with Ui.Handles, index 0 being the H694 and 1 the LodeStar. Timer-driven results such
 * as cooling and countdowns are checked with Ui.WaitFor, which pumps messages until the condition
 * holds or the timeout passes.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using CsdkTester;
using SxDotNet;
using Xunit;

public class CsdkTesterTests {
    /// <summary>
    /// Full-frame LodeStar pixel count, 752 × 580 = 436160, kept as text because it is compared
    /// against label and info strings.
    /// </summary>
    const string lodeStarPixels = "436160"; // 752 x 580

    /// <summary>
    /// Shows the form so its controls get handles and its timers can tick during WaitFor.
    /// </summary>
    static Form1 Shown() {
        Form1 form = new Form1();
        form.Show();
        return form;
    }

    // Connects and selects a camera: 0 the H694, 1 the LodeStar.
    static Form1 Selected( int camera ) {
        Form1 form = Shown();
        Ui.Click( form, "buttonConnect" );
        // Setting SelectedIndex from code raises the combo's selection change just as a user pick
        // would, so the camera's details are written to the info box.
        Ui.Get<ComboBox>( form, "comboBoxCamera" ).SelectedIndex = camera;
        return form;
    }

    // Sets the exposure time with a unit's radio button and the slider.
    static void SetExposure( Form1 form, string unit, int value ) {
        // The unit is checked before the slider moves, so the label and time are recomputed with
        // the new unit.
        Ui.Get<RadioButton>( form, unit ).Checked = true;
        Ui.Get<TrackBar>( form, "trackBarExposure" ).Value = value;
    }

    static string Label( Form1 form, string name ) {
        return Ui.Get<Label>( form, name ).Text;
    }

    [Fact]
    public void StartShowsVersionsAndTheDefaultExposure() {
        using ( Form1 form = Shown() ) {
            Assert.Equal( "DLL Version 1.0.0.0", Label( form, "label2" ) );
            Assert.Equal( "USB:DLL Version 1.3.7", Label( form, "label3" ) );
            Assert.Equal( "2000 ms", Label( form, "labelSetTime" ) );
            // Before any connect these buttons must write nothing, so the info box stays empty.
            foreach ( string button in new[] { "buttontakeImage", "buttonExpRead", "buttonGated" } ) Ui.Click( form, button );
            Assert.Equal( "", Ui.Info( form ) );
        }
    }

    [Fact]
    public void ConnectListsTheCamerasForSelection() {
        using ( Form1 form = Shown() ) {
            Ui.Click( form, "buttonConnect" );
            string info = Ui.Info( form );
            // Connect writes one block per camera; the H694 block lists what is fitted, which
            // later decides which controls are enabled.
            Assert.Contains( "Number of cameras = 2\r\n", info );
            Assert.Contains( "Firmware = 1.18\r\nBuild = 1147\r\nModel = 0x57, Name = H694\r\nWidth = 2750\r\nHeight = 2200\r\n"
                + "Fitted = EEprom Cooler Shutter \r\n", info );
            Assert.Contains( "Firmware = 1.04\r\nBuild = 0\r\nModel = 0x46, Name = LodeStar\r\n", info );
            ComboBox cameras = Ui.Get<ComboBox>( form, "comboBoxCamera" );
            Assert.True( cameras.Visible );
            Assert.Equal( new object[] { "H694", "LodeStar" }, cameras.Items.Cast<object>() );
        }
    }

    [Fact]
    public void ConnectWithoutCamerasSaysSo() {
        // With SXUSB_CAMERAS at 0 no cameras are reported, so the combo box stays hidden.
        Ui.WithSetting( "SXUSB_CAMERAS", "0", () => {
            using ( Form1 form = Shown() ) {
                Ui.Click( form, "buttonConnect" );
                Assert.EndsWith( "No Sx Cameras found!\r\n", Ui.Info( form ) );
                Assert.False( Ui.Get<ComboBox>( form, "comboBoxCamera" ).Visible );
            }
        } );
    }

    [Fact]
    public void SelectingACameraEnablesWhatItHas() {
        using ( Form1 form = Selected( 0 ) ) {
            Assert.EndsWith( "selectedCamera = 0\r\nhasShutter = True\r\nName = H694\r\n", Ui.Info( form ) );
            Assert.True( Ui.Get<Button>( form, "buttonShutter" ).Enabled );
            CheckBox cooler = Ui.Get<CheckBox>( form, "checkBoxCooler" );
            Assert.True( cooler.Enabled && cooler.Checked );
            // The first parsed handle is the H694's, used to read its cooler directly while the
            // window keeps it open.
            IntPtr handle = Ui.Handles( Ui.Info( form ) )[0];
            // The H694 starts at 20.0 degrees in CoolerConvertsCelsiusToTenthsOfAKelvinAndBack, so
            // dropping below 20 shows the ticked cooler is driving it.
            Assert.True( Ui.WaitFor( () => sxUtilities.coolerTemp( handle ) < 20.0F ), "the H694 cools" );

            // Switching to the LodeStar, which has neither shutter nor cooler, must disable both
            // controls again.
            Ui.Get<ComboBox>( form, "comboBoxCamera" ).SelectedIndex = 1;
            Assert.EndsWith( "selectedCamera = 1\r\nhasShutter = False\r\nName = LodeStar\r\n", Ui.Info( form ) );
            Assert.False( Ui.Get<Button>( form, "buttonShutter" ).Enabled );
            Assert.False( cooler.Enabled );
        }
    }

    [Fact]
    public void SelectingPassesOverACameraWhoseInfoReadFailed() {
        // With SXUSB_UNREADABLE at 0 the info read of camera 0 fails, so only the LodeStar is
        // listed.
        Ui.WithSetting( "SXUSB_UNREADABLE", "0", () => {
            using ( Form1 form = Shown() ) {
                Ui.Click( form, "buttonConnect" );
                ComboBox cameras = Ui.Get<ComboBox>( form, "comboBoxCamera" );
                Assert.Equal( new object[] { "LodeStar" }, cameras.Items.Cast<object>() );
                cameras.SelectedIndex = 0;
                // List index 0 maps to camera 1, because the skipped camera keeps its own number.
                Assert.EndsWith( "selectedCamera = 1\r\nhasShutter = False\r\nName = LodeStar\r\n", Ui.Info( form ) );
                SetExposure( form, "radioButtonMs", 50 );
                Ui.Click( form, "buttontakeImage" );
                Assert.EndsWith( "Read result = " + lodeStarPixels + "\r\n", Ui.Info( form ) );
            }
        } );
    }

    [Fact]
    public void ShutterButtonTogglesTheCamerasShutter() {
        using ( Form1 form = Selected( 0 ) ) {
            Button shutter = Ui.Get<Button>( form, "buttonShutter" );
            // The first click sends shutter data 0x00 and relabels the button Open; the second
            // sends 0x01 and restores Close.
            shutter.PerformClick();
            Assert.EndsWith( "Shutter Data = 0x00\r\n", Ui.Info( form ) );
            Assert.Equal( "Open", shutter.Text );
            shutter.PerformClick();
            Assert.EndsWith( "Shutter Data = 0x01\r\n", Ui.Info( form ) );
            Assert.Equal( "Close", shutter.Text );
        }
    }

    [Fact]
    public void CoolerFollowsTheSetPointAndTheCheckBox() {
        using ( Form1 form = Selected( 0 ) ) {
            // The slider counts tenths of a degree, so 190 gives the set point label 19.
            Ui.Get<TrackBar>( form, "trackBarTemp" ).Value = 190;
            Assert.Equal( "19", Label( form, "labelSetTemp" ) );
            Assert.True( Ui.WaitFor( () => Label( form, "labelActualTemp" ) == "19" ), "cools to the set point" );
            Ui.Get<CheckBox>( form, "checkBoxCooler" ).Checked = false;
            Assert.Equal( "OFF", Ui.Get<CheckBox>( form, "checkBoxCooler" ).Text );
            // With the cooler off the reading drifts back to 20, the starting temperature.
            Assert.True( Ui.WaitFor( () => Label( form, "labelActualTemp" ) == "20" ), "warms back once off" );
        }
    }

    [Fact]
    public void ExposureUnitsSetTheLabelAndTheTime() {
        using ( Form1 form = Selected( 1 ) ) {
            // Each unit scales the same slider differently: 3 minutes, 40 ms, 5 tenths shown as
            // 500 ms, and 7 seconds.
            SetExposure( form, "radioButtonMinutes", 3 );
            Assert.Equal( "3 mins", Label( form, "labelSetTime" ) );
            SetExposure( form, "radioButtonMs", 40 );
            Assert.Equal( "40 ms", Label( form, "labelSetTime" ) );
            SetExposure( form, "radioButtonTenths", 5 );
            Assert.Equal( "500 ms", Label( form, "labelSetTime" ) );
            SetExposure( form, "radioButtonSeconds", 7 );
            Assert.Equal( "7 secs", Label( form, "labelSetTime" ) );
            Ui.Click( form, "buttonSetTime" );
            // After Set Time with 7 secs the LodeStar timer holds at most 7000 ms; the 6500 floor
            // leaves room for it counting down before the read.
            UInt32 left = sxUtilities.getTimer( Ui.Handles( Ui.Info( form ) )[1] );
            Assert.InRange( left, 6500u, 7000u );
        }
    }

    [Fact]
    public void SetTimeCountsTheCameraTimerDown() {
        using ( Form1 form = Shown() ) {
            // Without a connected camera Set Time still writes the label, expected to read this
            // zero text.
            Ui.Click( form, "buttonSetTime" );
            // A condition that is never true just pumps messages for 200 ms, letting any timer
            // tick.
            Ui.WaitFor( () => false, 200 );
            Assert.Equal( "Time Reamining 0 ms", Label( form, "labelGetTime" ) );
        }
        using ( Form1 form = Selected( 1 ) ) {
            SetExposure( form, "radioButtonTenths", 5 );
            Ui.Click( form, "buttonSetTime" );
            // Mid-countdown text is matched as a nonzero number with ms right after it, while the
            // finished text checked next is exactly Time remaining = 0 ms.
            Assert.True( Ui.WaitFor( () => Regex.IsMatch( Label( form, "labelGetTime" ), @"^Time remaining = [1-9]\d*ms$" ) ), "counts" );
            Assert.True( Ui.WaitFor( () => Label( form, "labelGetTime" ) == "Time remaining = 0 ms" ), "runs out" );
        }
    }

    [Fact]
    public void ImageExposesReadsAndPaintsTheFrame() {
        using ( Form1 form = Selected( 1 ) ) {
            // 50 ms is under a second, so the image is taken and read without a countdown.
            SetExposure( form, "radioButtonMs", 50 );
            Ui.Click( form, "buttontakeImage" );
            Assert.EndsWith( "Read result = " + lodeStarPixels + "\r\n", Ui.Info( form ) );
            Assert.Equal( lodeStarPixels, Label( form, "labelPixelNumber" ) );
            // The label starts with a signed whole number of milliseconds.
            Assert.Matches( @"^-?\d+ ms", Label( form, "labelDn" ) );
            Panel panel = Ui.Get<Panel>( form, "panelImage" );
            using ( Bitmap shown = new Bitmap( panel.Width, panel.Height ) ) {
                panel.DrawToBitmap( shown, new Rectangle( 0, 0, panel.Width, panel.Height ) );
                // One pixel at the sampled point and one near the corner are compared.
                Color spot = shown.GetPixel( 190, 176 ), corner = shown.GetPixel( 4, 4 );
                // A grey frame has equal red, green and blue, and the sampled point must be
                // brighter than the corner.
                Assert.True( spot.R == spot.G && spot.G == spot.B && spot.R > corner.R, "a grey frame with its bright spot: " + spot + " " + corner );
            }
        }
    }

    [Fact]
    public void ArmImageReadsThroughTheGatedExposure() {
        using ( Form1 form = Selected( 1 ) ) {
            SetExposure( form, "radioButtonMs", 50 );
            // The gated button takes the same full frame as the plain image button.
            Ui.Click( form, "buttonGated" );
            Assert.EndsWith( "Read result = " + lodeStarPixels + "\r\n", Ui.Info( form ) );
            Assert.Equal( lodeStarPixels, Label( form, "labelPixelNumber" ) );
        }
    }

    [Fact]
    public void ExposeReadUnderASecondReadsAtOnce() {
        using ( Form1 form = Selected( 0 ) ) {
            SetExposure( form, "radioButtonMs", 50 );
            Ui.Click( form, "buttonExpRead" );
            // Under a second the read follows at once: H694 full frame 2750 × 2200 = 6050000
            // pixels, and Abort is never enabled.
            Assert.EndsWith( "Result = 1,  Time remaining = 0\r\nRead result = 6050000\r\n", Ui.Info( form ) );
            Assert.False( Ui.Get<Button>( form, "buttonAbort" ).Enabled );
        }
    }

    [Fact]
    public void ExposeReadFromASecondCountsDownThenReads() {
        using ( Form1 form = Selected( 1 ) ) {
            // Ten tenths is 1000 ms, long enough that the click returns before the read and leaves
            // Abort enabled during the countdown.
            SetExposure( form, "radioButtonTenths", 10 );
            Ui.Click( form, "buttonExpRead" );
            Assert.DoesNotContain( "Read result", Ui.Info( form ) );
            Assert.True( Ui.Get<Button>( form, "buttonAbort" ).Enabled );
            Assert.True( Ui.WaitFor( () => Ui.Info( form ).EndsWith( "Read result = " + lodeStarPixels + "\r\n" ) ), "reads at 0" );
            Assert.Equal( "Time remaining = 0 ms", Label( form, "labelGetTime" ) );
            Assert.False( Ui.Get<Button>( form, "buttonAbort" ).Enabled );
        }
    }

    [Fact]
    public void AbortStopsTheExposureWait() {
        using ( Form1 form = Selected( 1 ) ) {
            SetExposure( form, "radioButtonTenths", 10 );
            Ui.Click( form, "buttonExpRead" );
            Ui.Click( form, "buttonAbort" );
            Assert.True( Ui.WaitFor( () => Ui.Info( form ).EndsWith( "Exposure Aborted\r\n" ) ), "aborted" );
            // Waits past the 1000 ms exposure to show no read arrives once aborted.
            Ui.WaitFor( () => false, 1500 );
            Assert.EndsWith( "Exposure Aborted\r\n", Ui.Info( form ) );
            Assert.Equal( "Time remaining = 0 ms", Label( form, "labelGetTime" ) );
            Assert.False( Ui.Get<Button>( form, "buttonAbort" ).Enabled );
        }
    }

    [Fact]
    public void ClosingTheWindowClosesEachHandle() {
        Form1 form = Selected( 0 );
        // Both handles are taken before closing, since the info box goes away with the form.
        IntPtr[] handles = Ui.Handles( Ui.Info( form ) );
        form.Close();
        Assert.Equal( 2, handles.Length );
        // sxClose is expected to return 0 for each handle once the form has closed it.
        foreach ( IntPtr handle in handles ) Assert.Equal( 0, SxSDKAccess.sxClose( handle ) );
    }

    static IntPtr[] OpenCameras() {
        // sxOpen fills this array and returns how many cameras it opened, here 2.
        IntPtr[] handles = new IntPtr[20];
        Assert.Equal( 2, SxSDKAccess.sxOpen( handles ) );
        return handles;
    }

    [Fact]
    public void CoolerConvertsCelsiusToTenthsOfAKelvinAndBack() {
        IntPtr handle = OpenCameras()[0];
        // An untouched H694 reads 20.0 degrees.
        Assert.Equal( 20.0F, sxUtilities.coolerTemp( handle ) );
        sxCoolerPack pack = new sxCoolerPack();
        pack.camHandle = handle;
        pack.coolerON = true;
        pack.setPoint = 19.5F;
        pack.currentTemperature = 0.0F;
        sxUtilities.cooler( pack );
        Assert.Equal( 1, pack.result );
        Assert.True( pack.coolerState );
        // The pack's current temperature is the reading at the time of the call, still 20.0, not
        // the set point.
        Assert.Equal( 20.0F, pack.currentTemperature );
        // 19.5 is reached within two seconds, so half degrees survive the conversion both ways.
        Assert.True( Ui.WaitFor( () => sxUtilities.coolerTemp( handle ) == 19.5F, 2000 ), "reaches 19.5" );
    }

    [Fact]
    public void BinnedAreaReadsBinnedWidthTimesHeight() {
        sxExposurePack pack = new sxExposurePack();
        pack.camHandle = OpenCameras()[1];
        pack.xOffset = 10;
        pack.yOffset = 20;
        pack.imageWidth = 30;
        pack.imageHeight = 40;
        pack.xBin = 2;
        pack.yBin = 4;
        pack.exposureTime = 10;
        UInt16[] pixels = new UInt16[2000];
        // The expected count is imageWidth times imageHeight, 30 × 40 = 1200, not divided by xBin
        // or yBin; the 2000-element buffer holds it.
        Assert.Equal( 1200, sxImage.makeImage( pack, ref pixels ) );
        Assert.Equal( 1, sxImage.makeExposure( pack, true ) );
        // With a 10 ms exposure the timer is expected at zero by the time it is read.
        Assert.Equal( 0u, sxUtilities.getTimer( pack.camHandle ) );
        Assert.Equal( 1200, sxImage.readImage( pack, ref pixels ) );
    }

    [Fact]
    public void UltraStarCModelNumberNamesTheUltraStarC() {
        Assert.Equal( sxModels.nameUltraStarC, sxInfo.getModelName( sxModels.UltraStarC ) );
    }

    [Fact]
    public void InfoPackReadsFeatureBitsAndAsksForTheBuildFromFirmware1_16() {
        IntPtr[] handles = OpenCameras();
        sxInfoPack h694 = sxInfo.readInfoPack( handles[0] );
        sxInfoPack lodeStar = sxInfo.readInfoPack( handles[1] );
        // Flags are compared in the order Star2K, EEProm, guider, cooler, shutter.
        Assert.Equal( new[] { false, true, false, true, true },
            new[] { h694.hasStar2K, h694.hasEEProm, h694.hasGuider, h694.hasCooler, h694.hasShutter } );
        Assert.Equal( new[] { true, false, true, false, false },
            new[] { lodeStar.hasStar2K, lodeStar.hasEEProm, lodeStar.hasGuider, lodeStar.hasCooler, lodeStar.hasShutter } );
        // Firmware 1.18 is at least 1.16, so the build 1147 is read; the LodeStar at 1.04 gets
        // build 0.
        Assert.Equal( new[] { 1, 18, 1147 }, new[] { h694.upperFirmwareVersion, h694.lowerFirmwareVersion, h694.buildNumber } );
        Assert.Equal( new[] { 1, 4, 0 }, new[] { lodeStar.upperFirmwareVersion, lodeStar.lowerFirmwareVersion, lodeStar.buildNumber } );
    }
}
