namespace Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers.XmlMergers.Tags.Extractors
{
    using System.Xml.Linq;

    /// <summary>
    /// Reads controller files and copies extension data items into template controllers.
    /// </summary>
    public interface IControllersExtractor
    {
        /// <summary>
        /// Checks if the given file is an extension controller file.
        /// </summary>
        /// <param name="xmlFile">
        /// The file that should be checked.
        /// </param>
        /// <returns>
        /// Returns true if the file is an extension controller file and false otherwise.
        /// </returns>
        bool IsExtenstionControllerFile(XDocument xmlFile);

        /// <summary>
        /// Gets the name of the controller.
        /// </summary>
        /// <param name="xmlFile">
        /// The xml file.
        /// </param>
        /// <returns>
        /// Returns the name of the file as a string.
        /// </returns>
        string GetControllerName(XDocument xmlFile);

        /// <summary>
        /// Checks if the controller is a private or public controller.
        /// </summary>
        /// <param name="xmlFile">
        /// The xml file.
        /// </param>
        /// <returns>
        /// Returns true if the controller is public and false otherwise.
        /// </returns>
        bool IsPublicController(XDocument xmlFile);

        /// <summary>
        /// Copies data items from the extension controller file into the template controller file.
        /// </summary>
        void AddExtensionDataItemsToTemplateController(XDocument xmlExtensionFile, XDocument xmlTemplateFile);
    }
}
