/*
 * Receives a designer's activation, loading and unloading, and answers whether it may be unloaded.
 */
namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface ILoadOnDemandService
    {
        void DesignerActivated(IDesignerProjectItem designerProjectItem);
        void DesignerLoaded(IDesignerProjectItem designerProjectItem);
        void DesignerUnloaded(IDesignerProjectItem designerProjectItem);
        bool CanUnloadDesigner(IDesignerProjectItem designerProjectItem);
    }
}
