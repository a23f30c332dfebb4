namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Linq;

    using Peldevio.ApplicationFramework.Interfaces;
    using Peldevio.ApplicationFramework.Tools.ProjectManager;
    using Peldevio.ApplicationFramework.Tools.Security;

    /// <summary>
    /// Implementation of converter for the security manager's configuration
    /// </summary>
    public class ConvertConfigSecurityElements : ConfigConverterBase, IConfigConverter
    {
        /// <summary>
        /// Initializes a new instance of the ConvertConfigSecurityElements class.
        /// </summary>
        /// <param name="guid">The guid to add to the dependency mappings (based on project's guid)</param>
        public ConvertConfigSecurityElements(string guid)
            : base(guid)
        {
        }

        /// <summary>
        /// Converts the document by adding the guid in a dependency attribute of each user, if it doesn't exist already
        /// </summary>
        /// <param name="document">The config document</param>
        public void ConvertElements(XDocument document)
        {
            const string dependency = "Dependency";
            var userElements = document.Descendants(DesignerProjectItem.GetBaseNameFromType(typeof(SecurityUser)));
            userElements
               .Where(element => element.Attribute(dependency) == null)
               .Each(element => element.SetAttributeValue(dependency, m_Guid));
        }
    }
}
