/*
 * Tool that makes the run service available: registering it puts a new RunService under
 * IRunService.
 */
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Interfaces;
using log4net;

namespace Peldevio.ApplicationFramework.Tools.Run
{
    public class RunTool : ToolBase
    {
        private static readonly ILog log4Net = LogManager.GetLogger(typeof(RunTool));
        public RunTool()
        {
            this.Name =  @"";
        }
        protected override void RegisterServices()
        {
            // Base registrations run before this tool adds its own.
            base.RegisterServices();
            this.RegisterService<IRunService>(new RunService());
        }
    }
}
