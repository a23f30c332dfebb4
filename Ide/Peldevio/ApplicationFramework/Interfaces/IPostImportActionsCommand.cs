namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// The actions run on each document after a project import.
    /// </summary>
    public interface IPostImportActionsCommand
    {
        void AddAction(IActionCommand action);

        void ExecuteActions(object o);
    }
}
