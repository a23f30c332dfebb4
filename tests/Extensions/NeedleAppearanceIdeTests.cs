using System.Linq;
using System.Collections.Generic;
using Core.Api.Feature;
using Core.Api.Platform;
using Core.Api.Tools;
using Core.Api.ProjectTarget;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Controls.Controls;
using Peldevio.ApplicationFramework.CustomerExtensions.NeedleAppearance.Syvivex;
using Peldevio.ApplicationFramework.CustomerExtensions.NeedleAppearance.ThrusterNeedle;
using Peldevio.ApplicationFramework.Interfaces.Controls.CircularMeter;
using Peldevio.ApplicationFramework.Tools.Controls.CircularMeter;
using Tests.CoreParts;
using Xunit;

namespace Tests.Extensions
{
    /// <summary>
    /// Plays the IDE's target: a panel of the Compact Framework platform.
    /// </summary>
    public sealed class CompactFrameworkTargetDoubleTool : ServiceDoubleTool
    {
        protected override void RegisterServices()
        {
            var terminal = new ServiceDouble<ITerminalDescription>().On("get_Platform", a => TargetPlatform.WindowsCE).Service;
            var targetInfo = new ServiceDouble<ITargetInfo>().On("get_TerminalDescription", a => terminal).Service;
            RegisterService<ITargetService>(new ServiceDouble<ITargetService>().On("get_CurrentTargetInfo", a => targetInfo).Service);
        }
    }

    [Collection(ServiceContainerCollection.Name)]
    public class NeedleAppearanceIdeTests
    {
        /// <summary>
        /// The IDE's tools list loads the needle appearance tool and the thruster needle extension
        /// after it: a Compact Framework target is offered the default needles and the thruster's.
        /// </summary>
        [Fact]
        public void TheThrusterNeedlesAreOfferedBesideTheDefaultOnesForACompactFrameworkTarget()
        {
            var toolList = Start.WriteToolList(
                Start.TestTool(typeof(CompactFrameworkTargetDoubleTool)),
                Start.TestTool(typeof(NeedleAppearanceToolIde)),
                Start.TestTool(typeof(ThrusterNeedleAppearanceToolIde)));
            Start.CreateToolManager(toolList).LoadTools();

            var needles = ServiceContainerCF.GetService<INeedleAppearanceServiceIde>().GetAllNeedles();

            Assert.Equal(DefaultNeedleRendererCF.SupportedNeedleNames.Concat(ThrusterNeedleRendererCF.SupportedNeedleNames), needles);
        }

        /// <summary>
        /// The IDE's feature phase registers the Syvivex needle feature; while no licence grants it,
        /// a Compact Framework target is offered the default needles only and no runtime tool ships.
        /// </summary>
        [Fact]
        public void TheSyvivexNeedlesAreNotOfferedWhileTheirFeatureIsNotGranted()
        {
            var toolList = Start.WriteToolList(
                Start.TestTool(typeof(CompactFrameworkTargetDoubleTool)),
                Start.TestTool(typeof(NeedleAppearanceToolIde)));
            Start.CreateToolManager(toolList).LoadTools();
            var registered = new List<object>();
            var security = new ServiceDouble<IFeatureSecurityServiceIde>().On("Register", a => { registered.Add(a[0]); return null; }).Service;
            ServiceContainerCF.Instance.AddService(typeof(IFeatureSecurityServiceIde), security);
            ServiceContainerCF.Instance.AddService(typeof(IFeatureSecurityService), security);

            var tool = new SyvivexNeedleAppearanceToolIde();
            ((IToolIde)tool).RegisterFeatureAccess();

            Assert.IsType<SyvivexNeedleAppearanceFeature>(registered.Single());
            Assert.Equal(DefaultNeedleRendererCF.SupportedNeedleNames, ServiceContainerCF.GetService<INeedleAppearanceServiceIde>().GetAllNeedles());
            Assert.Empty(tool.RuntimeTools);
        }
    }
}
