/*
 * Extends the standard designer event service with a way to set the active designer host.
 */
using System.ComponentModel.Design;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IPeldevioDesignerEventService : IDesignerEventService
    {
        void SetActiveDesigner(IDesignerHost designer);
    }
}
