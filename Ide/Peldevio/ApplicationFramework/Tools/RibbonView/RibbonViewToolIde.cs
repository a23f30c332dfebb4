/*
 * Tool that registers the ribbon view service and names itself "RibbonView" in both its
 * registration and init steps.
 */
using Peldevio.ApplicationFramework.Common.Tools;
using Core.Api.DI;
using Core.Api.RibbonView;
using Core.Api.Service;

namespace Peldevio.ApplicationFramework.Tools.RibbonView
{
    [PeldevioTool]
    public class RibbonViewToolIde : ToolBaseIde
    {
        #region Method

        protected override void RegisterServices()
        {
            base.RegisterServices();

            this.Name = "RibbonView";

            // A single service instance is created here and subscribes to target and project
            // events in its constructor.
            this.RegisterService<IRibbonViewService>(new RibbonViewServiceIde());
        }

        protected override void Init()
        {
            base.Init();

            this.Name = "RibbonView";
        }

        #endregion
    }
}
