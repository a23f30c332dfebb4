/*
 * Registers the design-time run tool. On init it adds the run service's action type to the action
 * service, and it registers run-action feature access after the base features.
 */
using System.ComponentModel.Composition;

using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.Run.Features;

namespace Peldevio.ApplicationFramework.Tools.Run
{
    [Export(typeof(Core.Api.Tools.ITool))]
    public class RunDesignTool : ToolBaseIde
    {
        public RunDesignTool()
        {

            // The tool name is fixed here instead of coming from the class name.
            Name = "RunTool";
        }
        
        protected override void Init()
        {
            base.Init();
            this.GetService<IActionService>().AddActionTypeFromTool(typeof(IRunService));
        }

        protected override void RegisterFeatureAccess()
        {
            base.RegisterFeatureAccess();
            RegisterFeatureAccess(new RunActionFeature(true));
        }
    }
}
