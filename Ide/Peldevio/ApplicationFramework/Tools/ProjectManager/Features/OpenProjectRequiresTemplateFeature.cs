namespace Peldevio.ApplicationFramework.Tools.ProjectManager.Features
{
    /// <summary>
    /// This class represents the feature to enable or disable the dependence on screen templates back up
    /// when opening a project with missing designer items resources.
    /// </summary>
    public class OpenProjectRequiresTemplateFeature : Peldevio.ApplicationFramework.Common.Features.Feature
    {
        /// <summary>
        /// Passes false as the first base argument and isEnabled as the second, so the caller
        /// decides whether opening a project falls back on screen templates.
        /// </summary>
        public OpenProjectRequiresTemplateFeature(bool isEnabled) : base(false, isEnabled) {}
    }
}
