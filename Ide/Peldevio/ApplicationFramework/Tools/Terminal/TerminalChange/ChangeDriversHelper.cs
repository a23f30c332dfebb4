/*
 * Resolves the root designer of a project item found by name, through the project item finder
 * service and the item's designer host. Returns null when the service or a designer project item
 * is missing.
 */
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.OpcClient;
using Core.Api.Service;



namespace Peldevio.ApplicationFramework.Tools.Terminal.TerminalChange
{
    public class ChangeDriversHelper
    {
        public ControllerRootDesigner GetControllerRootDesigner(string controllerName)
        {
            var projectItemFinder = ServiceContainerCF.GetServiceSafe<IProjectItemFinder>();
            if (projectItemFinder == null) return null;
            var designerProjectItem = projectItemFinder.GetProjectItem(controllerName) as IDesignerProjectItem;
            if (designerProjectItem == null) return null;
            // The as cast gives null when the root component's designer is of another type.
            return designerProjectItem.DesignerHost.GetDesigner(designerProjectItem.DesignerHost.RootComponent) as ControllerRootDesigner;
        }
    }
}
