/*
 * Queries and edits contact elements in an address book XML document, telling template contacts
 * from extension contacts through XmlExtensionIdentifyer.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Xml.Linq;
using Peldevio.ApplicationFramework.Tools.AddressBook;
using Peldevio.ApplicationFramework.Tools.ProjectManager;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers.XmlMergers.AlarmDistribotor.Extractors;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers.XmlMergers;


[Export(typeof(IAddressBookXmlExtractor))]
internal class AddressBookXmlExtractor : XmlExtractorBase, IAddressBookXmlExtractor
{
  [ImportingConstructor]
  public AddressBookXmlExtractor(IXmlExtensionIdentifierProvider identifierProvider)
      : base(identifierProvider)
  {
  }

  public IEnumerable<XElement> GetExtensionContacts(XDocument doc)
  {
    // This is a deferred query; the merge command materializes it with ToArray before it edits Id
    // values.
    return this.GetContacts(doc).Where(c => XmlExtensionIdentifyer.IsExtensionElement(c));
  }

  public IEnumerable<XElement> GetContacts(XDocument doc)
  {
    // Contacts are found at any depth by the element name derived from ContactSerializable.
    return doc.Descendants(DesignerProjectItem.GetBaseNameFromType(typeof(ContactSerializable)));
  }

  public XElement GetIdElement(XElement element)
  {
    return element.Element(XName.Get("Id"));
  }

  public void AddContacts(XDocument doc, IEnumerable<XElement> contacts)
  {
    var root = doc.Root;

    if (root != null)
    {
      // Does nothing when the document has no root element.
      root.Add(contacts);
    }
  }

  public void RemoveTemplateContacts(XDocument doc)
  {
    // The LINQ to XML Remove extension copies the matched elements to a list before detaching
    // them, so the lazy query is not changed while elements are removed.
    this.GetContacts(doc).Where(c => XmlExtensionIdentifyer.IsTemplateElement(c)).Remove();
  }
}
