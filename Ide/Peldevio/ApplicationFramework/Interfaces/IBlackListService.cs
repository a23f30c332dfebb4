namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Provides services to check file states.
    /// </summary>
    public interface IBlackListService
    {
        /// <summary>
        /// Determines whether the file can't be accessed.
        /// </summary>
        /// <param name="filePath">Full qualified file path.</param>
        /// <returns>true if file can't be accessed, otherwise false.</returns>
        bool IgnoreFile(string filePath);
    }
}
