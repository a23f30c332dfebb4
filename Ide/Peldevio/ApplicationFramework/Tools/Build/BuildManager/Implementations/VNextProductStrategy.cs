/*
 * Adapts the shared product strategy to .NET Core projects. It creates one NetCoreProjectContainer
 * at construction, passes that same container to every composer it creates, and builds with a
 * NetCoreBuilder for the base class's project name. Cleanup disposes the container after the base
 * cleanup.
 */
using Core.Api.Service;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using System.Threading;

namespace Peldevio.ApplicationFramework.Tools.Build.BuildManager.Implementations
{
    /// <summary>
    /// Class to create new and open existing .net core based applications.
    /// </summary>
    internal class VNextProductStrategy : BaseProductStrategy
    {
        #region Fields 

        /// <summary>
        ///  Projects Container
        /// </summary>
        protected readonly NetCoreProjectContainer m_projectContainer;

        #endregion"

        #region Constructors 

        /// <summary>
        /// Resolves both services lazily from the service container, then delegates to the
        /// injectable constructor.
        /// </summary>
        public VNextProductStrategy()
            : this(ServiceContainerCF.GetServiceLazy<IInformationProgressService>(), ServiceContainerCF.GetServiceLazy<IOutputWindowService>())
        { }

        public VNextProductStrategy(ILazy<IInformationProgressService> infoProgressService, ILazy<IOutputWindowService> outputWindowService)
            : base(infoProgressService, outputWindowService)
        {
            // The container is created once per strategy and the field is readonly, so every
            // composer works on this same instance.
            m_projectContainer = new NetCoreProjectContainer();
        }

        #endregion"

        #region Methods 

        protected override BuildManager.Abstractions.IBuilder CreateBuilder(CancellationToken cancellationToken)
        {
            // Passes the caller's token so the builder can be cancelled.
            return new NetCoreBuilder(m_ProjectName, cancellationToken);
        }

        protected override BuildManager.Abstractions.IComposer CreateComposer()
        {
            return new NetCoreComposer(m_projectContainer);
        }

        protected override void Cleanup()
        {
            base.Cleanup();

            // Runs only after base.Cleanup() has returned.
            m_projectContainer.Dispose();
        }

        #endregion Methods 
    }
}
