namespace Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers.XmlMergers.AlarmDistribotor.Extractors
{
    using System.Collections.Generic;
    using System.Xml.Linq;

    public interface IAddressBookXmlExtractor
    {
        /// <summary>
        /// Gets all the contacts of the Xml file
        /// </summary>
        /// <param name="xmlFile">
        /// The Xml file.
        /// </param>
        /// <returns>
        /// All the contacts of the Xml file.
        /// </returns>
        IEnumerable<XElement> GetContacts(XDocument xmlFile);

        /// <summary>
        /// Gets all the contacts from the template file
        /// </summary>
        /// <param name="xmlFile">
        /// The template file.
        /// </param>
        /// <returns>
        /// The contacts form the templae file
        /// </returns>
        IEnumerable<XElement> GetExtensionContacts(XDocument xmlFile);

        /// <summary>
        /// Gets the Id element of the contact.
        /// </summary>
        /// <param name="contact">
        /// The contact.
        /// </param>
        /// <returns>
        /// The Id Element of the contact.
        /// </returns>
        XElement GetIdElement(XElement contact);

        /// <summary>
        /// Adds all the contacts to the address book.
        /// </summary>
        /// <param name="xmlFile">
        /// The address book.
        /// </param>
        /// <param name="contacts">
        /// All the contacts that should be added.
        /// </param>
        void AddContacts(XDocument xmlFile, IEnumerable<XElement> contacts);

        /// <summary>
        /// Removes the contacts that belong to the template from the given address book.
        /// </summary>
        void RemoveTemplateContacts(XDocument xmlFile);
    }
}
