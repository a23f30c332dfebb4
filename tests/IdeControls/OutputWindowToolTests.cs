using System.Reflection;
using Core.Api.Service;
using Core.Api.Tools;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.OutputWindow;
using Tests.CoreParts;
using Xunit;

namespace Tests.IdeControls
{
    /// <summary>
    /// The output window service the build and validators print to is the output window's view
    /// model, as OutputWindowTool registers it.
    /// </summary>
    [Collection(ServiceContainerCollection.Name)]
    public sealed class OutputWindowToolTests
    {
        [Fact]
        public void PrintedMessagesReachTheOutputWindowAndClearEmptiesIt()
        {
            typeof(PeldevioApplication).GetProperty("PeldevioThreadHelper", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            PeldevioApplication.Initialize();
            ServiceContainerCF.Instance.Clear();
            var tool = new OutputWindowTool();
            ((ITool)tool).Owner = ServiceContainerCF.Instance;
            typeof(OutputWindowTool).GetMethod("RegisterServices", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(tool, null);
            var output = (OutputWindowViewModel)typeof(OutputWindowTool).GetField("viewModel", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(tool);

            var service = ServiceContainerCF.GetService<IOutputWindowService>();
            service.Print("Preparing build");
            service.Print(" ");
            service.Print();
            service.Print("a", "b");

            Assert.Equal(new[] { "Preparing build", "a" + System.Environment.NewLine + "b" }, output.Output);
            service.Clear();
            Assert.Empty(output.Output);
            Assert.Equal(string.Empty, output.OutputText);
        }
    }
}
