namespace Peldevio.ApplicationFramework.Common.Features.Ribbon
{
    /// <summary>
    /// Switch for the ribbon background of extension projects.
    /// </summary>
    public class ExtensionProjectRibbonBackgroundFeature : Feature
    {
        /// <summary>
        /// The first base argument is always false here.
        /// </summary>
        public ExtensionProjectRibbonBackgroundFeature(bool isEnabled) : base(false, isEnabled)
        {
        }
    }
}
