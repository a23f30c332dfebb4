using System;
using Core.Api.Platform;

namespace Peldevio.ApplicationFramework.Tools.ControllerManager
{
    /// <summary>
    /// Flags used for targets
    /// </summary>
    internal enum PlatformFlags
    {
        /// <summary>
        /// Controller: G2520AA0221
        /// </summary>
        G2520AA0221 = 1,

        /// <summary>
        /// Windows PC (Intel 32 bit) target.
        /// </summary>
        Win32Intel = 2,

        /// <summary>
        /// Windows CE target on an Intel 32 bit CPU.
        /// </summary>
        Windows32Intel = 4,

        /// <summary>
        /// Windows CE target on an ARM CPU.
        /// </summary>
        WinARM = 8,

        /// <summary>
        /// Native target.
        /// </summary>
        Native = 64,

        /// <summary>
        /// Legacy panel.
        /// </summary>
        LegacyPanel = 128,
    }
}
