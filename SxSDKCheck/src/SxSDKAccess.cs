using System;
using System.Linq;
using System.Runtime.InteropServices;

namespace SxSDKCheck
{
    /// <summary>
    /// A class to make the use of a third party DLL file to access Sx hardware easier
    /// </summary>
    public class SxSDKAccess
    {
        /// <summary>
        /// Open Sx USB camera system. This must be performed before using the Sx SDK
        /// in any application. (function must be called prior to using anything else in the DLL)
        /// </summary>
        /// <param name="sxHandle">Array of handles to each hardware device (or channel on a camera)</param>
        /// <returns>the number of Sx devices found</returns>
        [DllImport("SxUSB.dll")]
        public static extern int sxOpen([Out] IntPtr[] sxHandle);
        
        /// <summary>
        /// Close a previously open Sx device
        /// </summary>
        /// <param name="sxHandle">Handle to camera channel</param>
        /// <returns>Returns 1 on success, or 0 on failure</returns>
        [DllImport("SxUSB.dll")]
        public static extern int sxClose(IntPtr sxHandle);
        /// <summary>
        /// Get the version of the firmware running in the camera
        /// </summary>
        /// <param name="sxHandle">Handle to camera channel</param>
        /// <returns>The upper and lower 16 bits contain the upper and lower parts of the version number</returns>
        [DllImport("SxUSB.dll")]
        internal static extern uint sxGetFirmwareVersion(IntPtr sxHandle);
        /// <summary>
        /// Get the SVN number of the firmware running in the camera
        /// </summary>
        /// <param name="sxHandle">Handle to camera channel</param>
        /// <returns>Version number</returns>
        [DllImport("SxUSB.dll")]
        internal static extern UInt16 sxGetBuildNumber(IntPtr sxHandle);
        /// <summary>
        /// Reset the hardware so that no ones, no interrupts, etc
        /// </summary>
        /// <param name="sxHandle">Handle to camera channel</param>
        /// <returns>1 if success, 0 if failed</returns>
        [DllImport("SxUSB.dll")]
        internal static extern int sxReset(IntPtr sxHandle);
        /// <summary>
        /// Clear the pixel storage a prepare for a new exposure
        /// </summary>
        /// <param name="sxHandle">Handle to camera channel</param>
        /// <param name="flags">see TXF_xxx flags</param>
        /// <param name="camIndex">0=CCD, 1=VSC, 2=AUX, 3=EXT</param>
        /// <returns>1 if success, 0 if failed</returns>
        [DllImport("SxUSB.dll")]
        internal static extern int sxClearPixels(IntPtr sxHandle, UInt16 flags, UInt16 camIndex);
        /// <summary>
        /// Readout (into local memory) the pixels that were exposed
        /// </summary>
        /// <param name="sxHandle">Handle to camera channel</param>
        /// <param name="flags">see TXF_xxx flags</param>
        /// <param name="camIndex">0=CCD, 1=VSC, 2=AUX, 3=EXT</param>
        /// <param name="xoffset">0..width-1</param>
        /// <param name="yoffset">0..height-1</param>
        /// <param name="width">1 .. 2048</param>
        /// <param name="height">1 .. 2048</param>
        /// <param name="xbin">in pixels</param>
        /// <param name="ybin">in pixels</param>
        [DllImport("SxUSB.dll")]
        internal static extern int sxLatchPixels(IntPtr sxHandle, UInt16 flags, UInt16 camIndex,
                        UInt16 xoffset, UInt16 yoffset, UInt16 width, UInt16 height, UInt16 xbin, UInt16 ybin); 
        /// <summary>
        /// Expose a camera for msec and shutter it. The camera will shutter using the internal sxHandle.
        /// The camera stays 'within' this function during the exposure so that the camera will also be ready for a readout
        /// when this function returns
        /// </summary>
        /// <param name="sxHandle">Handle to camera channel</param>
        /// <param name="flags">see TXF_xxx flags</param>
        /// <param name="camIndex">0=CCD, 1=VSC, 2=AUX, 3=EXT</param>
        /// <param name="xoffset">0..width-1</param>
        /// <param name="yoffset">0..height-1</param>
        /// <param name="width">1 .. 2048</param>
        /// <param name="height">1 .. 2048</param>
        /// <param name="xbin">in pixels</param>
        /// <param name="ybin">in pixels</param>
        /// <param name="msec">time in milliseconds</param>
        [DllImport("SxUSB.dll")]
        public static extern int sxExposePixels(IntPtr sxHandle, UInt16 flags, UInt16 camIndex,
                        UInt16 xoffset, UInt16 yoffset, UInt16 width, UInt16 height, UInt16 xbin, UInt16 ybin, uint msec);
        /// <summary>
        /// Expose a camera for msec and shutter it after msec. The camera will shutter using an externalhandle.
        /// The camera to stays 'within' this function during the exposure so that the camera will also be ready for a readout
        /// when this function returns
        /// </summary>
        /// <param name="sxHandle">Handle to camera channel</param>
        /// <param name="flags">see TXF_xxx flags</param>
        /// <param name="camIndex">0=CCD, 1=VSC, 2=AUX, 3=EXT</param>
        /// <param name="xoffset">0..width-1</param>
        /// <param name="yoffset">0..height-1</param>
        /// <param name="width">1 .. 2048</param>
        /// <param name="height">1 .. 2048</param>
        /// <param name="xbin">in pixels</param>
        /// <param name="ybin">in pixels</param>
        /// <param name="msec">time in milliseconds</param>
        [DllImport("SxUSB.dll")]
        internal static extern int sxExposePixelsGated(IntPtr sxHandle, UInt16 flags, UInt16 camIndex,
                        UInt16 xoffset, UInt16 yoffset, UInt16 width, UInt16 height, UInt16 xbin, UInt16 ybin, uint msec);
        /// <summary>
        /// Read 'count' pixels from the camera and destruct them into the buffer from the call
        /// </summary>
        /// <param name="sxHandle">Handle to camera channel</param>
        /// <param name="pixels">Allocated array ot receive the pixels</param>
        /// <param name="count">Number of pixels</param>
        /// <returns>Number of pixels read</returns>
        [DllImport("SxUSB.dll")]
        internal static extern int sxReadPixels(IntPtr sxHandle, [Out] IntPtr pixels, UInt32 count);
        /// <summary>
        /// Open or close the shutter. (Only for cameras featuring shutters)
        /// </summary>
        /// <param name="sxHandle">Handle to camera channel</param>
        /// <param name="state">1 = open, 0 = close</param>
        [DllImport("SxUSB.dll")]
        internal static extern int sxSetShutter(IntPtr sxHandle, UInt16 state);
        /// <summary>
        /// Sets the millisecond timer resolution multimedia timer used during pixel readout. The next
        /// twelve bits stored in bits 0-11 represent the timer value in units of milliseconds. If the value
        /// is 0 or greater than 4095 then the timer is disabled.
        /// </summary>
        /// <param name="sxHandle">Handle to camera channel</param>
        /// <param name="msec">Resolution in msec</param>
        /// <returns>Actual time for each pixel in milliseconds</returns>
        [DllImport("SxUSB.dll")]
        internal static extern UInt32 sxSetTimer(IntPtr sxHandle, UInt32 msec);
        /// <summary>
        /// returns the actual timer value in milliseconds
        /// </summary>
        /// <param name="sxHandle">Handle to camera channel</param>
        /// <returns>actual time for each pixel in milliseconds</returns>
        [DllImport("SxUSB.dll")]
        internal static extern UInt32 sxGetTimer(IntPtr sxHandle);
        /// <summary>
        /// Get parameters describing the CCD or camera
        /// </summary>
        /// <param name="sxHandle">Handle to camera channel</param>
        /// <param name="camIndex">0=CCD, 1=VSC, 2=AUX, 3=EXT</param>
        /// <param name="camInfoPtr">Pointer to pixel information packet</param>
        /// <returns>Returns the 'size' of the ccd_params_t structure passed</returns>
        [DllImport("SxUSB.dll")]
        internal static extern UInt32 sxGetCameraParams(IntPtr sxHandle, UInt16 camIndex, [Out] IntPtr camInfoPtr);
        /// <summary>
        /// Enable or disable the Star2K microlens array if fitted
        /// </summary>
        /// <param name="sxHandle">Handle to camera channel</param>
        /// <param name="star2K">0=disable, 1=enable</param>
        /// <returns>Star2K status, 1=enabled, 0=disabled</returns>
        [DllImport("SxUSB.dll")]
        internal static extern UInt32 sxSetStar2000(IntPtr sxHandle, byte star2K);
        /// <summary>
        /// Set serial port properties ( speed, stopbits, paritybits, etc )
        /// </summary>
        /// <param name="sxHandle">Handle to camera channel</param>
        /// <param name="portIndex">Index of the serial port (which of the 8 serial ports you want to change)</param>
        /// <param name="property">Which serial port property you want to change ( see SERIAL_xxx defines );</param>
        /// <param name="value">See defines BAUD_xxx etc</param>
        /// <returns>Status of serial port, see RX_xxx flags</returns>
        [DllImport("SxUSB.dll")]
        internal static extern UInt32 sxSetSerialPort(IntPtr sxHandle, UInt16 portIndex, UInt16 property, UInt32 value);
        /// <summary>
        /// Get the value of a property from a serial port ( see SERIAL_xxx defines )
        /// </summary>
        /// <param name="sxHandle">Handle to camera channel</param>
        /// <param name="portIndex">Index of the serial port (which of the 8 serial ports you want to get.)</param>
        /// <param name="property">Which serial port property you want to get ( see SERIAL_xxx defines );</param>
        /// <returns>The requested serial port parameter value</returns>
        [DllImport("SxUSB.dll")]
        internal static extern UInt16 sxGetSerialPort(IntPtr sxHandle, UInt16 portIndex, UInt16 property);
        /// <summary>
        /// Write serial data to a specific serial port
        /// </summary>
        /// <param name="sxHandle">Handle to camera channel</param>
        /// <param name="portIndex">0=first port, 1=second port</param>
        /// <param name="flush">1=flush port first, 0=leave it, 2=readonly</param>
        /// <param name="count">Number of bytes to write</param>
        /// <param name="data">address of data buffer</param>
        /// <returns>Status of serial port, see RX_xxx flags</returns>
        [DllImport("SxUSB.dll")]
        internal static extern UInt32 sxWriteSerialPort(IntPtr sxHandle, UInt16 portIndex, UInt16 flush, UInt16 count,
                [Out] IntPtr data);
        /// <summary>
        /// Read serial data from a serial port
        /// </summary>
        /// <param name="sxHandle">Handle to camera channel</param>
        /// <param name="portIndex">0=first port, 1=second port</param>
        /// <param name="count">Number of bytes to read</param>
        /// <param name="data">address of data buffer</param>
        /// <returns>Status, number of bytes in buffer</returns>
        [DllImport("SxUSB.dll")]
        internal static extern UInt32 sxReadSerialPort(IntPtr sxHandle, UInt16 portIndex, UInt16 count, [Out] IntPtr data);
        /// <summary>
        /// Get the camera model number. Model numbers for
        /// USB cameras are as follows: -
        ///    MX5  - 0x45   MX5C - 0x84
        ///    MX7  - 0x47   MX7C - 0xC7    MX8C - 0xC8
        ///    MX9  - 0x49   M25C - 0x59    M26C - 0x5A   Lodestar - 0x46    Superstar - 0x19
        ///    H5   - 0x05   H5C  - 0x85    
        ///    H9   - 0x09   H9C  - 0x89
        ///    H16  - 0x10   H18  - 0x12   H25  - 0x23   H36  - 0x24
        /// Model numbers for OEM Codes are: -
        ///     CoStar - 0x17
        /// </summary>
        /// <param name="sxHandle">Handle to camera channel</param>
        /// <returns>Model number of camera channel</returns>
        [DllImport("SxUSB.dll")]
        internal static extern UInt16 sxGetCameraModel(IntPtr sxHandle);
        /// <summary>
        /// Get the firmware version number of the cooler controller
        /// </summary>
        /// <param name="sxHandle">Handle to camera channel</param>
        /// <returns>Firmware version number</returns>
        [DllImport("SxUSB.dll")]
        internal static extern UInt16 sxGetCoolerVer(IntPtr sxHandle);
        /// <summary>
        /// Read data from the EEPROM without altering the EEPROM pointer
        /// </summary>
        /// <param name="sxHandle">Handle to camera channel</param>
        /// <param name="address">EEPROM address</param>
        /// <param name="count">Number of bytes to read</param>
        /// <param name="data">Buffer to take the data</param>
        [DllImport("SxUSB.dll")]
        internal static extern UInt16 sxReadEEPROM(IntPtr sxHandle, UInt16 address, UInt16 count, Byte[] data);
        /// <summary>
        /// Write data to the EEPROM without altering the EEPROM pointer
        /// </summary>
        /// <param name="sxHandle">Handle to camera channel</param>
        /// <param name="address">EEPROM address</param>
        /// <param name="count">Number of bytes to write</param>
        /// <param name="data">Buffer containing the data</param>
        /// <param name="adminCode">0xAA55</param>
        [DllImport("SxUSB.dll")]
        internal static extern UInt16 sxWriteEEPROM(IntPtr sxHandle, UInt16 address, UInt16 count, Byte[] data, UInt16 adminCode);
        /// <summary>
        /// Read, write and check camera cooler status
        /// </summary>
        /// <param name="sxHandle">Handle to camera channel</param>
        /// <param name="status">2=ON, 1=Frostie, 0=OFF</param>
        /// <param name="SetTemp">See note(1)</param>
        /// <param name="RetStatus">See note(2) Current Status</param>
        /// <param name="RetTemp">See note(3) Current Temp</param>
        /// <returns>Cooler status</returns>
        [DllImport("SxUSB.dll")]
        internal static extern UInt16 sxSetCooler(IntPtr sxHandle, Byte status, UInt16 SetTemp, [Out] IntPtr RetStatus,
                        [Out] IntPtr RetTemp);
        /// <summary>
        /// Read the serial number
        /// </summary>
        /// <param name="sxHandle">Handle to camera channel</param>
        /// <returns>returns 0 if no serial number available</returns>
        [DllImport("SxUSB.dll")]
        internal static extern UInt32 sxGetSerialNumber(IntPtr sxHandle, [Out] IntPtr serialNum);
        /// <summary>
        /// Set the serial number
        /// </summary>
        /// <param name="sxHandle">Handle to camera channel</param>
        /// <returns>returns 1 if success</returns>
        [DllImport("SxUSB.dll")]
        internal static extern UInt32 sxSetSerialNumber(IntPtr sxHandle, [In] IntPtr serialNum);
        /// <summary>
        /// Get the DLL version encoded the same way as for USB and Interupt.
        /// </summary>
        /// <returns>returns encoded DLL version</returns>
        [DllImport("SxUSB.dll")]
        internal static extern UInt32 sxGetDLLVersion();
    }
}
