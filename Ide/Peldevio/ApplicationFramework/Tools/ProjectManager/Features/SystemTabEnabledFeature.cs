namespace Peldevio.ApplicationFramework.Tools.ProjectManager.Features
{
    /// <summary>
    /// This class represents the SystemTabEnabledFeature feature: whether the system tab is enabled.
    /// The project manager registers it enabled; an integrator extension's template project sets it.
    /// </summary>
    public class SystemTabEnabledFeature : Peldevio.ApplicationFramework.Common.Features.Feature
    {
        /// <summary>
        /// Passes false as the first base argument and isEnabled as the second, as its neighbours do.
        /// </summary>
        public SystemTabEnabledFeature(bool isEnabled) : base(false, isEnabled) { }
    }
}
