/*
 * Holds one designer project item given at construction and returns it through the service
 * interface, whose explicit property forwards to a virtual one that subclasses may override.
 */
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.ProjectManager
{
    public class DesignerProjectItemService : IDesignerProjectItemService
    {
        readonly IDesignerProjectItem designerProjectItem;

        public DesignerProjectItemService(IDesignerProjectItem designerProjectItem)
        {
            this.designerProjectItem = designerProjectItem;
        }

        protected virtual IDesignerProjectItem Instance { get { return designerProjectItem; } }

        IDesignerProjectItem IDesignerProjectItemService.Instance { get{return Instance; } }
    }
}
