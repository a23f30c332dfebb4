/*
 * Default meter settings: range 0 to 100, start angle 240, end angle 300.
 */
namespace Peldevio.ApplicationFramework.Controls.Logic
{
    public class MeterLogic
    {
        public const double DefaultMaximum = 100;
        public const double DefaultMinimum = 0;
        public const double DefaultStartAngle = 240;
        public const double DefaultEndAngle = 300;
    }
}
