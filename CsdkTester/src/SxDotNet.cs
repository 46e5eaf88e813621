/*
 * Wraps a native camera driver DLL for .NET. SxSDKAccess declares the raw entry points, and
 * sxInfo, sxUtilities and sxImage build managed calls on them that take a camera handle.
 * sxInfo.readInfoPack copies the driver's parameter block into t_sxccd_params through unmanaged
 * memory, then unpacks it, together with model and firmware queries, into an sxInfoPack. sxImage
 * takes an sxExposurePack whose area is binned, converts it to CCD pixels for the driver, and
 * makes an image either in one call (makeImage) or as makeExposure followed later by readImage.
 * sxUtilities converts cooler temperatures between Celsius and the driver's tenths of a kelvin and
 * fills an sxCoolerPack.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using System.Threading;

namespace SxDotNet {

    /// <summary>
    /// Each function is resolved by name in SXUSB.DLL on its first call, so a missing DLL or entry
    /// point raises an exception at that call, not at load. sxOpen writes camera handles into the
    /// caller's array, and most other functions take one of those handles first.
    /// </summary>
    public class SxSDKAccess {
        // Windows.
        [DllImport( "SXUSB.DLL" )]
        public static extern int sxOpen( [Out] IntPtr[] sxHandle );

        [DllImport( "SXUSB.DLL" )]
        public static extern int sxClose( IntPtr sxHandle );

        [DllImport( "SXUSB.DLL" )]
        internal static extern UInt32 sxGetFirmwareVersion( IntPtr sxHandle );

        [DllImport( "SXUSB.DLL" )]
        internal static extern Int16 sxGetBuildNumber( IntPtr sxHandle );

        [DllImport( "SXUSB.DLL" )]
        internal static extern Int32 sxReset( IntPtr sxHandle );

        [DllImport( "SXUSB.DLL" )]
        internal static extern Int32 sxClearPixels( IntPtr sxHandle, UInt16 flags, UInt16 camIndex );

        /// <summary>
        /// The latch and expose calls take offsets and sizes in CCD pixels plus bin factors;
        /// sxImage converts its binned pack values before calling them.
        /// </summary>
        [DllImport( "SXUSB.DLL" )]
        internal static extern Int32 sxLatchPixels( IntPtr sxHandle, UInt16 flags, UInt16 camIndex, UInt16 xoffset, UInt16 yoffset, UInt16 width, UInt16 height, UInt16 xbin, UInt16 ybin );

        [DllImport( "SXUSB.DLL" )]
        public static extern Int32 sxExposePixels( IntPtr sxHandle, UInt16 flags, UInt16 camIndex, UInt16 xoffset, UInt16 yoffset, UInt16 width, UInt16 height, UInt16 xbin, UInt16 ybin, UInt32 msec );

        [DllImport( "SXUSB.DLL" )]
        internal static extern Int32 sxExposePixelsGated( IntPtr sxHandle, UInt16 flags, UInt16 camIndex, UInt16 xoffset, UInt16 yoffset, UInt16 width, UInt16 height, UInt16 xbin, UInt16 ybin, UInt32 msec );

        /// <summary>
        /// The pixels pointer must address memory the driver can write into; sxImage.readPixels
        /// passes the address of a pinned managed array.
        /// </summary>
        [DllImport( "SXUSB.DLL" )]
        internal static extern Int32 sxReadPixels( IntPtr sxHandle, [Out] IntPtr pixels, UInt32 count );

        [DllImport( "SXUSB.DLL" )]
        internal static extern Int32 sxSetShutter( IntPtr sxHandle, UInt16 state );

        [DllImport( "SXUSB.DLL" )]
        internal static extern UInt32 sxSetTimer( IntPtr sxHandle, UInt32 msec );

        [DllImport( "SXUSB.DLL" )]
        internal static extern UInt32 sxGetTimer( IntPtr sxHandle );

        /// <summary>
        /// camInfoPtr must point to a block at least the size of t_sxccd_params; readInfoPack
        /// allocates it with Marshal.SizeOf.
        /// </summary>
        [DllImport( "SXUSB.DLL" )]
        internal static extern UInt32 sxGetCameraParams( IntPtr sxHandle, UInt16 camIndex, [Out] IntPtr camInfoPtr );

        [DllImport( "SXUSB.DLL" )]
        internal static extern UInt32 sxSetStar2000( IntPtr sxHandle, byte star2K );

        [DllImport( "SXUSB.DLL" )]
        internal static extern UInt32 sxSetSerialPort( IntPtr sxHandle, UInt16 portIndex, UInt16 property, UInt32 value );

        [DllImport( "SXUSB.DLL" )]
        internal static extern UInt16 sxGetSerialPort( IntPtr sxHandle, UInt16 portIndex, UInt16 property );

        [DllImport( "SXUSB.DLL" )]
        internal static extern UInt32 sxWriteSerialPort( IntPtr sxHandle, UInt16 portIndex, UInt16 flush, UInt16 count, [Out] IntPtr data );

        [DllImport( "SXUSB.DLL" )]
        internal static extern UInt32 sxReadSerialPort( IntPtr sxHandle, UInt16 portIndex, UInt16 count, [Out] IntPtr data );

        [DllImport( "SXUSB.DLL" )]
        internal static extern UInt16 sxGetCameraModel( IntPtr sxHandle );

        [DllImport( "SXUSB.DLL" )]
        internal static extern UInt16 sxReadEEPROM( IntPtr sxHandle, UInt16 address, UInt16 count, byte[] data );

        /// <summary>
        /// RetStatus and RetTemp are output pointers; sxUtilities allocates one byte for the status
        /// and two for the temperature in tenths of a kelvin.
        /// </summary>
        [DllImport( "SXUSB.DLL" )]
        internal static extern UInt16 sxSetCooler( IntPtr sxHandle, byte status, UInt16 SetTemp, [Out] IntPtr RetStatus, [Out] IntPtr RetTemp );

        [DllImport( "SXUSB.DLL" )]
        internal static extern UInt16 sxGetCoolerTemp( IntPtr sxHandle, [Out] IntPtr RetStatus, [Out] IntPtr RetTemp );

        [DllImport( "SXUSB.DLL" )]
        internal static extern UInt32 sxGetDLLVersion();
    }

    /******************** sxModels ********************/
    public class sxModels { // supported camera models
        /// <summary>
        /// Model numbers are paired with display names. Several colour models are the mono number
        /// plus ColourBit (H5 5 + 128 = H5C 133, H9 9 + 128 = H9C 137), and several MX numbers are
        /// MxBit plus a size (MX5 = 64 + 5 = 69). These names are separate from the strings
        /// sxInfo.getModelName returns, and can differ: 58 is "SuperStar" here but "SuperStarC"
        /// there.
        /// </summary>
        public const int H5    = 5;
        public const string nameH5 = "H5";

        public const int H5C   = 133;
        public const string nameH5C = "H5C";

        public const int H9    = 9;
        public const string nameH9 = "H9";

        public const int H9C   = 137;
        public const string nameH9C = "H9C";

        public const int LS9   = 57;
        public const string nameLS9 = "Dont Know";

        public const int LX9   = 58;
        public const string nameLX9 = "SuperStar";

        public const int H16   = 16;
        public const string nameH16 = "H16";

        public const int H18   = 18;
        public const string nameH18 = "H18";
    
        public const int H35   = 35;
        public const string nameH35 = "H35";
    
        public const int H36   = 36;
        public const string nameH36 = "H36";

        public const int H674  = 86;
        public const string nameH674 = "H674";
    
        public const int H674C = 182;
        public const string nameH674C = "H674C";

        public const int H694  = 87;
        public const string nameH694 = "H694";
    
        public const int H694C = 183;
        public const string nameH694C = "H694C";

        public const int H290 = 88;
        public const string nameH290 = "H290";

        public const int H814 = 40;
        public const string nameH814 = "H814";

        public const int H814C = 168;
        public const string nameH814C = "H814C";

        public const int H825 = 59;
		public const string nameH825 = "H825";

        public const int H825C = 187;
        public const string nameH825C = "H825C";

        public const int SS9   = 25;
        public const string nameSS9 = "SuperStar";

        public const int UltraStar  = 60;
        public const string nameUltraStar = "UltraStar";

		public const int UltraStarC  = 188;
		public const string nameUltraStarC = "UltraStarC";

        public const int MX5   = 69;
        public const string nameMX5 = "MX5";

        public const int MX5C  = 132;
        public const string nameMX5C = "MX5C";

        public const int LX1   = 70;
        public const string nameLX1 = "LodeStar";

        public const int MX7   = 71;
        public const string nameMX7 = "MX7";

        public const int MX7C  = 199;
        public const string nameMX7C = "MX7C";

        public const int MX8C  = 200;
        public const string nameMX8C = "MX8C";

        public const int MX9   = 73;
        public const string nameMX9 = "MX9";

        public const int M25C  = 89;
        public const string nameM25C = "M25C";

        public const int M26C  = 90;
        public const string nameM26C = "M26C";



        /// <summary>
        /// Masks that can be tested against a model number with &amp;, e.g. 133 &amp; 128 is
        /// nonzero for H5C while 5 &amp; 128 is zero for H5.
        /// </summary>
        public const int MxBit      = 64;
        public const int ColourBit  = 128;
    }

    public class sxInfo {
        /// <summary>
        /// Private byte copies of model numbers used as the switch labels in getModelName; every
        /// value here fits in a byte and is matched against the int argument by value.
        /// </summary>
        private const byte model_MX5 = 69;
        private const byte model_MX5C = 132;
        private const byte model_MX7 = 71;
        private const byte model_MX7C = 199;
        private const byte model_MX8C = 200;
        private const byte model_MX9 = 73;
        private const byte model_M25C = 89;
        private const byte model_M26C = 90;
        private const byte model_H5 = 5;
        private const byte model_H5C = 133;
        private const byte model_H9 = 9;
        private const byte model_H9C = 137;
        private const byte model_H16 = 16;
        private const byte model_H18 = 18;
        private const byte model_H35 = 35;
        private const byte model_H36 = 36;
        private const byte model_H290 = 88;
        private const byte model_H694 = 87;
        private const byte model_H674 = 86;
        private const byte model_H694C = 183;
        private const byte model_H674C = 182;
        private const byte model_SuperStarC = 58;
        private const byte model_SuperStarM = 25;
        private const byte model_LodeStar = 70;
        private const byte model_CoStar = 23;
        private const byte model_H814 = 40;
        private const byte model_H814C = 168;
        private const byte model_UltraStarC = 188;
        private const byte model_UltraStarM = 60;
        private const byte model_H825 = 59;
        private const byte model_H825C = 187;

        /// <summary>
        /// Version of the managed assembly containing sxInfo, read from its metadata per instance;
        /// the native driver's version comes from getUsbVersion instead.
        /// </summary>
        public string dllVersion = typeof( sxInfo ).Assembly.GetName().Version.ToString();

        /// <summary>
        /// Returns the native DLL's version word unchanged.
        /// </summary>
        public static UInt32 getUsbVersion() {
            return SxSDKAccess.sxGetDLLVersion();
        }

        /// <summary>
        /// Maps a driver model number to a display name; any number without a case, including
        /// values outside a byte's range, returns "Unknown".
        /// </summary>
        public static string getModelName( int modelNumber ) {
            switch ( modelNumber ) {
                case model_MX5: return "MX5";
                case model_MX5C: return "MX5C";
                case model_MX7: return "MX7";
                case model_MX7C: return "MX7C";
                case model_MX8C: return "MX8C";
                case model_MX9: return "MX9";
                case model_M25C: return "M25C";
                case model_M26C: return "M26C";
                case model_H5: return "H5";
                case model_H5C: return "H5C";
                case model_H9: return "H9";
                case model_H9C: return "H9C";
                case model_H16: return "H16";
                case model_H18: return "H18";
                case model_H35: return "H35";
                case model_H36: return "H36";
                case model_H290: return "H290";
                case model_H694: return "H694";
                case model_H674: return "H674";
                case model_H694C: return "H694C";
                case model_H674C: return "H674C";
                case model_SuperStarC: return "SuperStarC";
				case model_SuperStarM: return "SuperStarM";
                case model_LodeStar: return "LodeStar";
                case model_H814: return "H814";
                case model_H814C: return "H814C";
                case model_UltraStarC: return "UltraStarC";
                case model_UltraStarM: return "UltraStarM";
                case model_H825: return "H825";
                case model_H825C: return "H825C";
                default: return "Unknown";
            }
        }

        /// <summary>
        /// Queries camera index 0 into an unmanaged buffer sized to t_sxccd_params, copies its
        /// fields into a new sxInfoPack, then adds model and firmware details. The buffer is freed
        /// in finally even if a call throws. The status of sxGetCameraParams is stored in
        /// info.result, and the structure is copied out and used whatever that status is.
        /// </summary>
        public static sxInfoPack readInfoPack( IntPtr camHandle ) {
            t_sxccd_params ccdParams = new t_sxccd_params();
            IntPtr camParamsPtr = Marshal.AllocHGlobal( Marshal.SizeOf( ccdParams ) );
            try {
                sxInfoPack info = new sxInfoPack();
                info.result = (int)SxSDKAccess.sxGetCameraParams( camHandle, 0, camParamsPtr );
                // PtrToStructure copies the driver-filled bytes into a managed t_sxccd_params
                // following its field layout.
                ccdParams = (t_sxccd_params)Marshal.PtrToStructure( camParamsPtr, typeof( t_sxccd_params ) );

                info.imageWidth = ccdParams.width;
                info.imageHeight = ccdParams.height;
                info.pixelHeight = ccdParams.pix_height;
                info.pixelWidth = ccdParams.pix_width;
                info.colorMatrix = ccdParams.color_matrix;
                info.bitsPerPixel = ccdParams.bits_per_pixel;
                info.blackPixelsAtStart = ccdParams.hfront_porch;
                info.blackPixelsAtEnd = ccdParams.hback_porch;
                info.blackLinesAtStart = ccdParams.vfront_porch;
                info.blackLinesAtEnd = ccdParams.vback_porch;

                // Read extra capabilities and set booleans accordingly.
                if ( ( ccdParams.extra_caps & 1 ) > 0 ) info.hasStar2K = true;
                else info.hasStar2K = false;

                // Each capability is one bit of extra_caps tested with its own mask; e.g.
                // extra_caps 0x19 (1 + 8 + 16) sets hasStar2K, hasGuider and hasCooler and leaves
                // hasEEProm and hasShutter false.
                if ( ( ccdParams.extra_caps & 4 ) > 0 ) info.hasEEProm = true;
                else info.hasEEProm = false;

                if ( ( ccdParams.extra_caps & 8 ) > 0 ) info.hasGuider = true;
                else info.hasGuider = false;

                if ( ( ccdParams.extra_caps & 16 ) > 0 ) info.hasCooler = true;
                else info.hasCooler = false;

                if ( ( ccdParams.extra_caps & 32 ) > 0 ) info.hasShutter = true;
                else info.hasShutter = false;

                info.cameraModel = SxSDKAccess.sxGetCameraModel( camHandle );

                // The name comes from getModelName, so a model number without a case there becomes
                // "Unknown".
                info.cameraName = getModelName( info.cameraModel );
                // buildNumber stays 0 unless the firmware check below passes.
                info.buildNumber = 0;

                int ver;
                // The firmware word packs two 16-bit halves: 0x00010012 gives upper 1 and lower
                // 0x12 (18).
                ver = (int)SxSDKAccess.sxGetFirmwareVersion( camHandle );
                info.upperFirmwareVersion = ver >> 16;
                info.lowerFirmwareVersion = ver & 0xFFFF;
                // The build number is read only when upper >= 1 and lower >= 0x10; 0x00010012
                // qualifies, while 0x00020005 (lower 5) keeps buildNumber at 0.
                if ( info.upperFirmwareVersion >= 1 && info.lowerFirmwareVersion >= 0x10 ) info.buildNumber = SxSDKAccess.sxGetBuildNumber( camHandle );

                return info;
            }
            finally {
                Marshal.FreeHGlobal( camParamsPtr );
            }
        }
    }

    /// <summary>
    /// Filled by readInfoPack; imageWidth and imageHeight give the useful image area, while the
    /// black* fields hold the porch pixels and lines around it.
    /// </summary>
    public class sxInfoPack { // result of readInfoPack
        public int imageWidth;
        public int imageHeight;
        public float pixelWidth; // Pixel width in microns
        public float pixelHeight; // Pixel height in microns
        public int colorMatrix; // Colour matrix (not used yet) 0x21 = Bayer BGGR; 0x12 = Bayer RGGB
        public byte bitsPerPixel; // Color depth (currently 8 or 16)
        public Boolean hasStar2K; // Can use Meade Star2000 serial connection
        public Boolean hasEEProm; // Has EEPROM
        public Boolean hasGuider; // Has Guiding chip on interface board
        public Boolean hasCooler; // Has Thermo Electric cooler
        public Boolean hasShutter; // Has shutter control
        public Boolean isInterlaced; // Is the imager an interlace type
        public int cameraModel; // Camera model number
        public string cameraName; // Camera model name
        public int blackPixelsAtStart; // ie Over-scan area width
        public int blackPixelsAtEnd; // ie Over-scan area width
        public int blackLinesAtStart; // ie Over-scan area height
        public int blackLinesAtEnd; // ie Over-scan area height
        public int upperFirmwareVersion; // Upper 16 bits of firmware version
        public int lowerFirmwareVersion; // Lower 16 bits of firmware version
        public int buildNumber; // Build number for firmware
        public byte[] serialNumber; // Camera Serial number
        public int result; // Result code of the camera parameters request
    }

    /// <summary>
    /// Describes one exposure. Offsets and sizes are binned and are multiplied by xBin or yBin
    /// before reaching the driver; useGuider selects camera index 1 instead of 0, and useGated
    /// selects the gated expose call in makeImage. The defaults ask for a 100 x 100 area at 1x1
    /// binning for 100 ms.
    /// </summary>
    public class sxExposurePack {
        public IntPtr camHandle = IntPtr.Zero;
        public ushort flags = 3; // 1 clear pixels first; 2 send pixels to host
        public Boolean useGuider = false;
        public Boolean useGated = false;
        public ushort xOffset = 0; // Binned offset from left
        public ushort yOffset = 0; // Binned offset from top
        public ushort imageWidth = 100; // Binned width
        public ushort imageHeight = 100; // Binned height
        public ushort xBin = 1;
        public ushort yBin = 1;
        public uint exposureTime = 100; // mSec
    }

    /// <summary>
    /// Carries a cooler request and its reply: sxUtilities.cooler reads coolerON and setPoint
    /// (Celsius) and writes coolerState, currentTemperature and result.
    /// </summary>
    public class sxCoolerPack {
        public IntPtr camHandle = IntPtr.Zero;
        public Boolean coolerON = false;
        public Boolean coolerState = false;
        public float setPoint = 0.0F;
        public float currentTemperature = 20.0F;
        public int result = 0;
    }

    public class sxUtilities {
        /// <summary>
        /// Offset for converting Celsius to the driver's units: 0 °C is 2730 units and one unit is
        /// 0.1 degree.
        /// </summary>
        private const float zeroCelsius = 2730.0F; // temperatures in tenths of a kelvin

        /// <summary>
        /// State 1 opens and state 0 closes the shutter; the driver's status is returned as is.
        /// </summary>
        public static int openShutter( IntPtr camHandle ) {
            return SxSDKAccess.sxSetShutter( camHandle, 1 );
        }

        public static int closeShutter( IntPtr camHandle ) {
            return SxSDKAccess.sxSetShutter( camHandle, 0 );
        }

        /// <summary>
        /// Converts setPoint to tenths of a kelvin, rounds it, and sends it with a 1/0 on byte;
        /// status and temperature come back through two small unmanaged buffers that are freed in
        /// finally. Example: setPoint -10.0 gives -100 + 2730 = 2630, and a returned 2630 reads
        /// back as -10.0.
        /// </summary>
        public static void cooler( sxCoolerPack pack ) {
            IntPtr statusPtr = Marshal.AllocHGlobal( 1 );
            IntPtr tempPtr = Marshal.AllocHGlobal( 2 );
            try {
                UInt16 setTemp = (UInt16)Math.Round( pack.setPoint * 10.0F + zeroCelsius );
                pack.result = SxSDKAccess.sxSetCooler( pack.camHandle, (byte)( pack.coolerON ? 1 : 0 ), setTemp, statusPtr, tempPtr );
                // Any nonzero status byte counts as on.
                pack.coolerState = Marshal.ReadByte( statusPtr ) != 0;
                pack.currentTemperature = toCelsius( tempPtr );
            }
            finally {
                Marshal.FreeHGlobal( statusPtr );
                Marshal.FreeHGlobal( tempPtr );
            }
        }

        /// <summary>
        /// Only the temperature is returned; the status byte and the call's return value are not
        /// passed on.
        /// </summary>
        public static float coolerTemp( IntPtr camHandle ) {
            IntPtr statusPtr = Marshal.AllocHGlobal( 1 );
            IntPtr tempPtr = Marshal.AllocHGlobal( 2 );
            try {
                SxSDKAccess.sxGetCoolerTemp( camHandle, statusPtr, tempPtr );
                return toCelsius( tempPtr );
            }
            finally {
                Marshal.FreeHGlobal( statusPtr );
                Marshal.FreeHGlobal( tempPtr );
            }
        }

        /// <summary>
        /// Reads two bytes as unsigned tenths of a kelvin: 2980 gives (2980 - 2730) / 10 = 25.0.
        /// The UInt16 cast keeps raw values above 32767 positive before the subtraction.
        /// </summary>
        private static float toCelsius( IntPtr tempPtr ) {
            return ( (UInt16)Marshal.ReadInt16( tempPtr ) - zeroCelsius ) / 10.0F;
        }

        /// <summary>
        /// Returns the driver timer value that makeExposure polls until it reaches 0.
        /// </summary>
        public static UInt32 getTimer( IntPtr camHandle ) {
            return SxSDKAccess.sxGetTimer( camHandle );
        }

        /// <summary>
        /// Sets the driver timer to msec; the driver's UInt32 result is cast to int.
        /// </summary>
        public static int setTimer( IntPtr camHandle, UInt32 msec ) {
            return (int)SxSDKAccess.sxSetTimer( camHandle, msec );
        }
    }

    /// <summary>
    /// Every image call shares the same area conversion and pixel read; the pack's flags are passed
    /// to the driver unchanged.
    /// </summary>
    public class sxImage {
        /// <summary>
        /// Matches the signature of both expose functions, so makeImage can pick one and call it
        /// through a single statement.
        /// </summary>
        private delegate Int32 exposeFunction( IntPtr sxHandle, UInt16 flags, UInt16 camIndex, UInt16 xoffset, UInt16 yoffset, UInt16 width, UInt16 height, UInt16 xbin, UInt16 ybin, UInt32 msec );

        // The pack's area is binned; the driver's is in CCD pixels.
        public static int makeImage( sxExposurePack pack, ref UInt16[] pixels ) {
            // useGated chooses the gated variant; both variants get the same CCD-pixel area.
            exposeFunction expose = pack.useGated ? (exposeFunction)SxSDKAccess.sxExposePixelsGated : SxSDKAccess.sxExposePixels;
            // Example: xOffset 10, imageWidth 100 and xBin 2 send offset 20 and width 200 with bin
            // 2. expose's return value is dropped; the method returns the status of the pixel
            // read.
            expose( pack.camHandle, pack.flags, camIndex( pack ), ccd( pack.xOffset, pack.xBin ), ccd( pack.yOffset, pack.yBin ),
                ccd( pack.imageWidth, pack.xBin ), ccd( pack.imageHeight, pack.yBin ), pack.xBin, pack.yBin, pack.exposureTime );
            return readPixels( pack, pixels );
        }

        /// <summary>
        /// First step of a two-step exposure: clears the selected camera's pixels with pack.flags
        /// and starts the timer with exposureTime. With fast false it returns at once and leaves
        /// the wait to the caller before readImage; with fast true it polls the timer, sleeping
        /// about a millisecond each time, until it reads 0. Only the clear's status is returned.
        /// </summary>
        public static int makeExposure( sxExposurePack pack, Boolean fast ) {
            int result = SxSDKAccess.sxClearPixels( pack.camHandle, pack.flags, camIndex( pack ) );
            SxSDKAccess.sxSetTimer( pack.camHandle, pack.exposureTime );
            if ( fast ) while ( SxSDKAccess.sxGetTimer( pack.camHandle ) > 0 ) Thread.Sleep( 1 );
            return result;
        }

        /// <summary>
        /// Second step: latches the pack's area, converted to CCD pixels as in makeImage, then
        /// reads it; only the read's status is returned.
        /// </summary>
        public static int readImage( sxExposurePack pack, ref UInt16[] pixels ) {
            SxSDKAccess.sxLatchPixels( pack.camHandle, pack.flags, camIndex( pack ), ccd( pack.xOffset, pack.xBin ), ccd( pack.yOffset, pack.yBin ),
                ccd( pack.imageWidth, pack.xBin ), ccd( pack.imageHeight, pack.yBin ), pack.xBin, pack.yBin );
            return readPixels( pack, pixels );
        }

        /// <summary>
        /// Camera index 1 when useGuider is set, otherwise 0.
        /// </summary>
        private static UInt16 camIndex( sxExposurePack pack ) {
            return (UInt16)( pack.useGuider ? 1 : 0 );
        }

        /// <summary>
        /// Scales a binned value to CCD pixels: 50 at bin 4 gives 200. A product above 65535 keeps
        /// only its low 16 bits.
        /// </summary>
        private static UInt16 ccd( ushort binned, ushort bin ) {
            return (UInt16)( binned * bin );
        }

        /// <summary>
        /// Pins the array so the garbage collector cannot move it while the driver writes through
        /// its address, and unpins it in finally. The requested count is the binned width times
        /// height, e.g. 100 x 100 gives 10000, so pixels has to be sized for that read.
        /// </summary>
        private static int readPixels( sxExposurePack pack, UInt16[] pixels ) {
            GCHandle pinned = GCHandle.Alloc( pixels, GCHandleType.Pinned );
            try {
                return SxSDKAccess.sxReadPixels( pack.camHandle, pinned.AddrOfPinnedObject(), (UInt32)( pack.imageWidth * pack.imageHeight ) );
            }
            finally {
                pinned.Free();
            }
        }
    }

    /// <summary>
    /// Mirror of the driver's parameter block. With no explicit layout the struct is marshalled
    /// sequentially, so field order and types must match what sxGetCameraParams writes;
    /// Marshal.SizeOf of this type sets readInfoPack's buffer size.
    /// </summary>
    public struct t_sxccd_params {
        public ushort hfront_porch; /* leading pixels to skip on each row */
        public ushort hback_porch; /* trailing pixels to skip on each row */
        public ushort width; /* width of useful image data */
        public ushort vfront_porch; /* scan lines between vsync and data */
        public ushort vback_porch; /* scan lines at end of frame */
        public ushort height; /* height of useful image data */
        public float pix_width; /* pixel size (microns) */
        public float pix_height; /* pixel size (microns) */
        public ushort color_matrix; /* 0x21 = Bayer BGGR; 0x12 = Bayer RGGB */
        public byte bits_per_pixel; /* 8 or 16 */
        public byte num_serial_ports; /* 0 1 or 2 */
        /// <summary>
        /// Bit flags tested in readInfoPack: 1 Star2000, 4 EEPROM, 8 guider, 16 cooler, 32 shutter.
        /// </summary>
        public byte extra_caps; // Hardware extra capabilities
        public byte vclk_delay;
    }
}
