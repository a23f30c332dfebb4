/*
 * Shortens the DatabaseName of each DatabaseViewerFX control in a XAML document from a full file
 * path to a bare file name without extension. ConvertXaml collects the matching elements in the
 * Controls CLR namespace and passes each one to TryFixData, which reports whether it changed that
 * element.
 */
namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.IO;
    using System.Linq;
    using System.Xml.Linq;

    [SuppressMessage("StyleCop.CSharp.OrderingRules", "SA1201:ElementsMustAppearInTheCorrectOrder", Justification = "Need sorting")]
    [XmlConverterVersion("2.20.913")]
    internal sealed class DatabaseViewerConverter : XamlConverter
    {
        private const string Namespace = "clr-namespace:Peldevio.ApplicationFramework.Controls;assembly=Controls";
        private const string DatabaseViewerFx = "DatabaseViewerFX";
        private const string DatabaseNameAttributeName = "DatabaseName";

        protected override bool ConvertXaml(XDocument document)
        {
            var changed = false;

            var elements = document.Descendants(XName.Get(DatabaseViewerFx, Namespace)).ToArray();

            for (var i = 0; i < elements.Length; i++)
            {
                var element = elements[i];

                // Using |= keeps calling TryFixData for every element after the first change
                // instead of short-circuiting.
                changed |= TryFixData(element);
            }

            return changed;
        }

        private static bool TryFixData(XElement element)
        {
            var databaseNameAttribute = element.Attribute(DatabaseNameAttributeName);
            if (databaseNameAttribute is null)
            {
                return false;
            }

            try
            {
                var hasExtension = Path.HasExtension(databaseNameAttribute.Value);
                var hasDirectory = Path.GetDirectoryName(databaseNameAttribute.Value) != string.Empty;
                // Only a value with both a directory and an extension is rewritten, e.g.
                // "C:\Data\Plant.db" becomes "Plant"; "Plant.db" or "Data\Plant" is left alone, so
                // a converted value is not touched again.
                if (!hasExtension || !hasDirectory)
                {
                    return false;
                }

                var fileName = Path.GetFileNameWithoutExtension(databaseNameAttribute.Value);
                databaseNameAttribute.SetValue(fileName);
                return true;
            }
            catch (Exception)
            {
                // Exception when path is invalid
            }

            return false;
        }
    }
}
