namespace Peldevio.ApplicationFramework.Common.Converters
{
    /// <summary>
    /// Converts colors between Windows Forms (System.Drawing) and WPF (System.Windows.Media),
    /// alpha included.
    /// </summary>
    public static class ColorConverterFX
    {
        public static System.Windows.Media.Color ConvertToFXColor(this System.Drawing.Color color)
        {
            return System.Windows.Media.Color.FromArgb(color.A, color.R, color.G, color.B);
        }

        public static System.Drawing.Color ConvertFromFXColor(System.Windows.Media.Color color)
        {
            return System.Drawing.Color.FromArgb(color.A, color.R, color.G, color.B);
        }
    }
}
