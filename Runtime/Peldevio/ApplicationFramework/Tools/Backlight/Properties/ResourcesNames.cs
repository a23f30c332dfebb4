namespace Peldevio.ApplicationFramework.Tools.Backlight.Properties
{
    internal static class ResourcesNames
    {
        /// <summary>
        /// The backlight tool's name.
        /// </summary>
        internal const string Backlight = "Backlight";
    }
}
