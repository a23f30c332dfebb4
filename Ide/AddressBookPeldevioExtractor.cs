/*
 * Reads and writes the LastUsedContactId counter and the designer marker in an address book
 * designer document; the merge command uses this counter to number new contacts.
 */
using System.ComponentModel.Composition;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers.XmlMergers;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers.XmlMergers.AlarmDistribotor.Extractors;

[Export(typeof(IAddressBookPeldevioExtractor))]
internal class AddressBookPeldevioExtractor : XmlExtractorBase, IAddressBookPeldevioExtractor
{
  [ImportingConstructor]
  public AddressBookPeldevioExtractor(IXmlExtensionIdentifierProvider identifierProvider)
      : base(identifierProvider)
  {
  }

  public int GetLastUsedContactId(XDocument templateAddressBookPeldevio)
  {
    var root = templateAddressBookPeldevio.Descendants(XName.Get("DataHolder")).FirstOrDefault();

    if (root != null)
    {

      var contact = root.Attribute(XName.Get("LastUsedContactId"));

      if (contact != null)
      {
        // int.Parse uses the current culture and throws on attribute text that is not an integer.
        return int.Parse(contact.Value);
      }

    }
    // A missing DataHolder element or attribute counts as 0, so the first assigned id becomes 1.
    return 0;
  }

  public void SetLastUsedContactId(XDocument templateAddressBookPeldevio, int freeContactId)
  {
    var root = templateAddressBookPeldevio.Descendants(XName.Get("DataHolder")).FirstOrDefault();

    if (root != null)
    {

      // Creates the attribute if it is absent; nothing is written when no DataHolder element
      // exists.
      root.SetAttributeValue(XName.Get("LastUsedContactId"), freeContactId.ToString(CultureInfo.InvariantCulture));

    }
  }

  public void SetDesignerGuidToExtension(XDocument doc)
  {
    var documentGuid = doc.Root;

    if (documentGuid != null)
    {
      // Marks the first descendant of the root as an extension element; First throws if the root
      // has no child elements.
      XmlExtensionIdentifyer.ChangeToExtensionElement(documentGuid.Descendants().First());
    }
  }
}
