/*
 * Declares a test of whether a script module file belongs to the extension.
 */
namespace Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers.XmlMergers.ScriptModules
{
    using IO;

    public interface IScriptModulesXmlExtractor
    {
        bool IsScriptModuleAnExtensionModule(FileInfo fileInfo);
    }
}
