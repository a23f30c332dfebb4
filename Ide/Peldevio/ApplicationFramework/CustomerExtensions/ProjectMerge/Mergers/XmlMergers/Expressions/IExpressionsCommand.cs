namespace Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers.XmlMergers.Expressions
{
    /// <summary>
    /// The family of the merge commands of the expressions; its merger runs them (MergeCommandsProvider.GetFamilyCommands).
    /// </summary>
    public interface IExpressionsCommand : IMergeCommand
    {
    }
}
