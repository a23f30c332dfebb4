using Core.Api.Service;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.ProjectManager
{
    /// <summary>
    /// Gives a screen of the project a parent (template) screen.
    /// </summary>
    internal class TemplateScreenUpdater
    {
        /// <summary>
        /// The screen of the given name gets the template; a name that is no screen is left alone.
        /// </summary>
        public void SetParentScreen(string screenName, ITemplateScreen parentScreen)
        {
            var screen = ServiceContainerCF.GetService<IProjectItemFinder>().GetProjectItem(screenName) as ScreenDesignerProjectItem;
            if (screen == null)
            {
                return;
            }

            screen.TemplateScreen = parentScreen;
        }
    }
}
