using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Core.Api.Service;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.Serialization.Conversion.Pipeline.Interfaces;
using Peldevio.ApplicationFramework.Tools.Serialization.Conversion.Pipeline.Contexts;
using Peldevio.ApplicationFramework.Tools.Serialization.Converters;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters.Generation
{
    /// <summary>
    /// Rewrites system tags stored in the engine file next to the project file, keeping the
    /// attributes of standard tag records in line with what the current editor expects.
    /// </summary>
    internal class SystemTagsConverter : IProjectConverter
    {
        private readonly ILazy<ILocalizationService> lazyLocalization;

        public SystemTagsConverter() : this(ServiceContainerCF.GetServiceLazy<ILocalizationService>())
        {
        }

        public SystemTagsConverter(ILazy<ILocalizationService> lazyLocalization)
        {
            this.lazyLocalization = lazyLocalization;
        }

        /// <summary>
        /// Engineering Station 2.5 serialied the system tags as runtime tags. This contains automatic conversion for serialized engine files.
        /// </summary>
        public void Convert(ProjectConversionContext conversionContext)
        {
            // The engine file sits in the same directory as the project file; a project without
            // one is left untouched.
            var enginePath = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(conversionContext.FilePath), XmlSerializationConstants.EngineFileName);
            if (!System.IO.File.Exists(enginePath))
                return;

            UpdateEngineTagsXml(enginePath);
        }

        /// <summary>
        /// Method to replace AlarmBrief, AlarmFull and Tagname in XML.
        /// <param name="InnerXMLToProcess">The engine XML section that should be processed</param>
        /// <param name="ElementName">Element name (AlarmBrief, AlarmFull, TagName...)</param>
        /// <param name="AttributeName">Attribute name (Owner, ...)</param>
        /// <param name="sNewValue">New Value to replace the existing value with</param>
        /// </summary> 
        private static bool SetElementAttributeOfChildElements(XElement InnerXMLToProcess, string ElementName, string AttributeName, string sNewValue)
        {
            // Wraps the constant in a transform that ignores the current value, so the attribute
            // is set even when it was absent.
            return SetElementAttributeOfChildElements(InnerXMLToProcess, ElementName, AttributeName, (currentValue) => sNewValue);
        }

        private static bool SetElementAttributeOfChildElements(XElement InnerXMLToProcess, string ElementName, string AttributeName, Func<string, string> valueTransform)
        {
            // The match is on a Value descendant whose type attribute equals the element name, and
            // the attribute is written on that matched descendant. The first matching Value
            // descendant is the one updated.
            var xElement = InnerXMLToProcess?.Descendants(XmlSerializationConstants.ValueTag).FirstOrDefault(x => x.Attribute(XmlSerializationConstants.ValueType)?.Value == ElementName);
            if (xElement != null)
            {
                var ownerValue = xElement.Attribute(AttributeName)?.Value;
                // The transform receives null when the attribute is missing; SetAttributeValue
                // with a null value removes the attribute.
                ownerValue = valueTransform(ownerValue);
                xElement.SetAttributeValue(AttributeName, ownerValue);
                // True means an attribute was written, even when the new value equals the old
                // one, so the file may be saved without a real change.
                return true;
            }
            return false;
        }

        private bool UpdateEngineTagsXml(string filePath)
        {
            // Whitespace is preserved so that a rewrite alters only the touched attributes and not
            // the layout of the file.
            XDocument xmlDoc = XDocument.Load(filePath, LoadOptions.PreserveWhitespace);

            IEnumerable<XElement> elements = xmlDoc.Descendants(XmlSerializationConstants.EngineObject).Descendants(XmlSerializationConstants.TagContainer).Descendants(XmlSerializationConstants.StaticTagFolder).Descendants(XmlSerializationConstants.Tag);

            bool saveEngineFile = false;
            // Only tags marked as standard tag records are touched; other tags keep their
            // attributes.
            foreach (XElement element in elements.Where(x => (string)x.Attribute(XmlSerializationConstants.StandardTag) == XmlSerializationConstants.StandardTagRecord))
            {
                //Replace the broken Owner attribute
                saveEngineFile |= SetElementAttributeOfChildElements(element, XmlSerializationConstants.AlarmBrief, XmlSerializationConstants.OwnerValue, XmlSerializationConstants.OwnerTesterValue);

                //Replace StandardTag (AlarmBrief and AlarmFull)
                saveEngineFile |= SetElementAttributeOfChildElements(element, XmlSerializationConstants.AlarmBrief, XmlSerializationConstants.StandardTagValue, ReplaceInvalidCharactersOnStaticTag);

                // Looked up for every record in the culture of the localization service; an
                // unknown culture name throws here and stops the whole conversion before anything
                // is saved.
                string message = TextsCF.ResourceManager.GetString(XmlSerializationConstants.NullStringKey, new System.Globalization.CultureInfo(lazyLocalization.Value.CultureName));
                saveEngineFile |= SetElementAttributeOfChildElements(element, XmlSerializationConstants.AlarmFull, XmlSerializationConstants.StandardTagValue, message);
            }

            //Save XML file
            if (saveEngineFile)
            {
                // The file is written only when at least one attribute was set, leaving untouched
                // projects byte for byte the same.
                xmlDoc.Save(filePath);
            }
            return saveEngineFile;
        }

        /// <summary>
        /// Null passes through, so a missing attribute stays missing instead of becoming an empty
        /// string.
        /// </summary>
        private string ReplaceInvalidCharactersOnStaticTag(string val)
        {
            if (val == null)
            {
                return null;
            }
            return val.Replace(XmlSerializationConstants.DefaultTagNamePattern, XmlSerializationConstants.ReplaceWithUnderscore);
        }
    }
}
