using System.Xml.Linq;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
    /// <summary>
    /// The WPF presentation namespace (the default namespace of the screens' XAML) and the
    /// elements of it the dynamics converters look for.
    /// </summary>
    internal static class Xaml
    {
        internal static class Namespace
        {
            public static readonly XNamespace Default = "http://schemas.microsoft.com/winfx/2006/xaml/presentation";
        }

        internal static class Class
        {
            public static readonly XName ResourceDictionary = Namespace.Default + "ResourceDictionary";

            public static readonly XName Binding = Namespace.Default + "Binding";
        }
    }
}
