/*
 * One raw input device entry: its handle and its RawInputDeviceType value stored as a uint.
 */
using System;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public struct RAW_INPUT_DEVICE_LIST
    {
        public IntPtr hDevice;
        public UInt32 dwType; //RawInputDeviceType
    };

}
