namespace Peldevio.ApplicationFramework.Tools.ProjectManager.Features
{
    /// <summary>
    /// This class represents the rename screen feature.
    /// </summary>
    public class RenameScreenFeature : Peldevio.ApplicationFramework.Common.Features.Feature
    {
        /// <summary>
        /// Passes false as the first base argument and isEnabled as the second, so the caller
        /// decides the state.
        /// </summary>
        public RenameScreenFeature(bool isEnabled) : base(false, isEnabled) { }
    }
}
