using Peldevio.ApplicationFramework.Common.Constants;

namespace Peldevio.ApplicationFramework.Tools.ComponentLibrary
{
    /// <summary>
    /// The component library tool's names. The library lives in the common documents' component
    /// library folder (DirectoryConstants), in this version as in the previous one; its files are
    /// the zip archives ComponentLibraryHelper recognizes. The tool id and the tool window's ribbon
    /// name show nowhere else, so they stand as their own names.
    /// </summary>
    internal static class AppData
    {
        internal const string ComponentLibraryId = "ComponentLibrary";
        internal const string ComponentLibraryRepositoryFile = DirectoryConstants.ComponentLibraryRootPath;
        internal const string ComponentLibraryFolder = DirectoryConstants.ComponentLibraryRootPath;
        internal const string ComponentLibraryDefaultCategory = DirectoryConstants.ComponentLibraryDefaultCategoryPath;
        internal const string ToolForRibbonControl = "ToolForRibbonControl";
        internal const string FilePattern = "*.zip";
    }
}
