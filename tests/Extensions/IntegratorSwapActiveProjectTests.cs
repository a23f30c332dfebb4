using System.Collections.Generic;
using Core.Api.Service;
using Core.Engine.DI.PlatformFactory;
using Peldevio.ApplicationFramework.CustomerExtensions.IntegratorSwapActiveProjectCF;
using Peldevio.ApplicationFramework.Interfaces;
using Tests.CoreParts;
using Xunit;

namespace Tests.Extensions
{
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
            MessageBoxDoubleTool.Shown.Clear();
            // The platform factory reads the PlatformFactory.xml that ships beside the program (and the tests).
            var toolManager = Start.CreateToolManager(Start.WriteToolList(
                Start.RuntimeTool(typeof(PlatformFactoryToolCF)),
                Start.TestTool(typeof(MessageBoxDoubleTool)),
                Start.RuntimeTool(typeof(IntegratorSwapActiveProjectToolCF))));
            toolManager.LoadTools();
            toolManager.Start();

            var actions = ServiceContainerCF.GetService<IIntegratorSwapActiveProjectActions>();
            actions.RunTemplateProject();
            actions.RunExtensionProject();

            Assert.Equal(new[] { "Not available in simulation mode.", "Not available in simulation mode." }, MessageBoxDoubleTool.Shown);
        }
    }
}
