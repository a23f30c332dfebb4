namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Linq;

    using Peldevio.ApplicationFramework.Interfaces;
    using Peldevio.ApplicationFramework.Tools.AlarmDistributorServer;
    using Peldevio.ApplicationFramework.Tools.ProjectManager;

    /// <summary>
    /// Implementation of converter for config.anm2
    /// </summary>
    public class ConvertConfigAlarmDistributor : ConfigConverterBase, IConfigConverter
    {
        /// <summary>
        /// Initializes a new instance of the ConvertConfigAlarmDistributor class.
        /// </summary>
        /// <param name="guid">The guid to add to the dependency mappings (based on project's guid)</param>
        public ConvertConfigAlarmDistributor(string guid)
            : base(guid)
        {
        }

        /// <summary>
        /// Converts the document by adding the guid in a dependency attribute, if it doesn't exist already
        /// </summary>
        /// <param name="document">The config document</param>
        public void ConvertElements(XDocument document)
        {
            // For each of the route elements
            var routeElements = document.Descendants(XName.Get(AlarmDistributorServerConverter.XMLElementRoute)).Elements(DesignerProjectItem.GetBaseNameFromType(typeof(Route)));
            // Entries that already have this attribute keep their value; only missing ones receive
            // the project guid, so running the conversion twice changes nothing.
            const string dependency = "Dependency";

            // Only direct children of route-list elements are matched; route elements nested
            // deeper or outside such a list are not updated.
            routeElements
                .Where(element => element.Attribute(dependency) == null)
                .Each(element => element.SetAttributeValue(dependency, m_Guid));
        }
    }
}
