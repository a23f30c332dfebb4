using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
    /// <summary>
    /// Converter for the AlarmViewer/AlarmViewerGrid.
    /// It needs to know the screen which the alarmviewer is on.
    /// </summary>
    [XmlConverterVersion("1.21.83.0")]
    public class XamlAlarmViewerConverter : XamlConverter
    {
        /// <summary>
        /// The namespace for the alarmviewer.
        /// </summary>
        public const string AlarmViewerNamespace = "Peldevio.ApplicationFramework.Controls";

        /// <summary>
        /// The assembly for the alarmviewer.
        /// </summary>
        public const string AlarmViewerAssembly = "Controls";

        /// <summary>
        /// The alarmviewer type name.
        /// </summary>
        public const string AlarmViewerTypeName = "AlarmViewerFX";

        /// <summary>
        /// The owner property name.
        /// </summary>
        private const string OwnerPropertyName = "ScreenOwnerName";

        /// <summary>
        /// The screen type.
        /// </summary>
        private const string ScreenTypeName = "Peldevio.ApplicationFramework.Tools.Screen.ScreenDesign.Screen";

        /// <summary>
        /// Converts the XAML.
        /// </summary>
        /// <param name="document">The XAML Document.</param>
        /// <returns>If the XAML has been changed.</returns>
        protected override bool ConvertXaml(XDocument document)
        {
            // Matches alarm viewer elements by their full XAML type name, so elements of the same
            // local name from another namespace or assembly are left alone.
            XName screenTypeXamlName = GetFullXamlTypeName(AlarmViewerNamespace, AlarmViewerAssembly, AlarmViewerTypeName);

            // Materialised into a list so the loop below can add attributes without changing the
            // sequence it walks.
            List<XElement> screenElements = document.Descendants(screenTypeXamlName).ToList();

            if (screenElements.Count == 0)
            {
                return false;
            }

            // Attempt to get the screen type XML namespace.
            XName screenTypeXmlnsSetter = XNamespace.Xmlns + NamespacePrefix;
            // The owner value comes from the root's xmlns declaration for NamespacePrefix, so a
            // document lacking that declaration gets no owner set.
            XAttribute screenTypeXmlnsAttribute = document.Root.Attribute(screenTypeXmlnsSetter);

            // If it doesn't exist, we don't need to convert the XAML because 
            // it doesn't use the screen property that we are converting.
            if (screenTypeXmlnsAttribute == null)
            {
                return false;
            }

            // Keeps the text after the last '['; with no '[' present the whole declaration value
            // is used.
            string screenType = screenTypeXmlnsAttribute.Value.Split('[').Last();

            // Do not call .Save() or return document, because the Xaml serializing process does not use these.

            bool hasChangedXaml = false;

            // Only elements without the owner attribute are touched, so running the converter
            // twice adds nothing the second time.
            foreach (XElement screenElement in screenElements)
            {
                // If the screen owner property is not set, then set it.
                if (screenElement.Attribute(OwnerPropertyName) == null)
                {
                    screenElement.Add(new XAttribute(OwnerPropertyName, screenType));
                    hasChangedXaml = true;
                }
            }

            // False when every alarm viewer already had an owner, even though viewers were found.
            return hasChangedXaml;
        }
    }
}
