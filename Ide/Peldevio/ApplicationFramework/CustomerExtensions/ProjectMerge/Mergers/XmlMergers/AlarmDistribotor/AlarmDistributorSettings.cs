/*
 * Holds the template and extension paths of the alarm distributor, address book and printer
 * distributor files, filled in by the merger before its commands run. It is exported through MEF,
 * and under the default creation policy importers share one instance unless one asks for a
 * non-shared part.
 */
using System.ComponentModel.Composition;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.IO;

namespace Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers.XmlMergers.AlarmDistribotor
{
    [Export(typeof(IAlarmDistributorSettings))]
    internal class AlarmDistributorSettings : IAlarmDistributorSettings
    {
        public XmlFileInfo ExtensionAlarmDistributorPeldevio { get; set; }

        public XmlFileInfo ExtensionAlarmDistributorXml { get; set; }

        public XmlFileInfo TemplateAlarmDistributorPeldevio { get; set; }

        public XmlFileInfo TemplateAlarmDistributorXml { get; set; }
        public XmlFileInfo ExtensionAddressBookPeldevio { get; set; }
        public XmlFileInfo ExtensionAddressBookXml { get; set; }
        public XmlFileInfo TemplateAddressBookPeldevio { get; set; }
        public XmlFileInfo TemplateAddressBookXml { get; set; }
        public XmlFileInfo ExtensionPrinterDistributorXml { get; set; }
        public XmlFileInfo TemplatePrinterDistributorXml { get; set; }
    }
}
