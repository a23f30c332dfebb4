/*
 * Maps a fill to a visibility, hiding the element only when its brush is a fully transparent solid
 * color.
 */
using System.Windows;
using System.Windows.Media;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Controls.PropertyAdapters.Appearance
{
    public class AppearanceAdapterHelper
    {
        public static Visibility GetTransparency(IFillInfo fillInfo)
        {
            var brush = ((IBrushInfo)fillInfo).Brush as SolidColorBrush;
            if (brush != null)
            {
                // The color must match exactly, so a solid #00000000 brush differs from
                // Colors.Transparent (#00FFFFFF) and still returns Visible.
                if (brush.Color == Colors.Transparent)
                {
                    return Visibility.Hidden;
                }
            }

            return Visibility.Visible;
        }
    }
}
