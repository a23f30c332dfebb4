namespace Peldevio.ApplicationFramework.Tools.ProjectManager
{
    /// <summary>
    /// Names of the designer window panes some code looks for.
    /// </summary>
    internal static class SpecialPaneNames
    {
        /// <summary>
        /// The script editor's pane (the name <c>ScriptEditorHolder</c> gives it).
        /// </summary>
        public const string Scripts = "ScriptEditor";
    }
}
