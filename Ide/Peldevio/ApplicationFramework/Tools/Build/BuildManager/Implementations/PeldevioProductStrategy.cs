/*
 * Supplies the build pipeline with .NET Core pieces: a builder tied to the project name and a
 * cancellation token, and a composer that works over a project container. The container is created
 * once per strategy instance and handed to every composer it creates. Cleanup runs the base
 * cleanup first and then disposes the container.
 */
using System.Threading;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.Build.BuildManager.Abstractions;
using Core.Api.Utilities;

namespace Peldevio.ApplicationFramework.Tools.Build.BuildManager.Implementations
{
    /// <summary>
    /// Represents the Peldevio supported target product
    /// </summary>
    internal class PeldevioProductStrategy : BaseProductStrategy
    {
        protected readonly NetCoreProjectContainer m_ProjectContainer;

        public PeldevioProductStrategy()
            :this(Core.Api.Service.ServiceContainerCF.GetServiceLazy<IInformationProgressService>(), Core.Api.Service.ServiceContainerCF.GetServiceLazy<IOutputWindowService>()) // default constructor required for composition
        {
            
        }

        public PeldevioProductStrategy(ILazy<IInformationProgressService> informationProgressService, ILazy<IOutputWindowService> outputWindowService) : base(informationProgressService, outputWindowService)
        {
            m_ProjectContainer = new NetCoreProjectContainer();
        }

        protected override IBuilder CreateBuilder(CancellationToken cancellationToken)
        {
            return new NetCoreBuilder(m_ProjectName, cancellationToken);
        }

        protected override IComposer CreateComposer()
        {
            return new NetCoreComposer(m_ProjectContainer);
        }

        protected override void Cleanup()
        {
            base.Cleanup();
            // Composers made by CreateComposer hold this same container, so they must not be used
            // after Cleanup disposes it.
            m_ProjectContainer.Dispose();
        }
    }
}
