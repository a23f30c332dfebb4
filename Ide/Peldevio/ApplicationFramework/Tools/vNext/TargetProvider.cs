using Core.Api.DI;
using Core.Api.Platform;
using Core.Api.ProjectTarget;
using Core.Api.Service;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Common.Tools;
using Core.Utilities.Assertion;

namespace Peldevio.ApplicationFramework.Tools.vNext
{
    /// <summary>
    /// Target provider.
    /// </summary>
    internal sealed class TargetProvider : ITargetProvider
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TargetProvider"/> class.
        /// </summary>
        /// <param name="pPlatform">platform specification provider.</param>
        public TargetProvider (TargetPlatform pPlatform)
        {
            // The platform is fixed at construction, unlike the wrapper, which reads the current
            // target on each access.
            PlatformID = pPlatform;
        }

        /// <summary>
        /// Gets the current selected platform ID.
        /// </summary>
        public TargetPlatform PlatformID { get; private set; }
    }
}
