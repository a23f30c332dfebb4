/*
 * Marked with PeldevioTool, this tool names itself and registers a new EventBrokerService as
 * IEventBrokerService, setting its own state before calling the base implementation in both steps.
 */
using Core.Api.DI;
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.Event
{
    [PeldevioTool]
    public class EventBrokerTool : ToolBaseIde
    {
        protected override void Init()
        {
            Name = "EventBrokerTool";
            base.Init();
        }

        protected override void RegisterServices()
        {
            RegisterService<IEventBrokerService>(new EventBrokerService());
            base.RegisterServices();
        }
    }
}
