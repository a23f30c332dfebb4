/*
 * Declares loading an XDocument from a filename for screen merging.
 */
namespace Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers.XmlMergers.Screen
{
    using System.Xml.Linq;

    public interface IXDocumentProvider
    {
        XDocument Load(string filename);
    }
}
