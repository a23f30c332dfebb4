/*
 * Declares reading and writing the last used contact id in an address book document, and marking
 * its designer as the extension.
 */
namespace Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers.XmlMergers.AlarmDistribotor.Extractors
{
    using System.Xml.Linq;

    public interface IAddressBookPeldevioExtractor 
    {
        int GetLastUsedContactId(XDocument xmlFile);

        void SetLastUsedContactId(XDocument xmlFile, int nextFreeContactId);

        void SetDesignerGuidToExtension(XDocument xmlFile);
    }
}
