namespace Peldevio.ApplicationFramework.Tools.ProjectManager.ProjectExplorer
{
    /// <summary>
    /// Names the project explorer compares project items' groups with; no code shows their
    /// values, so they stand as named.
    /// </summary>
    internal static class ProjectStrings
    {
        // The group of the items that sit at the tree's top level (in no screen group).
        public const string TreeNodes = "TreeNodes";
    }
}
