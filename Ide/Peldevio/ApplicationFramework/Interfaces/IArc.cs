/*
 * Exposes a settable start angle and end angle for an arc.
 */
namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IArc
    {
        double StartAngle { get; set; }
        double EndAngle { get; set; }        
    }
}
