/*
 * A view whose designer is read and replaced through one property.
 */
namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IDesignerView
    {
        IDesignerBase Designer { get; set; }
    }
}
