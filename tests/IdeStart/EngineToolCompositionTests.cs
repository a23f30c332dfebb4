using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition.Primitives;
using System.Linq;
using System.Reflection;
using Core.Api.Service;
using Core.Api.Service.Setup;
using Core.Engine.Application;
using Core.Engine.DI.Configuration;
using Core.Api.ProjectTarget;
using Core.Api.Tools;
using Peldevio.ApplicationFramework.Tools.Brand;
using Peldevio.ApplicationFramework.Tools.Build.TargetManager;
using Peldevio.ApplicationFramework.Tools.CommandLine;
using Peldevio.ApplicationFramework.Tools.ProjectManager;
using Peldevio.ApplicationFramework.Tools.RegistryAccess;
using Peldevio.ApplicationFramework.Tools.Settings;
using Xunit;

namespace Tests.IdeStart
{
    /// <summary>
    /// The IDE starts through its own engine: its per-assembly catalog (TypeArrayCatalog) hands MEF the
    /// types as ExportFilteredType, so [PeldevioTool] tools are ITool exports next to the [Export]
    /// ones, the importing-constructor tools find the exports they import, and the tool manager
    /// orders the composed tools by DependentUpon (ToolDependencySorter).
    /// </summary>
    [Collection(Tests.CoreParts.ServiceContainerCollection.Name)]
    public class EngineToolCompositionTests
    {
        private static readonly Assembly Ide = typeof(TargetServiceIde).Assembly;

        [Fact]
        public void EngineCatalogComposesPeldevioAndImportingToolsAndSortsThemByDependentUpon()
        {
            var types = new[]
            {
                Ide.GetType("FeatureSecurityManager", true), Ide.GetType("GlobalReferenceToolProvider", true),
                Ide.GetType("Peldevio.ApplicationFramework.Tools.Security.Feature.FeatureServiceXmlPathProvider", true),
                Ide.GetType("Peldevio.ApplicationFramework.Tools.Security.Feature.NoneSecurityLevelSecuredFeatureManagementIde", true),
                typeof(FallbackPathLookupIndex), typeof(TargetServiceIde), typeof(RegistryToolIde),
                typeof(CommandLineTool), typeof(BrandToolIde), typeof(FileSettingsDTTool),
            };
            var catalog = (ComposablePartCatalog)Activator.CreateInstance(Ide.GetType("TypeArrayCatalog", true), new object[] { types });
            var container = new CompositionContainer(catalog);

            // Every tool is an ITool export (the path provider, the resolver and the index are only imported);
            // the target service tool is the one instance the feature security manager imports.
            var tools = container.GetExportedValues<ITool>().ToList();
            Assert.Equal(types.Take(2).Concat(types.Skip(5)).OrderBy(t => t.Name), tools.Select(t => t.GetType()).OrderBy(t => t.Name));
            Assert.Same(tools.OfType<TargetServiceIde>().Single(), container.GetExportedValue<ITargetService>());

            var sorter = Ide.GetType("ToolDependencySorter", true).GetMethod("SortByDependencies", new[] { typeof(IEnumerable<Type>) });
            var sorted = ((IEnumerable<Type>)sorter.Invoke(null, new object[] { new[] { typeof(RegistryToolIde), typeof(FileSettingsDTTool), typeof(CommandLineTool), typeof(BrandToolIde) } })).ToList();
            Assert.Equal(3, sorted.IndexOf(typeof(RegistryToolIde)));
        }

        [Fact]
        public void LazyLoadControlToolAcceptsTheServicesTheEngineRegistersBeforeComposition()
        {
            // While the tools are composed the container holds what ApplicationEngine and the tool manager
            // registered; LazyLoadControlTool's type initializer (once a process) checks it with this method.
            ServiceContainerCF.Instance.Clear();
            new ApplicationEngine().CreateToolManager(new Tests.CoreParts.TestApplication(), new ModuleConfigurations());
            var tool = Ide.GetType("Peldevio.ApplicationFramework.Tools.LazyLoad.LazyLoadControlTool", true);
            try
            {
                Assert.Null(Record.Exception(() => tool.GetMethod("EnsureContainerLazyServices", BindingFlags.NonPublic | BindingFlags.Static)
                    .Invoke(null, new object[] { ServiceContainerCF.Instance })));
            }
            finally
            {
                ((IServiceContainerSetup)ServiceContainerCF.Instance).UnallowedLazyServiceResolving -= (EventHandler<ServiceEventArgs>)Delegate.CreateDelegate(
                    typeof(EventHandler<ServiceEventArgs>), tool.GetMethod("LazyLock", BindingFlags.NonPublic | BindingFlags.Static));
                ServiceContainerCF.Instance.Clear();
            }
        }
    }
}
