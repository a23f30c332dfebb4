using Core.Api.Platform;

namespace Peldevio.ApplicationFramework.Tools.ProjectManager
{
    public partial class ProjectManager
    {
        /// <summary>
        /// True when the open project targets the PC runtime rather than a panel.
        /// </summary>
        public bool IsRunTimeProject
        {
            get { return Project != null && Project.CurrentTargetPlatform == TargetPlatform.Pc; }
        }
    }
}
