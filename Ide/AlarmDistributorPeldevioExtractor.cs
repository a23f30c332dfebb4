/*
 * Reads and sets the extension marker on the DesignerGuid element of an alarm distributor designer
 * document for the alarm distributor merge command.
 */
using System.ComponentModel.Composition;
using System.Xml.Linq;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers.XmlMergers;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers.XmlMergers.AlarmDistribotor.Extractors;

[Export(typeof(IAlarmDistributorPeldevioExtractor))]
internal class AlarmDistributorPeldevioExtractor : XmlExtractorBase, IAlarmDistributorPeldevioExtractor
{
  [ImportingConstructor]
  public AlarmDistributorPeldevioExtractor(IXmlExtensionIdentifierProvider identifierProvider)
      : base(identifierProvider)
  {
  }

  public void SetDesignerGuidToExtension(XDocument doc)
  {
    XmlExtensionIdentifyer.ChangeToExtensionElement(GetDocumentGuid(doc));
  }

  public bool IsExtensionDesigner(XDocument doc)
  {
    return XmlExtensionIdentifyer.IsExtensionElement(this.GetDocumentGuid(doc));
  }

  private XElement GetDocumentGuid(XDocument doc)
  {
    // doc.Element looks only at the document's root, so DataSourceDesigner must be the root
    // element and DesignerGuid must be its direct child.
    var dT = doc.Element(XName.Get("DataSourceDesigner"));

    if (dT != null)
    {
      return dT.Element(XName.Get("DesignerGuid"));
    }

    // Returns null when either element is missing, and that null is passed on to the identifier
    // calls above.
    return null;
  }
}
