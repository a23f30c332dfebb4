namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// The contract ScreenGroupProjectItem implements; the members its callers use.
    /// </summary>
    public interface IScreenGroupProjectItem : IProjectItem
    {
        void MoveChildToParent(IProjectItem child);
        void MoveChildFromParentGroup(IProjectItem child);
        void AddContextualCommands(params IMenuCommand[] menuCommands);

        string Name { get; }
    }
}
