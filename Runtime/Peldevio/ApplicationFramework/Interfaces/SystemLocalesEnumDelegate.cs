using System;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Receives one locale string per call. Return nonzero to continue, as native locale callbacks
    /// expect.
    /// </summary>
    public delegate int SystemLocalesEnumDelegate(String s);

    public enum SystemLocalesFlags : uint
    {
        Installed = 0x01, // supported by the operating system
        Supported = 0x02, // supported by the OpenNETCF library (and .NET)
        LOCALE_SUPPLEMENTAL = Supported
    }
}
