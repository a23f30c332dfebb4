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
        /// Native target.
        /// </summary>
        Native = 64,

        /// <summary>
        /// Legacy panel.
        /// </summary>
        LegacyPanel = 128,
    }
}
