using Core.Api.Platform;

namespace Peldevio.ApplicationFramework.Controls
{
    /// <summary>
    /// The embedded platforms the controls' event mappings name.
    /// </summary>
    internal static class EmbeddedPlatformConstants
    {
        public const TargetPlatform VxWorksTarget = TargetPlatform.VxWorks;
    }
}
