namespace Peldevio.ApplicationFramework.Tools.ProjectManager.Features
{
    /// <summary>
    /// This class represents the AdminProjectScreenTemplateFeature feature: the administrator's project screen templates.
    /// </summary>
    public class AdminProjectScreenTemplateFeature : Peldevio.ApplicationFramework.Common.Features.Feature
    {
        public AdminProjectScreenTemplateFeature(bool isEnabled) : base(false, isEnabled) { }
    }
}
