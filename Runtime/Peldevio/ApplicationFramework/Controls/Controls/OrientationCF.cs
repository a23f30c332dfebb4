/*
 * Horizontal or vertical layout; Horizontal is the default value 0.
 */
namespace Peldevio.ApplicationFramework.Controls.Controls
{
    public enum OrientationCF
    {
        Horizontal,
        Vertical
    }
}
