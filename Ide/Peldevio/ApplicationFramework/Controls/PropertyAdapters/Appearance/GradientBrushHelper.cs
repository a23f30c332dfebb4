/*
 * Maps a brush and a GradientColorType to the objects that carry its color, then reads or writes
 * that color through a property found by name. GetDependencyObjects holds the mapping, and
 * GetDependencyObject narrows it to the first match. GetBrushColor and SetBrushColor build on
 * those two. Any brush shape the mapping does not cover yields an empty result, so reads return
 * Transparent and writes do nothing.
 */
using System.Windows;
using System.Windows.Media;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Controls.PropertyAdapters.Appearance
{
    public static class GradientBrushHelper
    {
        /// <summary>
        /// SolidColorBrush and GradientStop both expose a Color property, so this one name serves
        /// every object the mapping returns.
        /// </summary>
        private const string PropertyName = "Color";

        public static DependencyProperty GetColorDependencyProperty(DependencyObject dependencyObject)
        {
            return DependencyObjectExtensions.GetDependencyProperty(dependencyObject, PropertyName);
        }

        public static DependencyObject[] GetDependencyObjects(
            Brush brush,
            GradientColorType gradientColorType)
        {
            // A solid brush has only a start color; asking for any other type falls through and
            // ends with the empty array.
            if (brush is SolidColorBrush &&
                gradientColorType == GradientColorType.Start)
            {
                return new DependencyObject[] { brush };
            }

            if (brush is LinearGradientBrush)
            {
                var linearGradientBrush = (LinearGradientBrush)brush;

                // With two stops, Start is stop 0 and every other type is stop 1.
                if (linearGradientBrush.GradientStops.Count == 2)
                {
                    if (gradientColorType == GradientColorType.Start)
                    {
                        return new DependencyObject[]
                                   {
                                       linearGradientBrush.GradientStops[0]
                                   };
                    }

                    return new DependencyObject[]
                               {
                                   linearGradientBrush.GradientStops[1]
                               };
                }

                // With three stops, Start covers stops 0 and 1 and any other type is stop 2. Other
                // stop counts fall through to the empty array.
                if (linearGradientBrush.GradientStops.Count == 3)
                {
                    if (gradientColorType == GradientColorType.Start)
                    {
                        return new DependencyObject[]
                                   {
                                       linearGradientBrush.GradientStops[0],
                                       linearGradientBrush.GradientStops[1]
                                   };
                    }

                    return new DependencyObject[]
                               {
                                   linearGradientBrush.GradientStops[2]
                               };
                }
            }

            // Radial brushes use stop 0 for Start and stop 1 otherwise, whatever the stop count.
            if (brush is RadialGradientBrush)
            {
                var radialGradientBrush = (RadialGradientBrush)brush;

                if (gradientColorType == GradientColorType.Start)
                {
                    return new DependencyObject[] { radialGradientBrush.GradientStops[0] };
                }

                return new DependencyObject[] { radialGradientBrush.GradientStops[1] };
            }

            return new DependencyObject[0];
        }

        public static DependencyObject GetDependencyObject(
            Brush brush,
            GradientColorType gradientColorType)
        {
            DependencyObject[] dependencyObjects = GetDependencyObjects(brush, gradientColorType);

            if (dependencyObjects.Length == 0)
            {
                return null;
            }

            return dependencyObjects[0];
        }

        /// <summary>
        /// Writes the color to every mapped object. For example, Start on a three-stop linear brush
        /// gives stops 0 and 1 the same color.
        /// </summary>
        public static void SetBrushColor(Brush brush, Color color, GradientColorType gradientColorType)
        {
            DependencyObject[] dependencyObjects = GetDependencyObjects(brush, gradientColorType);

            for (int i = 0; i < dependencyObjects.Length; i += 1)
            {
                DependencyObject dependencyObject = dependencyObjects[i];
                dependencyObject.SetValue(GetColorDependencyProperty(dependencyObject), color);
            }
        }

        /// <summary>
        /// Reads only the first mapped object, so Start on a three-stop brush reports stop 0's
        /// color.
        /// </summary>
        public static Color GetBrushColor(Brush brush, GradientColorType gradientColorType)
        {
            DependencyObject dependencyObject = GetDependencyObject(brush, gradientColorType);

            if (dependencyObject == null)
            {
                return Colors.Transparent;
            }

            return (Color)dependencyObject.GetValue(GetColorDependencyProperty(dependencyObject));
        }
    }
}
