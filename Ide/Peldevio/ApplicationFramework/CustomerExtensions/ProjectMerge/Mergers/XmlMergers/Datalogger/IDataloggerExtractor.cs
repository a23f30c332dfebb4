/*
 * Declares a test of whether a datalogger XML file belongs to the extension.
 */
namespace Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers.XmlMergers.Datalogger
{
    using IO;

    public interface IDataloggerExtractor
    {
        bool IsExtensionDatalogger(XmlFileInfo xmlFileInfo);
    }
}
