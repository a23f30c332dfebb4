/*
 * A dynamics adorner with a settable left and top position.
 */
namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IMoveDynamicsAdorner : IDynamicsAdorner
    {
        double DynamicsLeft { get; set; }
        double DynamicsTop { get; set; }
    }
}
