/*
 * A dynamics adorner with a settable width and height.
 */
namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IResizeDynamicsAdorner : IDynamicsAdorner
    {
        double DynamicsWidth { get; set; }
        double DynamicsHeight { get; set; }
    }
}
