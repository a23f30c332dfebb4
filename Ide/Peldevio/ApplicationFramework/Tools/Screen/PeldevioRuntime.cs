namespace Peldevio.ApplicationFramework.Tools.Screen
{
    /// <summary>
    /// The screenshot target names the print screen service passes to the file path check. No
    /// code shows their text: each stands as its own name.
    /// </summary>
    internal static class PeldevioRuntime
    {
        public const string SCREENSHOT_DEFAULT_TARGET_FILENAME = nameof(SCREENSHOT_DEFAULT_TARGET_FILENAME);

        public const string SCREENSHOT_TARGET_FILENAME = nameof(SCREENSHOT_TARGET_FILENAME);
    }
}
