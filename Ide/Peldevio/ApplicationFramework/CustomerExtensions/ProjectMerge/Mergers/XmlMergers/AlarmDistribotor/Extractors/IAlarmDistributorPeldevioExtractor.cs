/*
 * Declares marking an alarm distributor document's designer as the extension, and testing whether
 * the designer already is one.
 */
namespace Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers.XmlMergers.AlarmDistribotor.Extractors
{
    using System.Xml.Linq;

    public interface IAlarmDistributorPeldevioExtractor
    {
        void SetDesignerGuidToExtension(XDocument xmlFile);

        bool IsExtensionDesigner(XDocument xmlFile);
    }
}
