/*
 * Reads one camera's parameters, model, firmware version and build number through the SxUSB.dll
 * wrappers, and puts them into an sxInfoPack. readInfoPack makes the native calls in a fixed
 * order: first the CCD parameter block, then the model, then the firmware version, then the build
 * number when the firmware check allows it. getModelName turns the model code into a display name.
 * t_sxccd_params is the managed image of the native parameter block that the DLL writes into
 * unmanaged memory.
 */
using System;
using System.Runtime.InteropServices;

namespace SxSDKCheck
{
    public class sxInfo
    {
        /// <summary>
        /// Codes compared against the value from sxGetCameraModel; each one used in getModelName
        /// maps to one display name.
        /// </summary>
        private const byte model_MX5 = 0x45;
        private const byte model_MX5C = 0x84;
        private const byte model_MX7 = 0x47;
        private const byte model_MX7C = 0xC7;
        private const byte model_MX8C = 0xC8;
        private const byte model_MX9 = 0x49;
        private const byte model_M25C = 0x59;
        private const byte model_M26C = 0x5A;
        private const byte model_H5 = 0x05;
        private const byte model_H5C = 0x85;
        private const byte model_H9 = 0x09;
        private const byte model_H9C = 0x89;
        private const byte model_H16 = 0x10;
        private const byte model_H18 = 0x12;
        private const byte model_H35 = 0x23;
        private const byte model_H36 = 0x24;   
        private const byte model_H290   = 0x58;
        private const byte model_H694   = 0x57;
        private const byte model_H674   = 0x56;
        private const byte model_H694C  = 0xB7;
        private const byte model_H674C  = 0xB6;
        private const byte model_SuperStarC = 0x3a;
        private const byte model_SuperStarM = 0x19;
        private const byte model_LodeStar   = 0x46;
        private const byte model_CoStar     = 0x17;
        /// <summary>
        /// Written in decimal, unlike its neighbours.
        /// </summary>
        private const byte model_H814 = 40;
        private const byte model_H814C = 0xA8;
        private const byte model_UltraStarC = 0xBC;
        private const byte model_UltraStarM = 0x3C;
        private const byte model_H825 = 0x3B;
        private const byte model_H825C = 0xBB;

        /// <summary>
        /// The byte constants widen to int for the case labels, so any code with no matching label
        /// falls to default and gives "Unknown", including values above 255. For example 0x45 gives
        /// "MX5".
        /// </summary>
        public static string getModelName(int modelNumber)
        {
            switch (modelNumber) {
                case model_MX5:
                    return "MX5";
                case model_MX5C:
                    return "MX5C";
                case model_MX7:
                    return "MX7";
                case model_MX7C:
                    return "MX7C";
                case model_MX8C:
                    return "MX8C";
                case model_MX9:
                    return "MX9";
                case model_M25C:
                    return "M25C";
                case model_M26C:
                    return "M26C";
                case model_H5:
                    return "H5";
                case model_H5C:
                    return "H5C";
                case model_H9:
                    return "H9";
                case model_H9C:
                    return "H9C";
                case model_H16:
                    return "H16";
                case model_H18:
                    return "H18";
                case model_H35:
                    return "H35";
                case model_H36:
                    return "H36";
                case model_H290:
                    return "H290";
                case model_H694:
                    return "H694";
                case model_H674:
                    return "H674";
                case model_H694C:
                    return "H694C";
                case model_H674C:
                    return "H674C";
                case model_SuperStarC:
                    return "SuperStarC";
                case model_SuperStarM:
                    return "SuperStarM";
                case model_LodeStar:
                    return "LodeStar";
                case model_H814:
                    return "H814";
                case model_H814C:
                    return "H814C";
                case model_UltraStarM:
                    return "UltraStarM";
                case model_H825:
                    return "H825";
                case model_UltraStarC:
                    return "UltraStarC";
                case model_H825C:
                    return "H825C";
                default:
                    break;
            }
            return "Unknown";
        }

        /// <summary>
        /// Queries camera index 0 only, using an unmanaged buffer for the parameter block and
        /// separate calls for model, firmware and build number, and returns a new pack every time.
        /// </summary>
        public static sxInfoPack readInfoPack(IntPtr camHandle)
        {
            int ver;
            t_sxccd_params ccdInfo = new t_sxccd_params();
            // The buffer is sized from the managed struct, so the marshaled layout of
            // t_sxccd_params decides how many bytes the DLL may write.
            IntPtr ccdPtr = Marshal.AllocHGlobal(Marshal.SizeOf(ccdInfo));
            sxInfoPack pack = new sxInfoPack();
            try
            {
                // result keeps the DLL's raw return unchanged and callers judge success from it.
                // If the call throws, the finally still frees the buffer and the exception leaves
                // before any pack field is set.
                pack.result = (int)SxSDKAccess.sxGetCameraParams(camHandle, 0, ccdPtr);
                // PtrToStructure copies the bytes into the struct, so this has to run before the
                // buffer is freed below.
                ccdInfo = (t_sxccd_params)Marshal.PtrToStructure(ccdPtr, typeof(t_sxccd_params));
            }
            finally
            {
                Marshal.FreeHGlobal(ccdPtr);
            }
            pack.imageWidth = ccdInfo.width;
            pack.imageHeight = ccdInfo.height;
            pack.pixelHeight = ccdInfo.pix_height;
            pack.pixelWidth = ccdInfo.pix_width;
            pack.colorMatrix = ccdInfo.color_matrix;
            pack.bitsPerPixel = ccdInfo.bits_per_pixel;
            pack.blackPixelsAtStart = ccdInfo.hfront_porch;
            pack.blackPixelsAtEnd = ccdInfo.hback_porch;
            pack.blackLinesAtStart = ccdInfo.vfront_porch;
            pack.blackLinesAtEnd = ccdInfo.vback_porch;
            // Each capability is one bit of extra_caps, and bit 0x02 is not read. For example
            // extra_caps 0x19 sets hasStar2K, hasGuider and hasCooler and clears the other two.
            if ((ccdInfo.extra_caps & 0x01) > 0) pack.hasStar2K = true; else pack.hasStar2K = false;
            if ((ccdInfo.extra_caps & 0x04) > 0) pack.hasEEProm = true; else pack.hasEEProm = false;
            if ((ccdInfo.extra_caps & 0x08) > 0) pack.hasGuider = true; else pack.hasGuider = false;
            if ((ccdInfo.extra_caps & 0x10) > 0) pack.hasCooler = true; else pack.hasCooler = false;
            if ((ccdInfo.extra_caps & 0x20) > 0) pack.hasShutter = true; else pack.hasShutter = false;
            pack.cameraModel = SxSDKAccess.sxGetCameraModel(camHandle);
            pack.cameraName = getModelName(pack.cameraModel);
            // Stays 0 unless the firmware test below passes.
            pack.buildNumber = 0;
            // The upper 16 bits go to upperFirmwareVersion and the lower 16 to
            // lowerFirmwareVersion. For example 0x00010010 gives 1 and 16, so the build number is
            // read.
            ver = (int)SxSDKAccess.sxGetFirmwareVersion(camHandle);
            pack.upperFirmwareVersion = ver >> 16;
            pack.lowerFirmwareVersion = ver & 0xffff;
            // Both halves are tested on their own, not as one version number. For example
            // 0x00020005 gives upper 2 and lower 5, the test fails, and buildNumber stays 0.
            if (pack.upperFirmwareVersion >= 1 & pack.lowerFirmwareVersion >= 16) pack.buildNumber = SxSDKAccess.sxGetBuildNumber(camHandle);
            return pack;
        }
    }

    /// <summary>
    /// Holds the values readInfoPack copies out of the native block and the other calls, with the
    /// capability bits expanded into separate flags.
    /// </summary>
    public class sxInfoPack
    {
        public int imageWidth;
        public int imageHeight;
        public float pixelWidth;
        public float pixelHeight;
        public int colorMatrix;
        public byte bitsPerPixel;
        public bool hasStar2K;
        public bool hasEEProm;
        public bool hasGuider;
        public bool hasCooler;
        public bool hasShutter;
        public int cameraModel;
        public string cameraName;
        public int blackPixelsAtStart;
        public int blackPixelsAtEnd;
        public int blackLinesAtStart;
        public int blackLinesAtEnd;
        public int upperFirmwareVersion;
        public int lowerFirmwareVersion;
        /// <summary>
        /// Zero when the firmware test in readInfoPack skipped sxGetBuildNumber.
        /// </summary>
        public int buildNumber;
        public string serialNumber;
        public int result;
    }

    /// <summary>
    /// As a C# struct it is laid out sequentially by default, so the field order and types set the
    /// byte offsets that PtrToStructure reads. Reordering fields changes where each value is taken
    /// from.
    /// </summary>
    public struct t_sxccd_params
    {
        public UInt16 hfront_porch;
        public UInt16 hback_porch;
        public UInt16 width;
        public UInt16 vfront_porch;
        public UInt16 vback_porch;
        public UInt16 height;
        public float pix_width;
        public float pix_height;
        public UInt16 color_matrix;
        public byte bits_per_pixel;
        public byte num_serial_ports;
        public byte extra_caps;
        public byte vclk_delay;
    }
}
