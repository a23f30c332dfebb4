using System.Windows;

namespace Peldevio.ApplicationFramework.Tools.Terminal.TerminalChange
{
    /// <summary>
    /// Reads and sets the text layout flags (AutoSize, WordWrap, Multiline, AutoStretchFont) that the
    /// text controls declare each as their own bool property. An element without the property
    /// reads false and is left as it is.
    /// </summary>
    internal static class TextHelper
    {
        public static bool IsAutoSize(FrameworkElement element) => GetFlag(element, "AutoSize");

        public static void SetAutoSize(FrameworkElement element, bool value) => SetFlag(element, "AutoSize", value);

        public static bool IsWordWrap(FrameworkElement element) => GetFlag(element, "WordWrap");

        public static bool IsMultiline(FrameworkElement element) => GetFlag(element, "Multiline");

        public static bool IsAutoStretchFont(FrameworkElement element) => GetFlag(element, "AutoStretchFont");

        public static void SetAutoStretchFont(FrameworkElement element, bool value) => SetFlag(element, "AutoStretchFont", value);

        private static bool GetFlag(FrameworkElement element, string name)
        {
            var property = element?.GetType().GetProperty(name, typeof(bool));
            return property != null && property.CanRead && (bool)property.GetValue(element, null);
        }

        private static void SetFlag(FrameworkElement element, string name, bool value)
        {
            var property = element?.GetType().GetProperty(name, typeof(bool));
            if (property != null && property.CanWrite)
                property.SetValue(element, value, null);
        }
    }
}
