using System.Windows;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Attached property that records on an element the name of the screen it belongs to.
    /// </summary>
    public static class Screen
    {
        // Using a DependencyProperty as the backing store for ScreenName. This enables animation, styling, binding, etc...
        public static readonly DependencyProperty NameProperty = DependencyProperty.RegisterAttached("Name", typeof(string), typeof(Screen), new UIPropertyMetadata(string.Empty));

        /// <summary>Gets the name.</summary>
        /// <param name="element">The element.</param>
        /// <returns>The name.</returns>
        public static string GetName(FrameworkElement element)
        {
            return (string)element.GetValue(NameProperty);
        }

        /// <summary>Sets the name.</summary>
        /// <param name="element">The element.</param>
        /// <param name="value">The value.</param>
        public static void SetName(FrameworkElement element, string value)
        {
            element.SetValue(NameProperty, value);
        }
    };//end of Screen
}
