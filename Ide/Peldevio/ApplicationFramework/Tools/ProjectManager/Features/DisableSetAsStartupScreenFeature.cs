namespace Peldevio.ApplicationFramework.Tools.ProjectManager.Features
{
    /// <summary>
    /// This class represents the set as startup screen commands disableation feature.
    /// </summary>
    public class DisableSetAsStartupScreenFeature : Peldevio.ApplicationFramework.Common.Features.Feature
    {
        /// <summary>
        /// Passes false as the first base argument and isEnabled as the second, so the caller alone
        /// decides whether the startup screen commands are disabled.
        /// </summary>
        public DisableSetAsStartupScreenFeature(bool isEnabled) : base(false, isEnabled) { }
    }
}
