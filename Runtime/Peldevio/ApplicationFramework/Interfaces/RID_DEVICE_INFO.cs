using System;
using System.Runtime.InteropServices;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Communication with native API. Use only if necessary.
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    public struct RID_DEVICE_INFO
    {
        /// <summary>
        /// cbSize takes bytes 0 to 3 and dwType takes bytes 4 to 7.
        /// </summary>
        [FieldOffset(0)]
        public UInt32 cbSize;
        [FieldOffset(4)]
        public UInt32 dwType; //RawInputDeviceType


        // =================================================================
        // Union 

        [FieldOffset(8)]
        public RID_DEVICE_INFO_MOUSE mouse;

        /// <summary>
        /// keyboard overlaps mouse at offset 8. Read only the member that dwType selects.
        /// </summary>
        [FieldOffset(8)]
        public RID_DEVICE_INFO_KEYBOARD keyboard;

        /// <summary>
        /// keyboard is 24 bytes, while mouse and hid are 16 each. That makes the struct 8 + 24 = 32
        /// bytes.
        /// </summary>
        [FieldOffset(8)]
        public RID_DEVICE_INFO_HID hid;

        // =================================================================
    }

    /// <summary>
    /// Gets device info for a HID device. 
    /// </summary>
    public struct RID_DEVICE_INFO_HID
    {
        public UInt32 dwVendorId;
        public UInt32 dwProductId;
        public UInt32 dwVersionNumber;

        /// <summary>
        /// Top level collection Usage Page for the device.
        /// </summary>
        public UInt16 usUsagePage;

        /// <summary>
        /// Top level collection Usage for the device.
        /// </summary>
        public UInt16 usUsage;
    }

    /// <summary>
    /// Gets device info for a HID keyboard. See RID_DEVICE_INFO.
    /// </summary>
    public struct RID_DEVICE_INFO_KEYBOARD
    {
        public UInt32 dwType;
        public UInt32 dwSubType;
        public UInt32 dwKeyboardMode;
        public UInt32 dwNumberOfFunctionKeys;
        public UInt32 dwNumberOfIndicators;
        public UInt32 dwNumberOfKeysTotal;
    } 

    /// <summary>
    /// Gets device info for a HID mouse. See RID_DEVICE_INFO.
    /// </summary>
    public struct RID_DEVICE_INFO_MOUSE
    {
        public UInt32 dwId;
        public UInt32 dwNumberOfButtons;
        public UInt32 dwSampleRate;
        /// <summary>
        /// A 32-bit BOOL, where nonzero means true.
        /// </summary>
        public Int32  fHasHorizontalWheel;
    }

}
