namespace Peldevio.ApplicationFramework.Tools.ProjectManager.Features
{
    /// <summary>
    /// This class represents the SaveScreenAsTemplateFeature feature.
    /// </summary>
    public class SaveScreenAsTemplateFeature : Peldevio.ApplicationFramework.Common.Features.Feature
    {
        /// <summary>
        /// Passes false as the first base argument and isEnabled as the second, so the caller
        /// decides the state of this command.
        /// </summary>
        public SaveScreenAsTemplateFeature(bool isEnabled) : base(false, isEnabled) { }
    }
}
