namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Lets the operator pick a file on the panel's storage.
    /// </summary>
    public interface IFileSelectorService
    {
        /// <summary>
        /// Shows the file selector and returns the chosen file's path, or an empty string when none was chosen.
        /// </summary>
        /// <param name="appDataPath">The folder the selector opens in.</param>
        /// <param name="fileFilters">The filters of the files shown.</param>
        string SelectFile(string appDataPath, string fileFilters);
    }
}
