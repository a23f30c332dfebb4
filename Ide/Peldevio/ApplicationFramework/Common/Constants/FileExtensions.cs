namespace Peldevio.ApplicationFramework.Common.Constants
{
    /// <summary>
    /// File extensions the transfer client copier uses.
    /// </summary>
    public static class FileExtensions
    {
        // The extension .NET appends to an executable's path for its configuration file.
        public const string DotConfig = ".config";
    }
}
