using System;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition.Primitives;
using System.Linq;
using System.Reflection;
using Core.Api.RuntimeRequirement;
using Core.Api.Service;
using Core.Api.Tools;
using Peldevio.ApplicationFramework.Tools.ProjectManager;
using Tests.CoreParts;
using Xunit;

namespace Tests.IdeFeatures
{
    /// <summary>
    /// The runtime requirements service the build's conflict check and the package export ask for:
    /// its tool, composed as the engine composes the tools, registers it holding every exported
    /// requirements provider.
    /// </summary>
    [Collection(ServiceContainerCollection.Name)]
    public sealed class RuntimeRequirementsServiceTests : IDisposable
    {
        private static readonly Assembly Ide = typeof(ApplicationPackageTool).Assembly;

        public void Dispose()
        {
            ServiceContainerCF.Instance.Clear();
        }

        [Fact]
        public void TheRuntimeRequirementsToolRegistersTheExportedProviders()
        {
            ServiceContainerCF.Instance.Clear();
            var providers = new[]
            {
                Ide.GetType("Peldevio.ApplicationFramework.Tools.ProjectManager.ControllerRuntimeRequirementsProvider", true),
                Ide.GetType("Peldevio.ApplicationFramework.Tools.OpcUaServer.OpcUAServerRuntimeRequirementsProvider", true),
                Ide.GetType("Peldevio.ApplicationFramework.Tools.OpcUaServer.OpcUAClientRuntimeRequirementsProvider", true),
            };
            var types = providers.Concat(new[] { Ide.GetType("Peldevio.ApplicationFramework.Tools.ProjectManager.RuntimeRequirementsToolIde", true) }).ToArray();
            var catalog = (ComposablePartCatalog)Activator.CreateInstance(Ide.GetType("TypeArrayCatalog", true), new object[] { types });
            using (var container = new CompositionContainer(catalog))
            {
                var tool = container.GetExportedValues<ITool>().Single();
                tool.Owner = ServiceContainerCF.Instance;
                tool.RegisterServices();
            }

            var service = ServiceContainerCF.GetService<IRuntimeRequirementsService>();
            Assert.Equal(providers.OrderBy(t => t.Name), service.RuntimeRequirementsProviders.Select(p => p.GetType()).OrderBy(t => t.Name));
        }
    }
}
