using System;
using System.Collections.Generic;
using System.IO;
using Core.Api.Application;
using Core.Api.Service;
using Core.Engine.Application;
using Core.Engine.DI.PlatformFactory;
using Peldevio.ApplicationFramework.CustomerExtensions.IntegratorSwapActiveProject;
using Peldevio.ApplicationFramework.CustomerExtensions.IntegratorSwapActiveProjectCF;
using Peldevio.ApplicationFramework.Interfaces;
using Tests.CoreParts;
using Xunit;

namespace Tests.Extensions
{
    /// <summary>
    /// A simulation started from a folder that holds its platform factory list.
    /// </summary>
    internal sealed class SimulationApplication : ICoreApplication
    {
        public string BrandName => null;

        public SimulationApplication(string startupPath)
        {
            StartupPath = startupPath;
        }

        public string StartupPath { get; }

        public string HostingApplication => "Project.exe";

        public bool IsInSimulationMode => true;
    }

    /// <summary>
    /// The message box, which writes down what it is asked to show.
    /// </summary>
    public sealed class MessageBoxDoubleTool : ServiceDoubleTool
    {
        public static readonly List<string> Shown = new List<string>();

        protected override void RegisterServices()
        {
            RegisterService<IMessageBoxServiceCF>(new ServiceDouble<IMessageBoxServiceCF>()
                .On("Show", args => { Shown.Add((string)args[0]); return null; })
                .Service);
        }
    }

    [Collection(ServiceContainerCollection.Name)]
    public class IntegratorSwapActiveProjectTests
    {
        [Fact]
        public void InASimulationSwappingTheProjectOnlySaysItIsNotAvailable()
        {
            string folder = Path.Combine(Path.GetTempPath(), "swap" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "PlatformFactory.xml"),
                "<PlatformFactory><Candidate InstanceType=\"" + typeof(IntegratorSwapActiveProjectSimulationService).AssemblyQualifiedName +
                "\" ExportType=\"" + typeof(IIntegratorSwapActiveProjectActions).AssemblyQualifiedName + "\" ExportTypePriorityOrder=\"0\">" +
                "<CandidateUsage Platform=\"Windows\" CpuArchitecture=\"Any\" ForSimulation=\"true\" /></Candidate></PlatformFactory>");
            MessageBoxDoubleTool.Shown.Clear();
            try
            {
                var toolList = Start.WriteToolList(
                    Start.RuntimeTool(typeof(PlatformFactoryToolCF)),
                    Start.TestTool(typeof(MessageBoxDoubleTool)),
                    Start.RuntimeTool(typeof(IntegratorSwapActiveProjectToolCF)));
                var toolManager = new ApplicationEngineCe().CreateToolManager(true, new SimulationApplication(folder), toolList);
                toolManager.LoadTools();
                toolManager.Start();

                var actions = ServiceContainerCF.GetService<IIntegratorSwapActiveProjectActions>();
                actions.RunTemplateProject();
                actions.RunExtensionProject();

                Assert.IsType<IntegratorSwapActiveProjectSimulationService>(actions);
                Assert.Equal(new[] { "Not available in simulation mode.", "Not available in simulation mode." }, MessageBoxDoubleTool.Shown);
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }
    }
}
