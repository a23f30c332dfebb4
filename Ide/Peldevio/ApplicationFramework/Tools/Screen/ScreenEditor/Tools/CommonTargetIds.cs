using Core.Api.Platform;

namespace Peldevio.ApplicationFramework.Tools.Screen.ScreenEditor.Tools
{
    /// <summary>
    /// Ids of targets the screen editor compares the current target with.
    /// </summary>
    public static class CommonTargetIds
    {
        public const TargetPlatform Tsty = TargetPlatform.Tsty;
    }
}
