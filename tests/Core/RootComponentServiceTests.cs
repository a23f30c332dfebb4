using System;
using System.Collections.Generic;
using System.Linq;
using Core.Api.Event;
using Core.Api.GlobalReference;
using Core.Api.Lifecycle;
using Core.Api.Service;
using Core.Component.Api.ComponentModel;
using Core.Component.Api.Instantiation;
using Core.Component.Engine.Instantiation;
using Core.Engine.GlobalReference;
using Xunit;

namespace Tests.CoreParts.Generated
{
    /// <summary>
    /// Root components as the generated project holds them.
    /// </summary>
    public sealed class Plant : RootComponent, IStartup
    {
        public static readonly List<string> Calls = new List<string>();

        public Pump Pump1 = new Pump();

        public void Init()
        {
            Calls.Add("Init");
        }

        public void Run()
        {
            Calls.Add("Run");
        }
    }

    public sealed class Pump
    {
    }

    public sealed class OnlyOnDemand : IDesignerRuntimeInstantiationCondition
    {
        public bool IsFulfilled(string designerName)
        {
            return designerName == "Wanted";
        }
    }

    [DesignerRuntimeInstantiation(true, true, "Optional", typeof(OnlyOnDemand))]
    public sealed class Optional : RootComponent
    {
    }
}

namespace Tests.CoreParts
{
    using Generated;

    [Collection(ServiceContainerCollection.Name)]
    public class RootComponentServiceTests
    {
        private const string GeneratedNamespace = "Tests.CoreParts.Generated";

        private static IRootComponentServiceSetup StartEngine()
        {
            var toolManager = Start.CreateToolManager(Start.WriteToolList(
                Start.RuntimeTool(typeof(GlobalReferenceTool)),
                Start.RuntimeTool(typeof(RootComponentTool))));
            toolManager.LoadTools();
            toolManager.Start();
            return ServiceContainerCF.GetService<IRootComponentServiceSetup>();
        }

        [Fact]
        public void CreatesRootComponentsByNameFindsThemByPathAndStartsThem()
        {
            var setup = StartEngine();
            var states = new List<ConfigurationLoadingState>();
            setup.ConfigurationLoading += (s, e) => states.Add(e.Message);
            Plant.Calls.Clear();

            var created = setup.LoadConfig(GeneratedNamespace, new[] { "Plant" }).ToArray();
            setup.Start();

            var plant = Assert.IsType<Plant>(Assert.Single(created));
            var globals = ServiceContainerCF.GetService<IGlobalReferenceService>();
            Assert.Same(plant, globals.GetObject<Plant>("Plant"));
            Assert.Same(plant, globals.GetObject<RootComponent>("Globals.Plant"));
            Assert.Same(plant.Pump1, globals.GetObject<Pump>("Plant.Pump1"));
            Assert.Null(globals.GetObject<Pump>("Plant.Pump2"));
            Assert.Equal(new[] { plant }, globals.GetObjects<IStartup>());
            Assert.Equal(new[] { "Init", "Run" }, Plant.Calls);
            Assert.Equal(
                new[] { ConfigurationLoadingState.Loaded, ConfigurationLoadingState.Starting, ConfigurationLoadingState.Initialized, ConfigurationLoadingState.Started },
                states.ToArray());
        }

        [Fact]
        public void ARootComponentWhoseConditionFailsIsNotCreated()
        {
            var setup = StartEngine();

            Assert.Null(setup.CreateInstance(GeneratedNamespace, "Optional"));
            Assert.Null(ServiceContainerCF.GetService<IGlobalReferenceService>().GetObject<Optional>("Optional"));
        }
    }
}
