namespace Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers.XmlMergers.Tags.Extractors
{
    using System.Collections.Generic;
    using System.Xml.Linq;

    /// <summary>
    /// Reads and adds controller entries in a controller runtime settings file.
    /// </summary>
    public interface IControllerRunTimeSettingsExtractor
    {
        /// <summary>
        /// Gets all the controllers given in the xml file.
        /// </summary>
        /// <param name="xmlFile">
        /// The xml file.
        /// </param>
        /// <returns>
        /// All the controllers given in the xml file.
        /// </returns>
        IEnumerable<XElement> GetControllers(XDocument xmlFile);

        /// <summary>
        /// Gets the name of the controller.
        /// </summary>
        /// <param name="controllerElement">
        /// The element from which the name should be extracted.
        /// </param>
        /// <returns>
        /// The name of the controller.
        /// </returns>
        string GetControllerName(XElement controllerElement);

        /// <summary>
        /// Tries to add the extension controller element to the xml file.
        /// </summary>
        /// <param name="xmlFile">
        /// The xml file
        /// </param>
        /// <param name="extensionRunTimeControllerWithSameName">
        /// The extension controllers that should be added.
        /// </param>
        void AddController(XDocument xmlFile, XElement extensionRunTimeControllerWithSameName);
    }
}
