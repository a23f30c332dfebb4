/*
 * Root designer for a ProjectConfiguration component: it gives the base designer
 * ProjectConfigurationDesignerView as its view type, and once loading completes it passes the
 * designed component to SelectObject.
 */
using Peldevio.ApplicationFramework.Controls.Designer;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.ProjectConfiguration
{
    public class ProjectConfigurationRootDesigner : DesignerBase
    {
        public ProjectConfigurationRootDesigner() : base(typeof(ProjectConfigurationDesignerView))
        {
        }
        protected override void LoadCompleted()
        {
            base.LoadCompleted();
            // The cast throws InvalidCastException if the designed component is not a
            // ProjectConfiguration.
            ProjectConfiguration projectConfiguration = (ProjectConfiguration)Component;
            this.SelectObject(projectConfiguration);
        }
    }
}
