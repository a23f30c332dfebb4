namespace Peldevio.ApplicationFramework.Tools.ProjectManager.Features
{
    /// <summary>
    /// This class represents the disable default designer items feature.
    /// </summary>
    public class DisableDefaultDesignerItemsFeature : Peldevio.ApplicationFramework.Common.Features.Feature
    {
        /// <summary>
        /// Passes false as the first base argument and isEnabled as the second, so the caller alone
        /// decides whether default designer items are disabled.
        /// </summary>
        public DisableDefaultDesignerItemsFeature(bool isEnabled) : base(false, isEnabled) { }
    }
}
