/*
 * Windows form that shows the SxUSB.dll version on load and lists each camera's details when
 * Connect is pressed. On closing it releases every handle it opened. The handle array and the
 * camera count are shared by the three handlers: the connect handler fills them, and the closing
 * handler reads them to know how many handles to close.
 */
using System;
using System.Windows.Forms;
using SxSDKCheck;

namespace SxSDKCheck
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Fixed room for 20 handles is handed to sxOpen, and cameraInfo is indexed in parallel
        /// with it.
        /// </summary>
        IntPtr[] camHandles = new IntPtr[20];
        sxInfoPack[] cameraInfo = new sxInfoPack[20];
        /// <summary>
        /// Stays 0 until a successful connect, so closing the form before then closes nothing.
        /// </summary>
        int numberOfCameras=0;
        uint usbDll=0;

        public Form1()
        {
            InitializeComponent();
        }

        private void Form1_Load(object sender, EventArgs e)
        {
           textBoxInfo.AppendText("SxSDK Checker v0.02\r\n");
           usbDll = SxSDKAccess.sxGetDLLVersion();
           // Prints bits 24–31, 16–23 and 0–7, and bits 8–15 are not shown. For example 0x01020003
           // prints "1.2.3".
           textBoxInfo.AppendText("USB:DLL Version "+((usbDll>>24)&0xff).ToString()+"."+
                                  ((usbDll>>16)&0xff).ToString()+"."+
                                  (usbDll&0xff).ToString()+"\r\n");
        }

        private void buttonConnect_Click_1(object sender, EventArgs e)
        {
            numberOfCameras = SxSDKAccess.sxOpen(camHandles);
            if (numberOfCameras > 0)
            {
                // After a successful open the button is disabled, so sxOpen cannot be called again
                // to overwrite camHandles while the old handles are still open.
                buttonConnect.Enabled = false;
                buttonConnect.Text = "Connected";
                textBoxInfo.AppendText("Number of cameras = "+numberOfCameras.ToString()+"\r\n\r\n");

                for (int i = 0; i < numberOfCameras; i++)
                {
                    textBoxInfo.AppendText("Handle" + i.ToString() + " = " + camHandles[i].ToString() + "\r\n");
                    cameraInfo[i] = sxInfo.readInfoPack(camHandles[i]);
                    // Details are printed only when result equals 1. Otherwise only the handle
                    // line appears for that camera.
                    if (cameraInfo[i].result == 1)
                    {
                        textBoxInfo.AppendText("Firmware = "+cameraInfo[i].upperFirmwareVersion.ToString()+"."+
                                                            cameraInfo[i].lowerFirmwareVersion.ToString("D2")+"\r\n");
                        textBoxInfo.AppendText("Build = " + cameraInfo[i].buildNumber.ToString() + "\r\n");
                        // "X2" prints the code in hex, for example 0x45 shows as "0x45, Name =
                        // MX5".
                        textBoxInfo.AppendText("Model = 0x" + cameraInfo[i].cameraModel.ToString("X2") + ", Name = " + cameraInfo[i].cameraName + "\r\n");
                        textBoxInfo.AppendText("Width = " + cameraInfo[i].imageWidth.ToString() + "\r\n");
                        textBoxInfo.AppendText("Height = " + cameraInfo[i].imageHeight.ToString() + "\r\n");
                        textBoxInfo.AppendText("Front Porch = " + cameraInfo[i].blackPixelsAtStart.ToString() + "\r\n");
                        textBoxInfo.AppendText("Back Porch = " + cameraInfo[i].blackPixelsAtEnd.ToString() + "\r\n");
                        textBoxInfo.AppendText("Fitted = ");
                        if (cameraInfo[i].hasStar2K) textBoxInfo.AppendText("Star2K ");
                        if (cameraInfo[i].hasEEProm) textBoxInfo.AppendText("EEprom ");
                        if (cameraInfo[i].hasGuider) textBoxInfo.AppendText("Guider ");
                        if (cameraInfo[i].hasCooler) textBoxInfo.AppendText("Cooler ");
                        if (cameraInfo[i].hasShutter) textBoxInfo.AppendText("Shutter ");
                        textBoxInfo.AppendText("\r\n\r\n");
                    }
                }
            }
            else textBoxInfo.AppendText("No Sx Cameras found!\r\n");
        }

        private void Form1_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Closes only the first numberOfCameras handles, and the return value of sxClose is
            // ignored.
            for (int i = 0; i < numberOfCameras; i++)
            {
                SxSDKAccess.sxClose(camHandles[i]);
            }
        }
    }
}
