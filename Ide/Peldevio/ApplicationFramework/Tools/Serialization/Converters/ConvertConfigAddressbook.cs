namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
    using System.Xml.Linq;
    using Peldevio.ApplicationFramework.Interfaces;
    using Peldevio.ApplicationFramework.Tools.AddressBook;
    using Peldevio.ApplicationFramework.Tools.ProjectManager;
    using System.Collections.Generic;
    using System.Linq;
    using System;

    /// <summary>
    /// Implementation of converter for config.anm2
    /// </summary>
    public class ConvertConfigAddressBook : ConfigConverterBase, IConfigConverter
    {
        /// <summary>
        /// Initializes a new instance of the ConvertConfigAddressBook class.
        /// </summary>
        /// <param name="guid">The guid to add to the dependency mappings (based on project's guid)</param>
        public ConvertConfigAddressBook(string guid)
            : base(guid)
        {
        }

        /// <summary>
        /// Converts the document by adding the guid in a dependency attribute, if it doesn't exist already
        /// </summary>
        /// <param name="document">The config document</param>
        public void ConvertElements(XDocument document)
        {
            // As with alarm routes, an existing value is never overwritten, so repeated conversion
            // is harmless.
            string dependency = "Dependency";
            // Contacts are matched at any depth in the document, unlike routes, which must sit
            // directly under a route-list element.
            var contactElements = document.Descendants(DesignerProjectItem.GetBaseNameFromType(typeof(ContactSerializable)));
            contactElements
               .Where(element => element.Attribute(dependency) == null)
               .Each(element => element.SetAttributeValue(dependency, m_Guid));
        }
    }
}
