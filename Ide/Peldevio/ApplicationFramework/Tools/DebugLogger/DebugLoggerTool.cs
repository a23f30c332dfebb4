/*
 * A tool named "DebugLogger" that owns a single DebugLoggerService, registers it as a service and
 * asks it to update its status each time the tool runs, except in design mode.
 */
using System.Windows;
using Core.Api.Service;
using Core.Controls.Api.Designer;
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Interfaces;


namespace Peldevio.ApplicationFramework.Tools.DebugLogger
{
    public class DebugLoggerTool : ToolBase
    {
        public DebugLoggerTool()
        {
            Name = "DebugLogger";
            mDebugLoggerService = new DebugLoggerService();
        }


        protected override void RegisterServices()
        {
            RegisterService(mDebugLoggerService);

            base.RegisterServices();
        }


        protected override void Run()
        {
            // In design mode the service's status update is skipped, but base.Run still runs.
            if (!PeldevioDesignerProperties.IsInDesignMode)
            {
                mDebugLoggerService.UpdateStatus();
            }

            base.Run();
        }
        

        private readonly IDebugLoggerService mDebugLoggerService;
    }
}
