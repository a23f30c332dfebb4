using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.Commands
{
    internal partial class ProjectCommands
    {
        /// <summary>
        /// Adds a new screen in no screen group (the explorer's root) and shows it.
        /// </summary>
        /// <returns>The item that has been added.</returns>
        internal IScreenDesignerProjectItem AddScreenAtRoot()
        {
            IScreenDesignerProjectItem newScreen = Project.AddNewScreen(null);
            newScreen.Show();
            return newScreen;
        }
    }
}
