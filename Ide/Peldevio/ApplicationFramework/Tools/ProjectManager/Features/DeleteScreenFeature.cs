namespace Peldevio.ApplicationFramework.Tools.ProjectManager.Features
{
    /// <summary>
    /// This class represents the delete screen feature.
    /// </summary>
    public class DeleteScreenFeature : Peldevio.ApplicationFramework.Common.Features.Feature 
    {
        /// <summary>
        /// Passes false as the first base argument and isEnabled as the second, so the caller
        /// decides the state.
        /// </summary>
        public DeleteScreenFeature(bool isEnabled) : base(false, isEnabled) { }
    }
}
