/*
 * Exported through MEF as an ITool, this tool names itself after the base initialization runs. It
 * registers a new EventMapperService as IEventMapperService after the base registrations, unlike
 * the PeldevioTool-marked tools, which register first.
 */
using System.ComponentModel.Composition;
using Core.Api.Tools;
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.EventMapper
{
    [Export(typeof(ITool))]
    public class EventMapperTool : ToolBase
    {
        protected override void Init()
        {
            base.Init();
            Name = "EventMapperTool";
        }

        protected override void RegisterServices()
        {
            base.RegisterServices();
            RegisterService<IEventMapperService>(new EventMapperService());
        }
    }
}
