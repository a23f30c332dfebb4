/*
 * Compares WPF brushes by value and tests them for transparency. The public AreEqual first settles
 * nulls, identity, runtime type and Opacity, then passes as-casts to private overloads. Each
 * overload returns false on a null argument, so a cast that does not fit the brush's type simply
 * fails that check.
 */
using System.Linq;

namespace System.Windows.Media
{
    public static class BrushExtensions
    {
        public static bool IsTransparent(this Brush brush)
        {
            // Only a SolidColorBrush whose Color equals Colors.Transparent counts; a gradient
            // brush, or a solid brush with Opacity 0, returns false.
            if (brush is SolidColorBrush colorBrush && colorBrush.Color == Colors.Transparent)
            {
                return true;
            }

            return false;
        }

        public static bool IsNullOrTransparent(this Brush brush)
        {
            if (brush == null)
            {
                return true;
            }

            return brush.IsTransparent();
        }

        public static bool AreEqual(this Brush brush, Brush otherBrush)
        {
            if (brush is null && otherBrush is null)
            {
                return true;
            }

            if (brush is null || otherBrush is null)
            {
                return false;
            }

            if (brush == otherBrush)
            {
                return true;
            }

            // The type must match exactly, so the casts below resolve to the same overload for
            // both brushes.
            if (brush.GetType() != otherBrush.GetType())
            {
                return false;
            }

            if (brush.Opacity != otherBrush.Opacity)
            {
                return false;
            }

            // Equal solid colors end the comparison as true. Two solid brushes of different colors
            // also fail every later check, so they end at false.
            if (AreEqual(brush as SolidColorBrush, otherBrush as SolidColorBrush))
            {
                return true;
            }

            // Gradient brushes must agree on shared settings before the linear or radial specifics
            // are checked. Any other brush type, such as an ImageBrush, fails here and is equal
            // only when it is the same instance.
            if (!AreEqual(brush as GradientBrush, otherBrush as GradientBrush))
            {
                return false;
            }

            if (AreEqual(brush as LinearGradientBrush, otherBrush as LinearGradientBrush))
            {
                return true;
            }

            if (AreEqual(brush as RadialGradientBrush, otherBrush as RadialGradientBrush))
            {
                return true;
            }

            return false;
        }

        private static bool AreEqual(SolidColorBrush b1, SolidColorBrush b2)
        {
            if (b1 == null || b2 == null)
            {
                return false;
            }

            return b1.Color == b2.Color;
        }

        private static bool AreEqual(GradientBrush b1, GradientBrush b2)
        {
            if (b1 == null || b2 == null)
            {
                return false;
            }

            if (b1.MappingMode != b2.MappingMode)
            {
                return false;
            }

            if (b1.SpreadMethod != b2.SpreadMethod)
            {
                return false;
            }

            if (b1.ColorInterpolationMode != b2.ColorInterpolationMode)
            {
                return false;
            }

            // Stops are compared in collection order, so [Red at 0, Blue at 1] and [Blue at 1, Red
            // at 0] differ although they hold the same stops.
            if (!b1.GradientStops.Select(gcs => gcs.Color).SequenceEqual(b2.GradientStops.Select(gcs => gcs.Color)))
            {
                return false;
            }

            if (!b1.GradientStops.Select(gcs => gcs.Offset).SequenceEqual(b2.GradientStops.Select(gcs => gcs.Offset)))
            {
                return false;
            }

            return true;
        }

        private static bool AreEqual(LinearGradientBrush b1, LinearGradientBrush b2)
        {
            if (b1 == null || b2 == null)
            {
                return false;
            }

            if (b1.StartPoint != b2.StartPoint || b1.EndPoint != b2.EndPoint)
            {
                return false;
            }

            return true;
        }

        private static bool AreEqual(RadialGradientBrush b1, RadialGradientBrush b2)
        {
            if (b1 == null || b2 == null)
            {
                return false;
            }

            if (b1.Center != b2.Center || b1.GradientOrigin != b2.GradientOrigin)
            {
                return false;
            }

            if (b1.RadiusX != b2.RadiusX || b1.RadiusY != b2.RadiusY)
            {
                return false;
            }

            return true;
        }
    }
}
