namespace Peldevio.ApplicationFramework.Tools.ProjectManager.Features
{
    /// <summary>
    /// This class represents the AlternateNameDefaultDesignerItemsFeature feature.
    /// </summary>
    public class AlternateNameDefaultDesignerItemsFeature : Peldevio.ApplicationFramework.Common.Features.Feature
    {
        /// <summary>
        /// Passes false as the first base argument and isEnabled as the second, so the caller alone
        /// decides whether the alternate naming applies.
        /// </summary>
        public AlternateNameDefaultDesignerItemsFeature(bool isEnabled) : base(false, isEnabled) { }
    }
}
