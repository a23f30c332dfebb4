/*
 * Removes the XAML Type attribute from x:Static entries nested under an alarm server's
 * CommandParameters in a designer document. ConvertDesigner hands the document to
 * ConvertAlarmItem. It picks the first root-level x:Static element whose type attribute names
 * AlarmServer, then takes that element's first CommandParameters child. Each mapping under it is
 * walked down to its x:Static elements, and their Type attributes are stripped in place.
 */
using System.Linq;
using System.Xml.Linq;
using Peldevio.ApplicationFramework.Tools.Alarm;
using Peldevio.ApplicationFramework.Tools.Serialization.Conversion;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
    #region XamlAlarmItemConverter

    //--------------------------------------------
    /// <summary>
    ///   Removes type attributes from the alarm server's command parameters.</summary>
    //--------------------------------------------
    [XmlConverterVersion("1.30.16")]
    public class XamlAlarmItemConverter : XamlConverter
    {
        #region Methods

        //--------------------------------------------
        /// <summary>
        ///   Converts the given designer document.</summary>
        ///
        /// <param name="folderPath">
        ///   The folder path.</param>
        ///
        /// <param name="document">
        ///   The XDocument to convert.</param>
        ///
        /// <returns>
        ///   true if converted; otherwise, false.</returns>
        //--------------------------------------------
        protected override bool ConvertDesigner(string folderPath, XDocument document)
        {
            return ConvertAlarmItem(document);
        }

        //--------------------------------------------
        /// <summary>
        ///   Converts the specified document.</summary>
        ///
        /// <param name="document">
        ///   Source document to convert</param>
        ///
        /// <returns>
        ///   true if successful.</returns>
        //--------------------------------------------
        private bool ConvertAlarmItem(XDocument document)
        {
            // The type is matched by prefix, so any type value that begins with AlarmServer's full
            // name qualifies. When several match, only the first is converted.
            var serverSetting = document.Root
                .Elements(ResourceNameStatic)
                .Select(x => new {Element = x, Type = x.Attribute(XmlConverterManager.TypeAttributeName).Value})
                .Where(x => x.Type.StartsWith(typeof(AlarmServer).FullName))
                .Select(x => x.Element)
                .FirstOrDefault();

            // The null-conditional turns a missing server element into null. That sends both the
            // no-server case and the no-CommandParameters case to the same early return.
            var serverData = serverSetting?.Elements(AlarmServerProperty).FirstOrDefault();

            if (serverData is null)
            {
                // Returning false reports that this document held nothing for this converter to
                // handle.
                return false;
            }

            var commandMappings = serverData.Elements().ToList();
            foreach (var mapping in commandMappings)
            {
                var elements = mapping.Elements(CommandMappingItemProperty).ToList();
                foreach (var element in elements)
                {
                    // Despite the variable names, these are x:Static child elements, not
                    // XAttribute objects. Their Type attribute is looked up next.
                    var typeAttributes = element.Elements(ResourceNameStatic).ToList();
                    foreach (var attribute in typeAttributes)
                    {
                        var typeAttribute = attribute.Attribute(CurrentTypeAttribute);
                        // x:Static elements that carry no Type attribute are left untouched.
                        if (typeAttribute != null)
                        {
                            typeAttribute.Remove();
                        }
                    }
                }
            }

            // This returns true once CommandParameters exists, even when no Type attribute was
            // found or removed.
            return true;
        }

        #endregion Methods

        #region Fields

        /// <summary>
        /// The constants use the {namespace}local form, which XName parses into an expanded name.
        /// Here that is x:Static in the XAML language namespace.
        /// </summary>
        private const string ResourceNameStatic = "{http://schemas.microsoft.com/winfx/2006/xaml}Static";

        private const string AlarmServerProperty = "{clr-namespace:Peldevio.ApplicationFramework.Tools.Alarm;assembly=Tools}AlarmServer.CommandParameters";

        private const string CommandMappingItemProperty = "";

        private const string CurrentTypeAttribute = "{http://schemas.microsoft.com/winfx/2006/xaml}Type";

        #endregion
    }

    #endregion
}
