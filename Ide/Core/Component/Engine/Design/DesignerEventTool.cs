/*
 * Registers one shared designer event service object under both the standard IDesignerEventService
 * interface and IPeldevioDesignerEventService.
 */
using System.ComponentModel.Design;
using Core.Api.DI;
using Core.Engine.Utilities;

namespace Core.Component.Engine.Design
{
    [PeldevioTool]
    class DesignerEventTool : ToolIde
    {
        public override void RegisterServices()
        {
            // Both calls pass the same lazily created Instance object, so the designer list and
            // active designer live in one place.
            RegisterService<IDesignerEventService>(DesignerEventService.Instance);
            RegisterService<IPeldevioDesignerEventService>(DesignerEventService.Instance);
        }
    }
}
