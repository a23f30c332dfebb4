namespace Peldevio.ApplicationFramework.Tools.ProjectManager.Features
{
    /// <summary>
    /// This class represents the ProjectScreenTemplateFeature feature: the project's screen templates (importing a screen as template).
    /// </summary>
    public class ProjectScreenTemplateFeature : Peldevio.ApplicationFramework.Common.Features.Feature
    {
        public ProjectScreenTemplateFeature(bool isEnabled) : base(false, isEnabled) { }
    }
}
