namespace Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers.XmlMergers.AlarmDistribotor
{
    using IO;

    /// <summary>
    /// Holds the Peldevio and Xml file of both projects for the alarm distributor and the address book,
    /// and the Xml file only for the printer distributor.
    /// </summary>
    public interface IAlarmDistributorSettings
    {
        XmlFileInfo ExtensionAlarmDistributorPeldevio { get; set; }

        XmlFileInfo ExtensionAlarmDistributorXml { get; set; }

        XmlFileInfo TemplateAlarmDistributorPeldevio { get; set; }

        XmlFileInfo TemplateAlarmDistributorXml { get; set; }

        XmlFileInfo ExtensionAddressBookPeldevio { get; set; }

        XmlFileInfo ExtensionAddressBookXml { get; set; }

        XmlFileInfo TemplateAddressBookPeldevio { get; set; }

        XmlFileInfo TemplateAddressBookXml { get; set; }

        XmlFileInfo ExtensionPrinterDistributorXml { get; set; }

        XmlFileInfo TemplatePrinterDistributorXml { get; set; }
    }
}
