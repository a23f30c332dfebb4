using System;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.ComponentModel.Composition.Primitives;
using System.Reflection;
using Core.Api.Application;
using Core.Api.DI.PlatformFactory;
using Core.Api.Feature;
using Core.Api.Platform;
using Core.Api.ProjectOutput;
using Core.Api.ProjectTarget;
using Core.Api.Service;
using Core.Api.Tools;
using Peldevio.ApplicationFramework.Tools.Build.TargetManager;
using Tests.Extensions;
using Xunit;

namespace Tests.IdeStart
{
    /// <summary>
    /// The IDE's platform factory service is its engine's PlatformFactoryTool: it reads its candidates from the
    /// composition's [PlatformFactory] exports (not from PlatformFactory.xml) and prefers the design-time one.
    /// </summary>
    [Collection(Tests.CoreParts.ServiceContainerCollection.Name)]
    public class PlatformFactoryToolTests
    {
        public interface IClock
        {
        }

        [PlatformFactory(typeof(PanelClock), typeof(IClock))]
        [PlatformFactoryUsage(TargetPlatform.Windows)]
        public sealed class PanelClock : IClock
        {
        }

        [PlatformFactory(typeof(DesignClock), typeof(IClock))]
        [PlatformFactoryDesignTimeUsage]
        public sealed class DesignClock : IClock
        {
        }

        public interface IPath
        {
        }

        [PlatformFactory(typeof(DesktopPath), typeof(IPath))]
        [PlatformFactoryUsage]
        public sealed class DesktopPath : IPath
        {
        }

        [PlatformFactory(typeof(PanelPath), typeof(IPath))]
        [PlatformFactoryUsage(TargetPlatform.WindowsCE)]
        public sealed class PanelPath : IPath
        {
        }

        public interface IDriver
        {
        }

        [CopyToOutput("paneldriver.dll")]
        [PlatformFactory(typeof(PanelDriver), typeof(IDriver))]
        [PlatformFactoryUsage(TargetPlatform.Windows)]
        public sealed class PanelDriver : IDriver
        {
        }

        private sealed class Catalog : IMefCatalogService
        {
            private readonly ComposablePartCatalog catalog;

            public Catalog(ComposablePartCatalog catalog)
            {
                this.catalog = catalog;
            }

            public event EventHandler<ExceptionEventArgs> OnCompositionException { add { } remove { } }

            public void Compose(object root) => throw new NotSupportedException();

            public void Add<T>(T value) where T : class => throw new NotSupportedException();

            public CompositionContainer CreateContainer(params ExportProvider[] exportProviders) => new CompositionContainer(catalog, exportProviders);
        }

        [Fact]
        public void CreatesTheDesignTimeImplementationOfTheComposedExports()
        {
            Assert.IsType<DesignClock>(CreateTool(typeof(PanelClock), typeof(DesignClock)).Create<IClock>());
        }

        [Fact]
        public void CreatesTheImplementationForEveryPlatformWhereNoneIsForTheDesigner()
        {
            // The base selection asks the container's application whether it simulates (the engine registers it).
            ServiceContainerCF.Instance.Clear();
            ServiceContainerCF.Instance.AddService(typeof(ICoreApplication), new Tests.CoreParts.TestApplication());

            Assert.IsType<DesktopPath>(CreateTool(typeof(PanelPath), typeof(DesktopPath)).Create<IPath>());
            // The desktop network service's usage is None, the IDE factory's name for every platform.
            Assert.IsType<Peldevio.ApplicationFramework.Tools.Network.NetworkService>(CreateTool(typeof(Peldevio.ApplicationFramework.Tools.Network.NetworkService)).Create<Peldevio.ApplicationFramework.Interfaces.INetworkService>());
            ServiceContainerCF.Instance.Clear();
        }

        /// <summary>
        /// A project build for a platform takes the files its platform factory exports name (CopyToOutput).
        /// </summary>
        [Fact]
        public void BuildFilesHoldTheFilesThePlatformsExportsCopyToOutput()
        {
            ITargetInfo target = new TargetInfo();
            target.TempPath = Path.GetTempPath();
            target.TerminalDescription = new ServiceDouble<ITerminalDescription>().Service;
            var targets = new ServiceDouble<ITargetService>().On("get_CurrentTargetInfo", a => target).Service;
            var files = new ServiceDouble<IFileLocationService>().On("GetFilePath", a => Path.Combine("drivers", (string)a[0])).Service;

            var tool = (IAdditionalStorage)CreateTool(files, targets, typeof(PanelDriver));

            Assert.Contains(Path.Combine("drivers", "paneldriver.dll"), tool.GetBuildFiles(string.Empty, string.Empty, TargetPlatform.Windows));
        }

        private static IPlatformFactoryService CreateTool(params Type[] types)
        {
            return CreateTool(null, null, types);
        }

        private static IPlatformFactoryService CreateTool(IFileLocationService files, ITargetService targets, params Type[] types)
        {
            var ide = typeof(TargetServiceIde).Assembly;
            var catalog = (ComposablePartCatalog)Activator.CreateInstance(ide.GetType("TypeArrayCatalog", true), new object[] { types });
            return (IPlatformFactoryService)Activator.CreateInstance(ide.GetType("PlatformFactoryTool", true), new object[]
            {
                new Lazy<ICoreApplication>(() => new Tests.CoreParts.TestApplication()),
                new Lazy<IMefCatalogService>(() => new Catalog(catalog)),
                new Lazy<IFileLocationService>(() => files),
                new Lazy<IFeatureSecurityServiceIde>(() => null),
                new Lazy<ITargetService>(() => targets),
            });
        }
    }
}
