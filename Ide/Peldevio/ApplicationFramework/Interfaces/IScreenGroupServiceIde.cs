namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// The project explorer's screen groups: the screens' root node, the selected group, and the
    /// adding, moving, renaming and removing of groups and of screens in them.
    /// </summary>
    public interface IScreenGroupServiceIde
    {
        IProjectTreeItem ScreenRoot { get; }

        IScreenGroupProjectItem SelectedScreenGroup { get; set; }

        void AddScreenGroup(IScreenGroupProjectItem screenGroup);

        void RemoveScreenGroup(IScreenGroupProjectItem screenGroup);

        void RenameScreenGroup(IScreenGroupProjectItem screenGroup, string name);

        void AddScreenInGroup(IScreenGroupProjectItem screenGroup);

        void AddScreenInGroup(IScreenGroupProjectItem group, IScreenDesignerProjectItem screen);

        void AddScreenInCurrentSelectedGroup();

        void RemoveFromScreenGroup(IProjectTreeItem item);
    }
}
