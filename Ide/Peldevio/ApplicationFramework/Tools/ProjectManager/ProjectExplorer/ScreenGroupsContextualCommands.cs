using System.Windows.Input;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Common.Commands;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.ProjectManager.ProjectExplorer
{
    /// <summary>
    /// The commands of a screen group's context menu; each takes the group as its parameter and
    /// goes to the project explorer's screen group service.
    /// </summary>
    internal static class ScreenGroupsContextualCommands
    {
        /// <summary>
        /// Asks for the new name; an empty answer (cancel) renames nothing.
        /// </summary>
        public static ICommand RenameScreenGroup => new DelegateCommand<IScreenGroupProjectItem>(screenGroup =>
        {
            string newName = ServiceContainerCF.GetService<INameService>().ShowRenameDialog(screenGroup.Name);
            if (!string.IsNullOrEmpty(newName))
            {
                ServiceContainerCF.GetService<IScreenGroupServiceIde>().RenameScreenGroup(screenGroup, newName);
            }
        });

        public static ICommand RemoveScreenGroup => new DelegateCommand<IScreenGroupProjectItem>(screenGroup => ServiceContainerCF.GetService<IScreenGroupServiceIde>().RemoveScreenGroup(screenGroup));

        public static ICommand AddScreenInGroup => new DelegateCommand<IScreenGroupProjectItem>(screenGroup => ServiceContainerCF.GetService<IScreenGroupServiceIde>().AddScreenInGroup(screenGroup));
    }
}
