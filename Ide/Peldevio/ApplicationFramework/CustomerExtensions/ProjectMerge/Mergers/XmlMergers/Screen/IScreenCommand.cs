namespace Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers.XmlMergers.Screen
{
    /// <summary>
    /// The family of the merge commands of the screens; its merger runs them (MergeCommandsProvider.GetFamilyCommands).
    /// </summary>
    public interface IScreenCommand : IMergeCommand
    {
    }
}
