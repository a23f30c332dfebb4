using System;
using System.ComponentModel.Composition.Hosting;
using System.Linq;
using Core.Api.Platform;
using Core.Api.ProjectTarget;
using Core.Api.RuntimeControl;
using Core.Api.Service;
using Core.Api.Tools;
using Core.Component.Engine.Instantiation;
using Core.Engine.GlobalReference;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.Alarm;
using Peldevio.ApplicationFramework.Tools.DriverProperties;
using Tests.CoreParts;
using Tests.Extensions;
using Xunit;

namespace Tests.IdeFeatures
{
    /// <summary>
    /// What the IDE's alarm and driver properties tools tell the build: their runtime tool providers,
    /// composed by the IDE's runtime tool registry as the build asks it, name the runtime tools for the
    /// project's target (a PC here), and the runtime's tool manager, given those tools in its tool list,
    /// starts them and serves the alarm client and the driver properties services.
    /// </summary>
    [Collection(ServiceContainerCollection.Name)]
    public sealed class RuntimeToolProvidersTests : IDisposable
    {
        private IToolManager toolManager;

        public void Dispose()
        {
            toolManager?.Stop();
            ServiceContainerCF.Instance.Clear();
        }

        [Fact]
        public void ToolsNamedByTheIdeProvidersStartInTheRuntime()
        {
            var ide = typeof(Peldevio.ApplicationFramework.RuntimeControl.RuntimeToolBase).Assembly;
            var terminal = new ServiceDouble<ITerminalDescription>().On("get_Platform", args => TargetPlatform.Windows).Service;
            var targetInfo = new ServiceDouble<ITargetInfo>().On("get_TerminalDescription", args => terminal).Service;
            ServiceContainerCF.Instance.Clear();
            ServiceContainerCF.Instance.AddService(typeof(ITargetService),
                new ServiceDouble<ITargetService>().On("get_CurrentTargetInfo", args => targetInfo).Service);

            var catalog = new TypeCatalog(ide.GetType("RuntimeToolRegistry", true),
                ide.GetType("Peldevio.ApplicationFramework.Tools.Alarm.AlarmToolProvider", true),
                ide.GetType("Peldevio.ApplicationFramework.Tools.DriverProperties.DriverPropertiesRuntimeToolProvider", true));
            Type[] runtimeTools;
            using (var container = new CompositionContainer(catalog))
            {
                runtimeTools = container.GetExportedValue<IRuntimeToolService>().GetToolsRequiredInRuntime().ToArray();
            }

            Assert.Contains(typeof(AlarmTool), runtimeTools);
            Assert.Contains(typeof(DriverPropertiesToolCF), runtimeTools);

            ServiceContainerCF.Instance.Clear();
            var tools = new[] { Start.RuntimeTool(typeof(GlobalReferenceTool)), Start.RuntimeTool(typeof(RootComponentTool)) }
                .Concat(runtimeTools.Select(Start.RuntimeTool)).ToArray();
            toolManager = Start.CreateToolManager(Start.WriteToolList(tools));
            toolManager.LoadTools();
            toolManager.Start();

            Assert.NotNull(ServiceContainerCF.GetServiceSafe<IAlarmClientService>());
            Assert.NotNull(ServiceContainerCF.GetServiceSafe<IDriverPropertiesServiceCF>());
        }
    }
}
