using System.Linq;
using Core.Api.Platform;
using Core.Api.ProjectTarget;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Controls.Controls;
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
    }
}
