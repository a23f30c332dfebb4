/*
 * Immutable pair of a build file path and the project item group it belongs to.
 */
namespace Peldevio.ApplicationFramework.Tools
{
    public class BuildFileInfo
    {
        public BuildFileInfo(string fileName, string itemGroup)
        {
            this.FileName = fileName;
            this.ItemGroup = itemGroup;
        }

        public string FileName { get; }

        public string ItemGroup { get; }
    }
}
