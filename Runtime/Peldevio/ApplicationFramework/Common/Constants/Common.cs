namespace Peldevio.ApplicationFramework.Common.Constants
{
    /// <summary>
    /// Names common to the runtime's folders.
    /// </summary>
    public static class Common
    {
        /// <summary>
        /// The project's folder under the startup folder.
        /// </summary>
        public const string ProjecFolder = ApplicationConstantsCF.ProjectFolderNameCF;
    }
}
