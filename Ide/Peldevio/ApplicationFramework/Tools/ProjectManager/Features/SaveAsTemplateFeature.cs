namespace Peldevio.ApplicationFramework.Tools.ProjectManager.Features
{
    /// <summary>
    /// This class represents the SaveAsTemplateFeature feature.
    /// </summary>
    public class SaveAsTemplateFeature : Peldevio.ApplicationFramework.Common.Features.Feature
    {
        /// <summary>
        /// Passes false as the first base argument and isEnabled as the second, so the caller
        /// decides the state.
        /// </summary>
        public SaveAsTemplateFeature(bool isEnabled) : base(false, isEnabled) { }
    }
}
