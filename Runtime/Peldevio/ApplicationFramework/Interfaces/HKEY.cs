using System;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Windows Registry
    /// </summary>
    [Flags]
    public enum HKEY
    {
        /// <summary>
        /// HKEY_CLASSES_ROOT
        /// </summary>
        HKEY_CLASSES_ROOT = unchecked((int)0x80000000),

        /// <summary>
        /// HKEY_CURRENT_USER
        /// </summary>
        HKEY_CURRENT_USER = unchecked((int)0x80000001),

        /// <summary>
        /// HKEY_LOCAL_MACHINE
        /// </summary>
        HKEY_LOCAL_MACHINE = unchecked((int)0x80000002),

        /// <summary>
        /// HKEY_USERS
        /// </summary>
        HKEY_USERS = unchecked((int)0x80000003),
    }
}
