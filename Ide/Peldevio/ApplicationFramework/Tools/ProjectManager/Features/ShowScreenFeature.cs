namespace Peldevio.ApplicationFramework.Tools.ProjectManager.Features
{
    /// <summary>
    /// This class represents the  "Show Screen" context menu feature.
    /// </summary>
    public class ShowScreenFeature : Peldevio.ApplicationFramework.Common.Features.Feature
    {
        /// <summary>
        /// Constructor for the ShowScreenFeature.
        /// </summary>
        /// <param name="isEnabled">True if enabled.</param>
        public ShowScreenFeature(bool isEnabled) : base(false, isEnabled) { }
    }
}
