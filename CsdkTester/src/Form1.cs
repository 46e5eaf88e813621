/*
 * A Windows Forms test harness for cameras reached through the SxDotNet wrapper. Connect opens
 * every camera and reads an info pack for each one, and the combo box maps a chosen item back to
 * its camera index. Choosing a camera enables its shutter and cooler controls, and the 500 ms
 * timer1 then pushes set-point changes or polls the temperature. Exposure time comes from the
 * trackbar times the chosen unit, held in timerValue. Each capture path fills the camera's
 * exposure pack and ends in getImage, which fills pixelBuffer, raises imageFlag and invalidates
 * the panel so its Paint handler draws the frame once.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Threading;
using System.Runtime.InteropServices;
using SxDotNet;

namespace CsdkTester
{
	public class Form1 : System.Windows.Forms.Form
	{
		/// <summary>
		/// Sizes every per-camera array below; sxOpen fills camHandles and returns the camera
		/// count, which the loops treat as the number of valid entries.
		/// </summary>
		private const int maxNumberOfCameras = 20;
        public Form1()
        {
            InitializeComponent();
        }
        #region csSDKTest
        private System.Windows.Forms.Button buttonConnect;
        private System.Windows.Forms.TextBox textBoxInfo;
        private System.Windows.Forms.ComboBox comboBoxCamera;
        private System.Windows.Forms.Label labelSelect;
        private System.Windows.Forms.Button buttonShutter;
        private System.Windows.Forms.GroupBox groupBoxShutter;
        private System.Windows.Forms.GroupBox groupBoxCooler;
        private System.Windows.Forms.Label labelActualTemp;
        private System.Windows.Forms.Label labelActual;
        private System.Windows.Forms.Label labelSetTemp;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TrackBar trackBarTemp;
        private System.Windows.Forms.CheckBox checkBoxCooler;
        private System.Windows.Forms.Timer timer1;
        private System.Windows.Forms.GroupBox groupBoxImage;
        private System.Windows.Forms.TrackBar trackBarExposure;
        private System.Windows.Forms.RadioButton radioButtonTenths;
        private System.Windows.Forms.RadioButton radioButtonSeconds;
        private System.Windows.Forms.RadioButton radioButtonMinutes;
        private System.Windows.Forms.Button buttonSetTime;
        private System.Windows.Forms.Label labelGetTime;
        private System.Windows.Forms.Label labelSetTime;
        private System.Windows.Forms.Timer timer2;
        private System.Windows.Forms.Button buttontakeImage;
        private System.Windows.Forms.Label labelPixels;
        private System.Windows.Forms.Label labelPixelNumber;
        private System.Windows.Forms.Panel panelImage;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Button buttonExpRead;
        private System.Windows.Forms.Timer timerExp;
        private System.Windows.Forms.Button buttonAbort;
        private System.Windows.Forms.RadioButton radioButtonMs;
        private System.Windows.Forms.Label labelDnld;
        private System.Windows.Forms.Label labelDsp;
        private System.Windows.Forms.Label labelDn;
        private System.Windows.Forms.Label labelDs;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Button buttonGated;
        /// <summary>
        /// Only the first numberOfCameras entries hold opened handles; Form1_FormClosing closes
        /// exactly those.
        /// </summary>
        private IntPtr[] camHandles = new IntPtr[maxNumberOfCameras];
        private sxInfo info = new sxInfo();
        /// <summary>
        /// Indexed by camera number, not by combo position; entries whose result is not 1 stay in
        /// the array but never reach the combo box.
        /// </summary>
        private sxInfoPack[] cameraInfo = new sxInfoPack[maxNumberOfCameras];
        private sxExposurePack camImgData = new sxExposurePack();
        private sxExposurePack[] cameraImageData = new sxExposurePack[maxNumberOfCameras];
        private sxModels modelData = new sxModels();
        private int numberOfCameras = 0;
        private int selectedCamera = 0;
        /// <summary>
        /// Maps a combo item position to a camera index, because cameras with a failed info read
        /// are skipped. Example: camera 0 fails and camera 1 succeeds, so camera 1 becomes item 0
        /// and comboCameraIndex[0] = 1.
        /// </summary>
        private int[] comboCameraIndex = new int[maxNumberOfCameras];
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Capture and shutter buttons stay disabled until a camera is picked, since their handlers
        /// index cameraInfo with selectedCamera. updateTime seeds timerValue from the designer
        /// defaults (Tenths, value 20), giving 2000 ms.
        /// </summary>
        private void Form1_Load(object sender, System.EventArgs e)
        {
            buttonShutter.Enabled = false;
            buttonSetTime.Enabled = false;
            buttontakeImage.Enabled = buttonExpRead.Enabled = buttonGated.Enabled = false;
            updateTime();
            label2.Text = "DLL Version " + info.dllVersion;
            // Fills every slot from camImgData before any capture path writes fields into
            // cameraImageData[selectedCamera].
            for (int i = 0; i < maxNumberOfCameras; i++) cameraImageData[i] = camImgData;
            UInt32 version = sxInfo.getUsbVersion();
            // Takes the top byte, the third byte and the low byte of the packed version, and bits
            // 8 to 15 are not shown. Example: 0x01020003 displays as "1.2.3".
            label3.Text = "USB:DLL Version " + ((version >> 24) & 0xFF) + "." + ((version >> 16) & 0xFF) + "." + (version & 0xFF);
        }
        /// <summary>
        /// Closes each handle opened by Connect, then releases the memory stream that the paint
        /// handler can decode from.
        /// </summary>
        private void Form1_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (numberOfCameras > 0)
                for (int i = 0; i < numberOfCameras; i++) SxSDKAccess.sxClose(camHandles[i]);
            ms.Dispose();
        }
        
        private void buttonConnect_Click(object sender, System.EventArgs e)
        {
            textBoxInfo.Text += "SxSDK Tester Utility\r\n";
            // sxOpen writes handles into camHandles, and its return value is used as the count;
            // zero or less takes the "No Sx Cameras found" branch.
            numberOfCameras = SxSDKAccess.sxOpen(camHandles);
            if (numberOfCameras > 0)
            {
                buttonConnect.Enabled = false;
                buttonConnect.Text = "Connected";
                textBoxInfo.Text += "Number of cameras = " + numberOfCameras + "\r\n\r\n";
                for (int i = 0; i < numberOfCameras; i++)
                {
                    textBoxInfo.Text += "Handle" + i + " = " + camHandles[i] + "\r\n";
                    cameraInfo[i] = sxInfo.readInfoPack(camHandles[i]);
                    // Only cameras whose info pack reports result 1 are logged and offered in the
                    // combo box.
                    if (cameraInfo[i].result == 1) {
                        textBoxInfo.Text +="Firmware = " + cameraInfo[i].upperFirmwareVersion
						+ "." + cameraInfo[i].lowerFirmwareVersion.ToString("D2") + "\r\n";
						textBoxInfo.Text +="Build = " + cameraInfo[i].buildNumber + "\r\n";
                        textBoxInfo.Text +="Model = 0x" + cameraInfo[i].cameraModel.ToString("X2")
						+ ", Name = " + cameraInfo[i].cameraName + "\r\n";
                        textBoxInfo.Text +="Width = " + cameraInfo[i].imageWidth + "\r\n";
                        textBoxInfo.Text +="Height = " + cameraInfo[i].imageHeight + "\r\n";
                        textBoxInfo.Text +="Fitted = ";
                        if (cameraInfo[i].hasStar2K) textBoxInfo.Text +="Star2K ";
                        if (cameraInfo[i].hasEEProm) textBoxInfo.Text +="EEprom ";
                        if (cameraInfo[i].hasGuider) textBoxInfo.Text +="Guider ";
                        if (cameraInfo[i].hasCooler) textBoxInfo.Text +="Cooler ";
                        if (cameraInfo[i].hasShutter) textBoxInfo.Text +="Shutter ";
                        if (cameraInfo[i].isInterlaced) textBoxInfo.Text +="Interlaced CCD ";
                        textBoxInfo.Text += "\r\n\r\n";
                        // Items.Add returns the new item's position, which keys comboCameraIndex
                        // so the selection handler can recover i.
                        comboCameraIndex[comboBoxCamera.Items.Add(cameraInfo[i].cameraName)] = i;
                    }
                }
                labelSelect.Visible = true;
                comboBoxCamera.Visible = true;
            }
            else textBoxInfo.Text +="No Sx Cameras found!\r\n";
        }

        /// <summary>
        /// Resets cooler and shutter controls first, so a camera without them does not inherit the
        /// previous camera's state. Unchecking the cooler box also fires CheckedChanged. It then
        /// enables only what cameraInfo reports for the new camera.
        /// </summary>
        private void comboBoxCamera_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            buttonSetTime.Enabled = true;
            buttontakeImage.Enabled = buttonExpRead.Enabled = buttonGated.Enabled = true;
            timer1.Enabled = false;
            checkBoxCooler.Checked = false;
            checkBoxCooler.Enabled = false;
            buttonShutter.Enabled = false;

            selectedCamera = comboCameraIndex[comboBoxCamera.SelectedIndex];
            textBoxInfo.Text +="selectedCamera = " + selectedCamera + "\r\n";
            textBoxInfo.Text +="hasShutter = " + cameraInfo[selectedCamera].hasShutter + "\r\n";
            textBoxInfo.Text +="Name = " + cameraInfo[selectedCamera].cameraName + "\r\n";
            if (cameraInfo[selectedCamera].hasShutter)
            {
                buttonShutter.Enabled = true;
                // Closing the shutter on selection gives the toggle button a known starting state
                // that matches its initial "Close" text.
                sxUtilities.closeShutter(camHandles[selectedCamera]);
            }
            if (cameraInfo[selectedCamera].hasCooler)
            {
                timer1.Enabled = true;
                checkBoxCooler.Enabled = true;
                checkBoxCooler.Checked = true;
                // Makes the next timer1 tick send the full cooler pack instead of only reading the
                // temperature.
                setPointChanged = true;
            }
        }
        /// <summary>
        /// The button text decides the direction: "Close" closes the shutter and relabels the
        /// button "Open", and the reverse holds for "Open". The returned value is logged in hex.
        /// </summary>
        private void buttonShutter_Click(object sender, System.EventArgs e)
        {
            int Result = 0;
            if (buttonShutter.Text == "Close")
            {
                Result = sxUtilities.closeShutter(camHandles[selectedCamera]);
                buttonShutter.Text = "Open";
            }
            else
            {
                Result = sxUtilities.openShutter(camHandles[selectedCamera]);
                buttonShutter.Text = "Close";
            }
            textBoxInfo.Text +="Shutter Data = 0x" + Result.ToString("X2") + "\r\n";
        }

        private void trackBarTemp_ValueChanged(object sender, System.EventArgs e)
        {
            // The trackbar is in tenths of a degree (-400 to 350), and adding 2730 keeps the
            // UInt16 positive. Example: -250 gives 2480, which displays as -25.
            normalisedTemperature = (UInt16) (trackBarTemp.Value + 2730);
            labelSetTemp.Text = "" + (float) ((normalisedTemperature - 2730.0) / 10.0);
            setPointChanged = true;
        }

        private void checkBoxCooler_CheckedChanged(object sender, System.EventArgs e)
        {
            if (checkBoxCooler.Checked) {
                checkBoxCooler.Text = "ON";
                setPointChanged = true;
            } else { checkBoxCooler.Text = "OFF"; setPointChanged = true; }
        }
        /// <summary>
        /// 2730 is the normalised form of a 0.0 set point, matching the slider's default value of
        /// zero.
        /// </summary>
        private UInt16 normalisedTemperature = 2730;
        private bool setPointChanged = true;
        /// <summary>
        /// Set by getImage for the duration of a download, and timer1_Tick makes no cooler calls
        /// while it is true.
        /// </summary>
        static bool readActive = false;
        /// <summary>
        /// Runs every 500 ms once a cooler camera is selected. A pending change sends the on/off
        /// state and set point, then shows the pack's currentTemperature after the call. Otherwise
        /// it only polls coolerTemp.
        /// </summary>
        private void timer1_Tick(object sender, System.EventArgs e)
        {
            if (!readActive && cameraInfo[selectedCamera].hasCooler) {
                if (setPointChanged)
                {
                    // Cleared before the call, so a change made later is picked up on a following
                    // tick.
                    setPointChanged = false;
                    sxCoolerPack pack = new sxCoolerPack();
                    pack.camHandle = camHandles[selectedCamera];
                    pack.coolerON = checkBoxCooler.Checked;
                    // Reverses the normalisation; for example 2480 gives (2480 - 2730) / 10 =
                    // -25.0 degrees.
                    pack.setPoint = (float) ((normalisedTemperature - 2730.0) / 10.0);
                    sxUtilities.cooler(pack);
                    labelActualTemp.Text = "" + pack.currentTemperature;
                }
                else labelActualTemp.Text = "" + sxUtilities.coolerTemp(camHandles[selectedCamera]);
            }
        }
        private int Result = 0;
        /// <summary>
        /// A one-shot request to draw: Paint clears it after drawing, so later repaints leave the
        /// panel empty until the next capture.
        /// </summary>
        private bool imageFlag = false;
        /// <summary>
        /// When set alongside imageFlag, Paint decodes a bitmap from ms instead of converting
        /// pixelBuffer.
        /// </summary>
        private bool imageMemFlag = false;
        private bool abortExposure = false;
        private UInt32 timerValue = 0;
        private int pixelsInImage = 0;
        /// <summary>
        /// Room for 12,000,000 16-bit pixels, passed by ref to the SDK read calls. Paint reads it
        /// packed row after row, with no padding.
        /// </summary>
        private UInt16[] pixelBuffer = new UInt16[(5000*2400)];
        private System.IO.MemoryStream ms = new System.IO.MemoryStream();

        /// <summary>
        /// Converts the 16-bit frame to an 8bpp indexed bitmap with a 256-level grey palette,
        /// keeping only the high byte of each pixel. Example: 0xABCD becomes 0xAB, which is 171.
        /// </summary>
        private void panelImage_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
        {
            if (imageFlag)
            {
                if (!imageMemFlag)
                {
                    Bitmap image = new Bitmap(cameraInfo[selectedCamera].imageWidth, cameraInfo[selectedCamera].imageHeight, System.Drawing.Imaging.PixelFormat.Format8bppIndexed);
                    System.Drawing.Imaging.BitmapData imageData = image.LockBits(
                        new Rectangle(0, 0, image.Width, image.Height),
                        System.Drawing.Imaging.ImageLockMode.WriteOnly,
                        image.PixelFormat);
                    // Stride includes GDI+ row padding to a multiple of 4 bytes. A width of 1001
                    // gives a stride of 1004, so totalBytes can exceed width × height.
                    int totalBytes = imageData.Stride * image.Height;
                    System.Drawing.Imaging.ColorPalette cp = image.Palette;
                    for (int i = 0; i < 256; i++) cp.Entries[i] = Color.FromArgb(255, i, i, i);
                    image.Palette = cp;
                    byte[] imageBytes = new byte[totalBytes];

                    // pixelIndex runs on across rows because the source buffer is unpadded, while
                    // index restarts at each padded destination row.
                    for (int j = 0, pixelIndex = 0; j < image.Height; j++)
                    {
                        int index = j * imageData.Stride;
                        for (int i = 0; i < image.Width; i++) imageBytes[index++] = (byte)(pixelBuffer[pixelIndex++] >> 8);
                    }
                    Marshal.Copy(imageBytes, 0, imageData.Scan0, totalBytes);

                    image.UnlockBits(imageData);
                    Point start = new Point(0, 0);
                    e.Graphics.DrawImage(image, start);
                    image.Dispose();
                    imageFlag = false;
                }
                else
                {
                    Bitmap image = new Bitmap(ms);
                    imageMemFlag = false;
                    Point start = new Point(0, 0);
                    e.Graphics.DrawImage(image, start);
                    image.Dispose();
                    imageFlag = false;
                }
            }
            return;
        }
        private void buttontakeImage_Click(object sender, System.EventArgs e)
        {
            takeImage(false);
        }
        /// <summary>
        /// Expose-Read closes the shutter, then opens it just before makeExposure. Under 1000 ms it
        /// closes the shutter and reads at once. Otherwise timerExp polls every 50 ms until the
        /// camera timer reaches zero, then reads.
        /// </summary>
        private void buttonExpRead_Click(object sender, System.EventArgs e)
        {
            bool fast = false;
            // pixelsInImage is shown once the download finishes; the label is zeroed until then.
            pixelsInImage = cameraInfo[selectedCamera].imageWidth * cameraInfo[selectedCamera].imageHeight;
            labelPixelNumber.Text = "0";
            if (cameraInfo[selectedCamera].hasShutter) sxUtilities.closeShutter(camHandles[selectedCamera]);
            cameraImageData[selectedCamera].camHandle = camHandles[selectedCamera];
            cameraImageData[selectedCamera].flags = 3;
            cameraImageData[selectedCamera].useGuider = false;
            cameraImageData[selectedCamera].useGated = false;
            cameraImageData[selectedCamera].xOffset = 0;
            cameraImageData[selectedCamera].yOffset = 0;
            cameraImageData[selectedCamera].imageWidth = (ushort) cameraInfo[selectedCamera].imageWidth;
            cameraImageData[selectedCamera].imageHeight = (ushort) cameraInfo[selectedCamera].imageHeight;
            cameraImageData[selectedCamera].xBin = 1;
            cameraImageData[selectedCamera].yBin = 1;
            cameraImageData[selectedCamera].exposureTime = timerValue;
            if (timerValue < 1000) fast = true;
            if (cameraInfo[selectedCamera].hasShutter) sxUtilities.openShutter(camHandles[selectedCamera]);
            Result = sxImage.makeExposure(cameraImageData[selectedCamera], fast);
            // Logs the makeExposure result and the camera's remaining time read straight after it
            // starts.
            textBoxInfo.Text += "Result = " + Result + ",  Time remaining = " + sxUtilities.getTimer(cameraImageData[selectedCamera].camHandle) + "\r\n";
            if (!fast) {
                timerExp.Enabled = true;
                buttonAbort.Enabled = true;
            }
            else {
                if (cameraInfo[selectedCamera].hasShutter) sxUtilities.closeShutter(camHandles[selectedCamera]);
                // Passing 0 makes getImage use readImage, which downloads the frame already
                // exposed rather than starting a new one.
                getImage(0);
            }

        }
        /// <summary>
        /// The abort flag is checked before the timer is polled. The abort path makes no camera
        /// call; it only stops polling and skips the read.
        /// </summary>
        private void timerExp_Tick(object sender, System.EventArgs e)
        {
            UInt32 result;
            if (abortExposure)
            {
                timerExp.Enabled = false;
                buttonAbort.Enabled = false;
                abortExposure = false;
                labelGetTime.Text = "Time remaining = 0 ms";
                textBoxInfo.Text += "Exposure Aborted\r\n";
                return;
            }
            result = sxUtilities.getTimer(cameraImageData[selectedCamera].camHandle);
            // A remaining time of zero ends the exposure: polling stops, the shutter closes and
            // the frame is read with getImage(0).
            if (result == 0)
            {
                timerExp.Enabled = false;
                buttonAbort.Enabled = false;
                abortExposure = false;
                labelGetTime.Text = "Time remaining = 0 ms";
                if (cameraInfo[selectedCamera].hasShutter) sxUtilities.closeShutter(camHandles[selectedCamera]);
                getImage(0);
            }
            else {
                labelGetTime.Text = "Time remaining = " + result + "ms";
            }
        }
        private void buttonAbort_Click(object sender, System.EventArgs e)
        {
            abortExposure = true;
        }

        private void buttonGated_Click(object sender, System.EventArgs e)
        {
            takeImage(true);
        }

        /// <summary>
        /// Polls the camera timer started by Set Time at the Timer's default interval until it
        /// reaches zero. It only updates the label.
        /// </summary>
        private void timer2_Tick(object sender, System.EventArgs e)
        {
            UInt32 result = sxUtilities.getTimer(camHandles[selectedCamera]);
            if (result == 0) {
                timer2.Enabled = false;
                labelGetTime.Text = "Time remaining = 0 ms";
            }
             else labelGetTime.Text = "Time remaining = " + result + "ms";
        }

        private void radioButtonMinutes_CheckedChanged(object sender, System.EventArgs e)
        {
            updateTime();
        }

        private void radioButtonSeconds_CheckedChanged(object sender, System.EventArgs e)
        {
            updateTime();
        }

        private void radioButtonTenths_CheckedChanged(object sender, System.EventArgs e)
        {
            updateTime();
        }
        private void radioButtonMs_CheckedChanged(object sender, System.EventArgs e)
        {
            updateTime();
        }
        private void trackBarExposure_ValueChanged(object sender, System.EventArgs e)
        {
            updateTime();
        }
        private void buttonSetTime_Click(object sender, System.EventArgs e)
        {
            // Requires at least one opened camera and a non-zero time before the camera timer is
            // started and timer2 polls it.
            if (numberOfCameras > 0 && timerValue != 0)
            {
                sxUtilities.setTimer(camHandles[selectedCamera], timerValue);
                timer2.Enabled = true;
            }
        }
        /// <summary>
        /// An expTime of zero downloads an existing exposure with readImage, and any other value
        /// runs makeImage, which includes the exposure. Subtracting expTime leaves the download
        /// time: 2350 ms elapsed with 2000 ms exposure shows "350 ms".
        /// </summary>
        private void getImage(int expTime)
        {
            readActive = true;
            // Masking with Int32.MaxValue clears the sign bit, so the tick count is non-negative
            // even after TickCount turns negative.
            int tickCount = System.Environment.TickCount & Int32.MaxValue;
            if (expTime == 0) Result = sxImage.readImage(cameraImageData[selectedCamera], ref pixelBuffer);
            else Result = sxImage.makeImage(cameraImageData[selectedCamera], ref pixelBuffer);  
            tickCount = (System.Environment.TickCount & Int32.MaxValue) - tickCount;    
            tickCount -= expTime;
            labelDn.Text = "" + tickCount + " ms   ";
            readActive = false;
            textBoxInfo.Text += "Read result = " + Result + "\r\n";
            labelPixelNumber.Text = "" + pixelsInImage;
            // Sets the draw request before Invalidate, so the Paint it triggers converts the new
            // buffer.
            imageFlag = true;
            panelImage.Invalidate();
        }

        /// <summary>
        /// Fills the same exposure pack as Expose-Read, with no shutter handling, and sets useGated
        /// from the caller. It passes timerValue so getImage takes the makeImage path, since the
        /// trackbar minimum of 1 keeps timerValue above zero.
        /// </summary>
        private void takeImage(bool gated)
        {
            pixelsInImage = cameraInfo[selectedCamera].imageWidth * cameraInfo[selectedCamera].imageHeight;
            labelPixelNumber.Text = "0";
            cameraImageData[selectedCamera].camHandle = camHandles[selectedCamera];
            cameraImageData[selectedCamera].flags = 3;
            cameraImageData[selectedCamera].useGuider = false;
            cameraImageData[selectedCamera].useGated = gated;
            cameraImageData[selectedCamera].xOffset = 0;
            cameraImageData[selectedCamera].yOffset = 0;
            cameraImageData[selectedCamera].imageWidth = (ushort)cameraInfo[selectedCamera].imageWidth;
            cameraImageData[selectedCamera].imageHeight = (ushort)cameraInfo[selectedCamera].imageHeight;
            cameraImageData[selectedCamera].xBin = 1;
            cameraImageData[selectedCamera].yBin = 1;
            cameraImageData[selectedCamera].exposureTime = timerValue;
            getImage((int) timerValue);
            labelPixelNumber.Text = "" + pixelsInImage;
        }
        #endregion
        /// <summary>
        /// Turns the trackbar value into milliseconds using the checked unit's scale. Example:
        /// Minutes with value 3 gives 3 × 60000 = 180000 ms. The label for Tenths shows
        /// milliseconds, so 20 tenths shows "2000 ms".
        /// </summary>
        private void updateTime()
        {
            // Falls back to seconds if no radio button is checked. CheckedChanged fires for both
            // the old and new button, and each call reads the current state, so the result is the
            // same.
            int scale = 1000;
            if (radioButtonMinutes.Checked) {
                scale = 60000;
                labelSetTime.Text = "" + trackBarExposure.Value + " mins";
            }
            if (radioButtonSeconds.Checked) {
                scale = 1000;
                labelSetTime.Text = "" + trackBarExposure.Value + " secs";
            }
            if (radioButtonTenths.Checked) {
                scale = 100;
                labelSetTime.Text = "" + (trackBarExposure.Value * 100) + " ms";
            }
            if (radioButtonMs.Checked) {
                scale = 1;
                labelSetTime.Text = "" + trackBarExposure.Value + " ms";
            }
            timerValue = (UInt32) (trackBarExposure.Value * scale);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // Releases the designer container, which owns the three timers.
            if( disposing )
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.buttonConnect = new System.Windows.Forms.Button();
			this.textBoxInfo = new System.Windows.Forms.TextBox();
			this.comboBoxCamera = new System.Windows.Forms.ComboBox();
			this.labelSelect = new System.Windows.Forms.Label();
			this.buttonShutter = new System.Windows.Forms.Button();
			this.groupBoxShutter = new System.Windows.Forms.GroupBox();
			this.groupBoxCooler = new System.Windows.Forms.GroupBox();
			this.labelActualTemp = new System.Windows.Forms.Label();
			this.labelActual = new System.Windows.Forms.Label();
			this.labelSetTemp = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.trackBarTemp = new System.Windows.Forms.TrackBar();
			this.checkBoxCooler = new System.Windows.Forms.CheckBox();
			this.timer1 = new System.Windows.Forms.Timer(this.components);
			this.groupBoxImage = new System.Windows.Forms.GroupBox();
			this.radioButtonMs = new System.Windows.Forms.RadioButton();
			this.buttonAbort = new System.Windows.Forms.Button();
			this.buttonExpRead = new System.Windows.Forms.Button();
			this.labelPixels = new System.Windows.Forms.Label();
			this.labelPixelNumber = new System.Windows.Forms.Label();
			this.buttontakeImage = new System.Windows.Forms.Button();
			this.labelGetTime = new System.Windows.Forms.Label();
			this.labelSetTime = new System.Windows.Forms.Label();
			this.buttonSetTime = new System.Windows.Forms.Button();
			this.radioButtonTenths = new System.Windows.Forms.RadioButton();
			this.radioButtonSeconds = new System.Windows.Forms.RadioButton();
			this.radioButtonMinutes = new System.Windows.Forms.RadioButton();
			this.trackBarExposure = new System.Windows.Forms.TrackBar();
			this.timer2 = new System.Windows.Forms.Timer(this.components);
			this.panelImage = new System.Windows.Forms.Panel();
			this.label2 = new System.Windows.Forms.Label();
			this.timerExp = new System.Windows.Forms.Timer(this.components);
			this.labelDnld = new System.Windows.Forms.Label();
			this.labelDsp = new System.Windows.Forms.Label();
			this.labelDn = new System.Windows.Forms.Label();
			this.labelDs = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.buttonGated = new System.Windows.Forms.Button();
			this.groupBoxShutter.SuspendLayout();
			this.groupBoxCooler.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.trackBarTemp)).BeginInit();
			this.groupBoxImage.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.trackBarExposure)).BeginInit();
			this.SuspendLayout();
			// 
			// buttonConnect
			// 
			this.buttonConnect.Location = new System.Drawing.Point(22, 53);
			this.buttonConnect.Name = "buttonConnect";
			this.buttonConnect.Size = new System.Drawing.Size(90, 25);
			this.buttonConnect.TabIndex = 1;
			this.buttonConnect.Text = "Connect";
			this.buttonConnect.UseVisualStyleBackColor = true;
			this.buttonConnect.Click += new System.EventHandler(this.buttonConnect_Click);
			// 
			// textBoxInfo
			// 
			this.textBoxInfo.Location = new System.Drawing.Point(354, 31);
			this.textBoxInfo.Multiline = true;
			this.textBoxInfo.Name = "textBoxInfo";
			this.textBoxInfo.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.textBoxInfo.Size = new System.Drawing.Size(206, 439);
			this.textBoxInfo.TabIndex = 2;
			// 
			// comboBoxCamera
			// 
			this.comboBoxCamera.DropDownWidth = 90;
			this.comboBoxCamera.FormattingEnabled = true;
			this.comboBoxCamera.Location = new System.Drawing.Point(22, 129);
			this.comboBoxCamera.Name = "comboBoxCamera";
			this.comboBoxCamera.Size = new System.Drawing.Size(89, 21);
			this.comboBoxCamera.TabIndex = 3;
			this.comboBoxCamera.Text = "None";
			this.comboBoxCamera.Visible = false;
			this.comboBoxCamera.SelectedIndexChanged += new System.EventHandler(this.comboBoxCamera_SelectedIndexChanged);
			// 
			// labelSelect
			// 
			this.labelSelect.AutoSize = true;
			this.labelSelect.Location = new System.Drawing.Point(30, 103);
			this.labelSelect.Name = "labelSelect";
			this.labelSelect.Size = new System.Drawing.Size(76, 13);
			this.labelSelect.TabIndex = 4;
			this.labelSelect.Text = "Select Camera";
			this.labelSelect.Visible = false;
			// 
			// buttonShutter
			// 
			this.buttonShutter.Location = new System.Drawing.Point(36, 29);
			this.buttonShutter.Name = "buttonShutter";
			this.buttonShutter.Size = new System.Drawing.Size(48, 23);
			this.buttonShutter.TabIndex = 5;
			this.buttonShutter.Text = "Close";
			this.buttonShutter.UseVisualStyleBackColor = true;
			this.buttonShutter.Click += new System.EventHandler(this.buttonShutter_Click);
			// 
			// groupBoxShutter
			// 
			this.groupBoxShutter.Controls.Add(this.buttonShutter);
			this.groupBoxShutter.Location = new System.Drawing.Point(22, 400);
			this.groupBoxShutter.Name = "groupBoxShutter";
			this.groupBoxShutter.Size = new System.Drawing.Size(116, 70);
			this.groupBoxShutter.TabIndex = 7;
			this.groupBoxShutter.TabStop = false;
			this.groupBoxShutter.Text = "Shutter";
			// 
			// groupBoxCooler
			// 
			this.groupBoxCooler.Controls.Add(this.labelActualTemp);
			this.groupBoxCooler.Controls.Add(this.labelActual);
			this.groupBoxCooler.Controls.Add(this.labelSetTemp);
			this.groupBoxCooler.Controls.Add(this.label1);
			this.groupBoxCooler.Controls.Add(this.trackBarTemp);
			this.groupBoxCooler.Controls.Add(this.checkBoxCooler);
			this.groupBoxCooler.Location = new System.Drawing.Point(22, 205);
			this.groupBoxCooler.Name = "groupBoxCooler";
			this.groupBoxCooler.Size = new System.Drawing.Size(116, 172);
			this.groupBoxCooler.TabIndex = 8;
			this.groupBoxCooler.TabStop = false;
			this.groupBoxCooler.Text = "Cooler";
			// 
			// labelActualTemp
			// 
			this.labelActualTemp.AutoSize = true;
			this.labelActualTemp.Location = new System.Drawing.Point(55, 97);
			this.labelActualTemp.Name = "labelActualTemp";
			this.labelActualTemp.Size = new System.Drawing.Size(22, 13);
			this.labelActualTemp.TabIndex = 5;
			this.labelActualTemp.Text = "0.0";
			// 
			// labelActual
			// 
			this.labelActual.AutoSize = true;
			this.labelActual.Location = new System.Drawing.Point(8, 97);
			this.labelActual.Name = "labelActual";
			this.labelActual.Size = new System.Drawing.Size(37, 13);
			this.labelActual.TabIndex = 4;
			this.labelActual.Text = "Actual";
			// 
			// labelSetTemp
			// 
			this.labelSetTemp.AutoSize = true;
			this.labelSetTemp.Location = new System.Drawing.Point(55, 68);
			this.labelSetTemp.Name = "labelSetTemp";
			this.labelSetTemp.Size = new System.Drawing.Size(22, 13);
			this.labelSetTemp.TabIndex = 3;
			this.labelSetTemp.Text = "0.0";
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(8, 68);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(23, 13);
			this.label1.TabIndex = 2;
			this.label1.Text = "Set";
			// 
			// trackBarTemp
			// 
			this.trackBarTemp.Location = new System.Drawing.Point(6, 125);
			this.trackBarTemp.Maximum = 350;
			this.trackBarTemp.Minimum = -400;
			this.trackBarTemp.Name = "trackBarTemp";
			this.trackBarTemp.Size = new System.Drawing.Size(99, 45);
			this.trackBarTemp.TabIndex = 1;
			this.trackBarTemp.TickFrequency = 50;
			this.trackBarTemp.ValueChanged += new System.EventHandler(this.trackBarTemp_ValueChanged);
			// 
			// checkBoxCooler
			// 
			this.checkBoxCooler.AutoSize = true;
			this.checkBoxCooler.Enabled = false;
			this.checkBoxCooler.Location = new System.Drawing.Point(11, 30);
			this.checkBoxCooler.Name = "checkBoxCooler";
			this.checkBoxCooler.Size = new System.Drawing.Size(40, 17);
			this.checkBoxCooler.TabIndex = 0;
			this.checkBoxCooler.Text = "Off";
			this.checkBoxCooler.UseVisualStyleBackColor = true;
			this.checkBoxCooler.CheckedChanged += new System.EventHandler(this.checkBoxCooler_CheckedChanged);
			// 
			// timer1
			// 
			this.timer1.Interval = 500;
			this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
			// 
			// groupBoxImage
			// 
			this.groupBoxImage.Controls.Add(this.buttonGated);
			this.groupBoxImage.Controls.Add(this.radioButtonMs);
			this.groupBoxImage.Controls.Add(this.buttonAbort);
			this.groupBoxImage.Controls.Add(this.buttonExpRead);
			this.groupBoxImage.Controls.Add(this.labelPixels);
			this.groupBoxImage.Controls.Add(this.labelPixelNumber);
			this.groupBoxImage.Controls.Add(this.buttontakeImage);
			this.groupBoxImage.Controls.Add(this.labelGetTime);
			this.groupBoxImage.Controls.Add(this.labelSetTime);
			this.groupBoxImage.Controls.Add(this.buttonSetTime);
			this.groupBoxImage.Controls.Add(this.radioButtonTenths);
			this.groupBoxImage.Controls.Add(this.radioButtonSeconds);
			this.groupBoxImage.Controls.Add(this.radioButtonMinutes);
			this.groupBoxImage.Controls.Add(this.trackBarExposure);
			this.groupBoxImage.Location = new System.Drawing.Point(159, 53);
			this.groupBoxImage.Name = "groupBoxImage";
			this.groupBoxImage.Size = new System.Drawing.Size(168, 387);
			this.groupBoxImage.TabIndex = 9;
			this.groupBoxImage.TabStop = false;
			this.groupBoxImage.Text = "Image";
			// 
			// radioButtonMs
			// 
			this.radioButtonMs.AutoSize = true;
			this.radioButtonMs.Location = new System.Drawing.Point(17, 115);
			this.radioButtonMs.Name = "radioButtonMs";
			this.radioButtonMs.Size = new System.Drawing.Size(38, 17);
			this.radioButtonMs.TabIndex = 14;
			this.radioButtonMs.TabStop = true;
			this.radioButtonMs.Text = "ms";
			this.radioButtonMs.UseVisualStyleBackColor = true;
			this.radioButtonMs.CheckedChanged += new System.EventHandler(this.radioButtonMs_CheckedChanged);
			// 
			// buttonAbort
			// 
			this.buttonAbort.Enabled = false;
			this.buttonAbort.Location = new System.Drawing.Point(103, 270);
			this.buttonAbort.Name = "buttonAbort";
			this.buttonAbort.Size = new System.Drawing.Size(50, 23);
			this.buttonAbort.TabIndex = 13;
			this.buttonAbort.Text = "Abort";
			this.buttonAbort.UseVisualStyleBackColor = true;
			this.buttonAbort.Click += new System.EventHandler(this.buttonAbort_Click);
			// 
			// buttonExpRead
			// 
			this.buttonExpRead.Location = new System.Drawing.Point(13, 270);
			this.buttonExpRead.Name = "buttonExpRead";
			this.buttonExpRead.Size = new System.Drawing.Size(79, 23);
			this.buttonExpRead.TabIndex = 12;
			this.buttonExpRead.Text = "Expose-Read";
			this.buttonExpRead.UseVisualStyleBackColor = true;
			this.buttonExpRead.Click += new System.EventHandler(this.buttonExpRead_Click);
			// 
			// labelPixels
			// 
			this.labelPixels.AutoSize = true;
			this.labelPixels.Location = new System.Drawing.Point(28, 347);
			this.labelPixels.Name = "labelPixels";
			this.labelPixels.Size = new System.Drawing.Size(97, 13);
			this.labelPixels.TabIndex = 10;
			this.labelPixels.Text = "Pixels Downloaded";
			// 
			// labelPixelNumber
			// 
			this.labelPixelNumber.AutoSize = true;
			this.labelPixelNumber.Location = new System.Drawing.Point(43, 361);
			this.labelPixelNumber.Name = "labelPixelNumber";
			this.labelPixelNumber.Size = new System.Drawing.Size(13, 13);
			this.labelPixelNumber.TabIndex = 9;
			this.labelPixelNumber.Text = "0";
			// 
			// buttontakeImage
			// 
			this.buttontakeImage.Location = new System.Drawing.Point(46, 230);
			this.buttontakeImage.Name = "buttontakeImage";
			this.buttontakeImage.Size = new System.Drawing.Size(79, 23);
			this.buttontakeImage.TabIndex = 8;
			this.buttontakeImage.Text = "Image";
			this.buttontakeImage.UseVisualStyleBackColor = true;
			this.buttontakeImage.Click += new System.EventHandler(this.buttontakeImage_Click);
			// 
			// labelGetTime
			// 
			this.labelGetTime.AutoSize = true;
			this.labelGetTime.Location = new System.Drawing.Point(17, 195);
			this.labelGetTime.Name = "labelGetTime";
			this.labelGetTime.Size = new System.Drawing.Size(108, 13);
			this.labelGetTime.TabIndex = 7;
			this.labelGetTime.Text = "Time Reamining 0 ms";
			// 
			// labelSetTime
			// 
			this.labelSetTime.AutoSize = true;
			this.labelSetTime.Location = new System.Drawing.Point(105, 157);
			this.labelSetTime.Name = "labelSetTime";
			this.labelSetTime.Size = new System.Drawing.Size(38, 13);
			this.labelSetTime.TabIndex = 6;
			this.labelSetTime.Text = "0 secs";
			// 
			// buttonSetTime
			// 
			this.buttonSetTime.Location = new System.Drawing.Point(17, 152);
			this.buttonSetTime.Name = "buttonSetTime";
			this.buttonSetTime.Size = new System.Drawing.Size(75, 23);
			this.buttonSetTime.TabIndex = 4;
			this.buttonSetTime.Text = "Set Time";
			this.buttonSetTime.UseVisualStyleBackColor = true;
			this.buttonSetTime.Click += new System.EventHandler(this.buttonSetTime_Click);
			// 
			// radioButtonTenths
			// 
			this.radioButtonTenths.AutoSize = true;
			this.radioButtonTenths.Checked = true;
			this.radioButtonTenths.Location = new System.Drawing.Point(17, 86);
			this.radioButtonTenths.Name = "radioButtonTenths";
			this.radioButtonTenths.Size = new System.Drawing.Size(58, 17);
			this.radioButtonTenths.TabIndex = 3;
			this.radioButtonTenths.TabStop = true;
			this.radioButtonTenths.Text = "Tenths";
			this.radioButtonTenths.UseVisualStyleBackColor = true;
			this.radioButtonTenths.CheckedChanged += new System.EventHandler(this.radioButtonTenths_CheckedChanged);
			// 
			// radioButtonSeconds
			// 
			this.radioButtonSeconds.AutoSize = true;
			this.radioButtonSeconds.Location = new System.Drawing.Point(17, 57);
			this.radioButtonSeconds.Name = "radioButtonSeconds";
			this.radioButtonSeconds.Size = new System.Drawing.Size(67, 17);
			this.radioButtonSeconds.TabIndex = 2;
			this.radioButtonSeconds.Text = "Seconds";
			this.radioButtonSeconds.UseVisualStyleBackColor = true;
			this.radioButtonSeconds.CheckedChanged += new System.EventHandler(this.radioButtonSeconds_CheckedChanged);
			// 
			// radioButtonMinutes
			// 
			this.radioButtonMinutes.AutoSize = true;
			this.radioButtonMinutes.Location = new System.Drawing.Point(17, 28);
			this.radioButtonMinutes.Name = "radioButtonMinutes";
			this.radioButtonMinutes.Size = new System.Drawing.Size(62, 17);
			this.radioButtonMinutes.TabIndex = 1;
			this.radioButtonMinutes.Text = "Minutes";
			this.radioButtonMinutes.UseVisualStyleBackColor = true;
			this.radioButtonMinutes.CheckedChanged += new System.EventHandler(this.radioButtonMinutes_CheckedChanged);
			// 
			// trackBarExposure
			// 
			this.trackBarExposure.Location = new System.Drawing.Point(108, 28);
			this.trackBarExposure.Maximum = 100;
			this.trackBarExposure.Minimum = 1;
			this.trackBarExposure.Name = "trackBarExposure";
			this.trackBarExposure.Orientation = System.Windows.Forms.Orientation.Vertical;
			this.trackBarExposure.Size = new System.Drawing.Size(45, 104);
			this.trackBarExposure.TabIndex = 0;
			this.trackBarExposure.TickFrequency = 10;
			this.trackBarExposure.Value = 20;
			this.trackBarExposure.ValueChanged += new System.EventHandler(this.trackBarExposure_ValueChanged);
			// 
			// timer2
			// 
			this.timer2.Tick += new System.EventHandler(this.timer2_Tick);
			// 
			// panelImage
			// 
			this.panelImage.AutoScroll = true;
			this.panelImage.AutoSize = true;
			this.panelImage.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.panelImage.Location = new System.Drawing.Point(600, 31);
			this.panelImage.Name = "panelImage";
			this.panelImage.Size = new System.Drawing.Size(1000, 1000);
			this.panelImage.TabIndex = 10;
			this.panelImage.Paint += new System.Windows.Forms.PaintEventHandler(this.panelImage_Paint);
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(30, 488);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(101, 13);
			this.label2.TabIndex = 11;
			this.label2.Text = "DLL Version 0.0.0.0";
			// 
			// timerExp
			// 
			this.timerExp.Interval = 50;
			this.timerExp.Tick += new System.EventHandler(this.timerExp_Tick);
			// 
			// labelDnld
			// 
			this.labelDnld.AutoSize = true;
			this.labelDnld.Location = new System.Drawing.Point(170, 468);
			this.labelDnld.Name = "labelDnld";
			this.labelDnld.Size = new System.Drawing.Size(81, 13);
			this.labelDnld.TabIndex = 12;
			this.labelDnld.Text = "Download Time";
			// 
			// labelDsp
			// 
			this.labelDsp.AutoSize = true;
			this.labelDsp.Location = new System.Drawing.Point(173, 488);
			this.labelDsp.Name = "labelDsp";
			this.labelDsp.Size = new System.Drawing.Size(67, 13);
			this.labelDsp.TabIndex = 13;
			this.labelDsp.Text = "Display Time";
			// 
			// labelDn
			// 
			this.labelDn.AutoSize = true;
			this.labelDn.Location = new System.Drawing.Point(264, 468);
			this.labelDn.Name = "labelDn";
			this.labelDn.Size = new System.Drawing.Size(29, 13);
			this.labelDn.TabIndex = 14;
			this.labelDn.Text = "0 ms";
			// 
			// labelDs
			// 
			this.labelDs.AutoSize = true;
			this.labelDs.Location = new System.Drawing.Point(264, 488);
			this.labelDs.Name = "labelDs";
			this.labelDs.Size = new System.Drawing.Size(29, 13);
			this.labelDs.TabIndex = 15;
			this.labelDs.Text = "0 ms";
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(30, 512);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(126, 13);
			this.label3.TabIndex = 16;
			this.label3.Text = "USB:DLL Version 0.0.0.0";
			// 
			// buttonGated
			// 
			this.buttonGated.Location = new System.Drawing.Point(46, 310);
			this.buttonGated.Name = "buttonGated";
			this.buttonGated.Size = new System.Drawing.Size(75, 23);
			this.buttonGated.TabIndex = 15;
			this.buttonGated.Text = "Arm-Image";
			this.buttonGated.UseVisualStyleBackColor = true;
			this.buttonGated.Click += new System.EventHandler(this.buttonGated_Click);
			// 
			// Form1
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(1551, 727);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.labelDs);
			this.Controls.Add(this.labelDn);
			this.Controls.Add(this.labelDsp);
			this.Controls.Add(this.labelDnld);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.panelImage);
			this.Controls.Add(this.groupBoxImage);
			this.Controls.Add(this.groupBoxCooler);
			this.Controls.Add(this.groupBoxShutter);
			this.Controls.Add(this.labelSelect);
			this.Controls.Add(this.comboBoxCamera);
			this.Controls.Add(this.textBoxInfo);
			this.Controls.Add(this.buttonConnect);
			this.Name = "Form1";
			this.Text = "SxSDKTester";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Form1_FormClosing);
			this.Load += new System.EventHandler(this.Form1_Load);
			this.groupBoxShutter.ResumeLayout(false);
			this.groupBoxCooler.ResumeLayout(false);
			this.groupBoxCooler.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.trackBarTemp)).EndInit();
			this.groupBoxImage.ResumeLayout(false);
			this.groupBoxImage.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.trackBarExposure)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}
