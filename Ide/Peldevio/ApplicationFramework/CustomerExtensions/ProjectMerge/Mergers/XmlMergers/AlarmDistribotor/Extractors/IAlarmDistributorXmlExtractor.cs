namespace Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers.XmlMergers.AlarmDistribotor.Extractors
{
    using System.Collections.Generic;
    using System.Xml.Linq;

    /// <summary>
    /// Reads and edits the routes of an alarm distributor file, including their contact references.
    /// </summary>
    public interface IAlarmDistributorXmlExtractor
    {
        /// <summary>
        /// Gest all the attributes which have a reference to a contact.
        /// </summary>
        /// <param name="xmlFile">
        /// The Xml file.
        /// </param>
        /// <returns>
        /// All route attributes which have a reference to a contact.
        /// </returns>
        IEnumerable<XAttribute> GetRouteContactAttributes(XDocument xmlFile);

        /// <summary>
        /// Returns the next free id for a route.
        /// </summary>
        /// <param name="xmlFile">
        /// The Xml file
        /// </param>
        /// <returns>
        /// Then next free id for a route.
        /// </returns>
        int GetNextFreeRouteId(XDocument xmlFile);

        /// <summary>
        /// Gets all the routes of the Xml file.
        /// </summary>
        /// <param name="xmlFile">
        /// The Xml file.
        /// </param>
        /// <returns>
        /// All the routes of the Xml file.
        /// </returns>
        IEnumerable<XElement> GetRoutes(XDocument xmlFile);

        /// <summary>
        /// Gets all the routes of the extension.
        /// </summary>
        /// <param name="xmlFile">
        /// The Xml file.
        /// </param>
        /// <returns>
        /// All the routes of the extension.
        /// </returns>
        IEnumerable<XElement> GetExtensionRoutes(XDocument xmlFile);

        /// <summary>
        /// Gets all the routes of the extension which are not in the Template
        /// </summary>
        /// <param name="extensionRoutes">
        /// All the routes of the extension.
        /// </param>
        /// <param name="templateRoutes">
        /// All the routes of the Template
        /// </param>
        /// <returns>
        /// All the routes of the extension which are not in the Template
        /// </returns>
        IEnumerable<XElement> RoutesExcept(IEnumerable<XElement> extensionRoutes, IEnumerable<XElement> templateRoutes);

        /// <summary>
        /// Sets the id of a route element.
        /// </summary>
        /// <param name="route">
        /// The route element
        /// </param>
        /// <param name="routeId">
        /// The id of the route.
        /// </param>
        void SetRouteId(XElement route, int routeId);

        /// <summary>
        /// Adds all the routes to the Xml file
        /// </summary>
        /// <param name="xmlFile">
        /// The Xml file.
        /// </param>
        /// <param name="routes">
        /// All the routes that should be added to the Xml file.
        /// </param>
        void AddRoutes(XDocument xmlFile, IEnumerable<XElement> routes);

        /// <summary>
        /// Removes the routes that belong to the template from the given file.
        /// </summary>
        void RemoveTemplateRoutes(XDocument xmlFile);
    }
}
