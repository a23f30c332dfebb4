using System.ComponentModel.Composition;
using Core.Api.Tools;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Tools.Event;

namespace Peldevio.ApplicationFramework.Tools.Terminal.TerminalChange
{
    /// <summary>
    /// Declared dependent on EventBrokerTool so the tool framework orders this tool's start-up
    /// after it.
    /// </summary>
    [Export(typeof(ITool))]
    [Core.Api.Tools.DependentUpon(typeof(EventBrokerTool))]
    public class TerminalTargetChangeTool : ToolBase
    {        
        protected override void Init()
        {
            Name = dgcl.LoggingConstants.LoggingService;
            base.Init();
        }

        protected override void RegisterServices()
        {
            // The terminal target change service is created and registered here, once per tool
            // instance.
            RegisterService<ITerminalTargetChangeService>(new TerminalTargetChangeService());
        }
    }
}
