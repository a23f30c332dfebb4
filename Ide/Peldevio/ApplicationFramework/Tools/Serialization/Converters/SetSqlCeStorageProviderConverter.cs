/*
 * Finds the first project element whose serializer-namespaced StorageProviderName attribute
 * contains the SQL CE value. If that element has no plain, no-namespace StorageProviderName
 * attribute, it adds one holding the same value. It reports a change only when it adds the
 * attribute, so a second run finds that attribute and returns false.
 */
namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
    using global::System.Linq;
    using global::System.Xml.Linq;

    /// <summary>
    /// Set the default Storage Provider to be SQL CE Database.
    /// </summary>
    [XmlConverterVersion("2.20.685")]
    public class SetSqlCeStorageProviderConverter : XmlConverter
    {
        #region Private Fields

        private const string ProjectTypeName = "Peldevio.ApplicationFramework.Tools.ProjectManager.Project";
        private const string SerializerNamespace = "urn:Peldevio.ApplicationFramework.Serializer";
        private const string StorageProviderAttributeName = "StorageProviderName";
        private const string StorageProviderValue = "SQL CE Database";
        #endregion // Private Fields

        #region Protected Methods

        /// <inheritdoc cref="Converter.ConvertProject(string, XDocument)" />
        protected override bool ConvertProject(string folderPath, XDocument document)
        {
            var projects = document.Descendants(XName.Get(ProjectTypeName));
            var project = projects
                .Where(p =>
                {
                    var attribute = p.Attribute(XName.Get(StorageProviderAttributeName, SerializerNamespace));
                    // A missing attribute gives null through the null-conditional, and comparing
                    // with true turns that into false; because Contains is used, any value that
                    // includes the text matches.
                    return attribute?.Value.Contains(StorageProviderValue) == true;
                })
                .FirstOrDefault();

            // A namespaced attribute and a plain attribute are different XNames, so this check
            // sees only the no-namespace attribute added below.
            if (project == null || project.Attribute(XName.Get(StorageProviderAttributeName)) != null)
            {
                return false;
            }

            project.Add(new XAttribute(StorageProviderAttributeName, StorageProviderValue));
            return true;
        }
        #endregion //Protected Methods
    }
}
