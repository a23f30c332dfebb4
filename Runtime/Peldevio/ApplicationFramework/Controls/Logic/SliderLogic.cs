/*
 * Converts between slider values and positions along a track of the given width.
 */
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Controls.Logic
{
    public static class SliderLogic
    {
        public static double GetPositionFromValue(double value, double minimum, double maximum, double width)
        {
            double scale;
            var deltaMinMax = maximum - minimum;
            // Example: range 0 to 200 on width 100 gives scale 0.5, so value 50 maps to 25; a
            // non-positive range uses scale 1, and the result is not clamped.
            if (deltaMinMax > 0.0)
                scale = width/deltaMinMax;
            else
                scale = 1.0;
            var deltaMinValue = value - minimum;
            return scale * deltaMinValue;
        }

        public static double GetValueFromPosition(double positionX, double minimum, double maximum, double width)
        {
            var deltaMinMax = maximum - minimum;
            var ratio = positionX / width;
            var value = minimum + deltaMinMax * ratio;

            // Unlike the reverse mapping, the result is clamped: position 30 of 100 with range 10
            // to 20 gives 13, and position 150 gives 20.
            if (value < minimum)
                value = minimum;
            else if (value > maximum)
                value = maximum;

            return value;
        }
    }
}
