using Core.Api.Platform;
using Core.Api.ProjectTarget;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Common.Tools;
using Core.Utilities.Assertion;

namespace Peldevio.ApplicationFramework.Tools.vNext
{
    /// <summary>
    /// ITargetProvider wrapper that internally calls <see cref="ITargetService"/>.
    /// </summary>
    internal sealed class TargetServiceToProviderWrapper : ITargetProvider
    {
        /// <summary>
        /// The lazy target service instance.
        /// </summary>
        private readonly ILazy<ITargetService> mTargetService;

        /// <summary>
        /// Initializes a new instance of the <see cref="TargetServiceToProviderWrapper"/> class.
        /// </summary>
        /// <param name="pLazyTargetService">Target service instance.</param>
        public TargetServiceToProviderWrapper ( ILazy<ITargetService> pLazyTargetService )
        {
            Assert.IsNotNull( pLazyTargetService, "pLazyTargetService" );
            this.mTargetService = pLazyTargetService;
        }

        /// <summary>
        /// Gets the current selected platform ID.
        /// </summary>
        public TargetPlatform PlatformID
        {
            get
            {
                // Resolved on every read, so a change of the current target is seen without
                // rebuilding the service.
                ITarget vCurrentTarget = mTargetService.Value.CurrentTarget;
                // With no current target, the enum default is returned, which the gap check treats
                // as a non-Windows platform.
                return vCurrentTarget == null ? default ( TargetPlatform ) : vCurrentTarget.Id;
            }
        }        
    }
}
