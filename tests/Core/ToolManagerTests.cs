using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Core.Api.Application;
using Core.Api.GlobalReference;
using Core.Api.Service;
using Core.Api.Tools;
using Core.Engine.GlobalReference;
using AssertException = Core.Utilities.Assertion.AssertException;
using Xunit;

namespace Tests.CoreParts
{
    [Collection(ServiceContainerCollection.Name)]
    public class ToolManagerTests
    {
        [Fact]
        public void LoadsTheToolsOfTheToolListRegistersTheirServicesAndStartsThem()
        {
            RecordingTool.Calls.Clear();
            var toolList = Start.WriteToolList(
                Start.TestTool(typeof(RecordingTool)),
                Start.RuntimeTool(typeof(GlobalReferenceTool)),
                Tuple.Create(typeof(GlobalReferenceTool).Assembly.Location, "Core.Engine.NoSuchTool"));
            var toolManager = Start.CreateToolManager(toolList);
            var registered = new List<ITool>();
            toolManager.ToolRegisteredServices += (sender, e) => registered.Add((ITool)sender);

            toolManager.LoadTools();
            toolManager.Start();

            Assert.Same(toolManager, ServiceContainerCF.GetService<IToolManager>());
            Assert.IsType<TestApplication>(ServiceContainerCF.GetService<ICoreApplication>());
            Assert.IsType<GlobalReferenceTool>(ServiceContainerCF.GetService<IGlobalReferenceService>());
            Assert.Equal(new[] { "RecordingTool.RegisterServices", "RecordingTool.Init", "RecordingTool.Run" }, RecordingTool.Calls);
            Assert.Equal(3, registered.Count);
            // A tool that can't be loaded stands as a placeholder named after the error.
            Assert.Contains("NoSuchTool", registered[2].Name);
            Assert.False(registered[2].IsInitialized());
            Assert.True(registered.Take(2).All(t => t.IsInitialized()));
        }

        [Fact]
        public void PlatformFactoryToolsComeFirstAndTheOthersKeepTheirListOrder()
        {
            RecordingTool.Calls.Clear();
            var toolList = Start.WriteToolList(
                Start.TestTool(typeof(RecordingTool)),
                Start.RuntimeTool(typeof(GlobalReferenceTool)),
                Start.TestTool(typeof(PlatformRecordingTool)));
            var toolManager = Start.CreateToolManager(toolList);
            var registered = new List<string>();
            toolManager.ToolRegisteredServices += (sender, e) => registered.Add(((ITool)sender).Name);

            toolManager.LoadTools();

            Assert.Equal(new[] { "PlatformRecordingTool", "RecordingTool", "GlobalReferenceTool" }, registered);
        }

        [Fact]
        public void AStoppedToolManagerRunsItsToolsAgainWhenStartedAgain()
        {
            RecordingTool.Calls.Clear();
            var toolManager = Start.CreateToolManager(Start.WriteToolList(Start.TestTool(typeof(RecordingTool))));

            toolManager.Start();
            toolManager.Stop();
            toolManager.Start();

            Assert.Equal(new[] { "RecordingTool.RegisterServices", "RecordingTool.Init", "RecordingTool.Run", "RecordingTool.Stop", "RecordingTool.Run" }, RecordingTool.Calls);
        }

        [Fact]
        public void AMissingToolListStopsTheStart()
        {
            Start.WriteToolList();

            Assert.Throws<AssertException>(() => Start.CreateToolManager(Path.Combine(Path.GetTempPath(), "no-such-list.cfgtool")));
        }
    }
}
