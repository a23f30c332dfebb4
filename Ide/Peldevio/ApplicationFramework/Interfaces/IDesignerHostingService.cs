/*
 * Declares a single factory method that returns an IDesignerDocument.
 */
using Core.Component.Engine.Design;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IDesignerHostingService
    {
        Core.Component.Engine.Design.IDesignerDocument CreateDesignerDocument();
    }
}
