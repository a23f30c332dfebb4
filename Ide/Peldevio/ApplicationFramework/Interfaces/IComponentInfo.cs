namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Defines a method and properties for a ComponentInfo object.
    /// </summary>
    public interface IComponentInfo
    {
        /// <summary>
        /// Property for getting / setting the displayname of a component.
        /// </summary>
        string DisplayName { get; set; }

        /// <summary>
        /// Property for getting / setting the filename of a component.
        /// </summary>
        string FileName { get; set; }

        /// <summary>
        /// Property for getting the fully qualified filename.
        /// </summary>
        string FullFileName { get; }

        /// <summary>
        /// Method for copying the current component to the clipboard.
        /// </summary>
        void CopyToClipboard();

        /// <summary>
        /// Method for deleting the current component.
        /// </summary>
        void Delete();
    }
}
