namespace Peldevio.ApplicationFramework.Tools.ProjectManager
{
    /// <summary>
    /// Parts of the path of the runtime binaries published into the project folder; the path is
    /// the local path, the architecture, the separator, the .NET moniker, the separator and the
    /// architecture again. No other code shows the names, so the publish folder's form stands.
    /// </summary>
    internal static class SettingsManager
    {
        /// <summary>The publish folder below the project folder, up to the architecture.</summary>
        public const string RuntimeBinariesLocalPath = @"bin\publish\win-";

        /// <summary>Separates the architecture and the .NET moniker folders.</summary>
        public const string DotnetPlatformFolderSeparator = @"\";
    }
}
