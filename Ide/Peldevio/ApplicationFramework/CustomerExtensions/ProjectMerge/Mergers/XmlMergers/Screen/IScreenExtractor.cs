/*
 * Declares screen operations used in merging. Screens of a project folder are sorted into
 * template, non-template and unspecified groups, and screen file paths are built. A screen XAML
 * file's parent screen, background, script event elements and project guid can be read or
 * rewritten.
 */
namespace Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers.XmlMergers.Screen
{
    using System.Collections.Generic;
    using System.Xml.Linq;
    using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.IO;
    using Peldevio.ApplicationFramework.Interfaces;

    public interface IScreenExtractor
    {
        /// <summary>
        /// Gives its three groups back through out parameters, not as one return value.
        /// </summary>
        void CategorizeScreens(string projectFolderPath, IEnumerable<ScreenCoreInfo> screenNames, out IEnumerable<ScreenCoreInfo> templateScreens, out IEnumerable<ScreenCoreInfo> nonTemplateScreens, out IEnumerable<ScreenCoreInfo> unspecifiedScreens);

        string MakeScreenFilePath(string projectFolderPath, string screenName, string extension);

        ITemplateScreen GetParentScreen(XmlFileInfo screenXaml);

        void SetParentScreen(XmlFileInfo screenXaml, ITemplateScreen newParent);

        void SetScreenBackgroundToNoFill(XmlFileInfo screenXaml);

        IEnumerable<XElement> GetScriptEventElements(XmlFileInfo screenXaml);

        void UpdateProjectGuid(XmlFileInfo screenXaml, System.Guid newGuid);
    }
}
