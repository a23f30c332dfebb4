using System.Windows;

namespace Peldevio.ApplicationFramework.Resources.Fonts
{
    /// <summary>
    /// Attaches a font icon (a character of the icon font) to an element, e.g. a docking window,
    /// for templates to show in place of an image.
    /// </summary>
    public static class IconProperties
    {
        public static readonly DependencyProperty FontIconProperty = DependencyProperty.RegisterAttached(
            "FontIcon", typeof(string), typeof(IconProperties), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.Inherits));

        public static void SetFontIcon(DependencyObject element, string value) => element.SetValue(FontIconProperty, value);

        public static string GetFontIcon(DependencyObject element) => (string)element.GetValue(FontIconProperty);
    }
}
