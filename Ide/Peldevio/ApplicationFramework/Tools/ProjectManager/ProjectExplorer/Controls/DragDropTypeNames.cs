namespace Peldevio.ApplicationFramework.Tools.ProjectManager.ProjectExplorer.Controls
{
    /// <summary>
    /// The data formats of the screen explorer's drag and drop.
    /// </summary>
    internal static class DragDropTypeNames
    {
        // A dragged screen view: the format the screen explorer's drag puts it under.
        public const string ScreenViewText = "projectItemData";
    }
}
