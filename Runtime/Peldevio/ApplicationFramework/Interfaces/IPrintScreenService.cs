namespace Peldevio.ApplicationFramework.Interfaces
{
    using Peldevio.ApplicationFramework.Interfaces.Constants;

    /// <summary>
    /// Service for the print screen action.
    /// </summary>
    public interface IPrintScreenService
    {
        /// <summary>
        /// Prints the current screen or saves a screenshot of it.
        /// </summary>
        /// <param name="printScreenAction">What is done with the screen.</param>
        /// <param name="fileDirectory">Where a screenshot is saved.</param>
        /// <param name="path">The path a screenshot is saved to, where the file directory takes one.</param>
        [Action(ReferenceType = ReferenceType.Service, HeadlessIsSupported = HeadlessSupport.OnlyPanelsWithDisplay,
           KeyPanelIsSupported = KeyPanelSupport.Supported, Name = ActionConstants.PrintScreenActionResourceKey, ActionName = ActionConstants.PrintScreenActionName, GroupName = "ScreenActionGroup",
           EditorTypeName = "Peldevio.ApplicationFramework.Tools.Action.ActionEditors.ViewModels.PrintScreenViewModel, ToolsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
        void PrintCurrentScreen(PrintScreenAction printScreenAction, FileDirectory fileDirectory, string path);
    }
}
