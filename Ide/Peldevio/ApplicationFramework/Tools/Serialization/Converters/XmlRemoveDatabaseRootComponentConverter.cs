/*
 * Removes database designer items from the project document and deletes the Database.peldevio and
 * Database.cri files from the project folder. Designer project item elements whose
 * serializer-namespaced DesignerTypeName contains the database type name are removed first, and
 * then each file is deleted if it exists. The result is true when an element or a file was
 * removed, and false when nothing changed or a file operation threw.
 */
namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
    using global::System.Globalization;
    using global::System.IO;
    using global::System.Linq;
    using global::System.Xml.Linq;

    /// <summary>
    /// Remove the root component of the database peldevio.
    /// </summary>
    [XmlConverterVersion("2.20.684")]
    public class XmlRemoveDatabaseRootComponentConverter : XmlConverter
    {
        #region Private Fields

        private const string ProjectItemTypeName = "Peldevio.ApplicationFramework.Tools.ProjectManager.DesignerProjectItem";
        private const string DatabaseTypeName = "Peldevio.ApplicationFramework.Tools.Database.Database";
        private const string SerializerNamespace = "urn:Peldevio.ApplicationFramework.Serializer";
        private const string DesignerTypeNameAttribute = @"DesignerTypeName";
        private const string DatabasePeldevioPath = "Database.peldevio";
        private const string DatabaseCriPath = @"Database.cri";
        #endregion // Private Fields

        #region Protected Methods

        /// <inheritdoc cref="Converter.ConvertProject(string, XDocument)" />
        protected override bool ConvertProject(string folderPath, XDocument document)
        {
            // ToArray materializes the matches so that removing elements in the loop below does
            // not disturb the lazy Descendants enumeration.
            var databasePeldevioDesignerProjectsItems = document.Descendants(XName.Get(ProjectItemTypeName))
                                                .Where(d =>
                                                {
                                                    var attribute = d.Attribute(XName.Get(DesignerTypeNameAttribute, SerializerNamespace));
                                                    return attribute?.Value.Contains(DatabaseTypeName) == true;
                                                }).ToArray();

            var anyElements = databasePeldevioDesignerProjectsItems.Any();

            foreach (var element in databasePeldevioDesignerProjectsItems)
            {
                element.Remove();
            }

            try
            {
                // RemoveFile comes before the || so that it runs even when anyElements is already
                // true; with the operands reversed, the check would short-circuit and skip the
                // deletion.
                anyElements = RemoveFile(folderPath, DatabasePeldevioPath) || anyElements;
                anyElements = RemoveFile(folderPath, DatabaseCriPath) || anyElements;
            }
            catch
            {
                // Any exception from checking or deleting either file yields false, even though
                // the matching elements have already been removed from the document.
                return false;
            }

            return anyElements;
        }

        #endregion Protected Methods

        #region Private Methods

        /// <summary>
        /// Checks if file located in folder path exists. If exists deletes forcibly another instance of file.
        /// </summary>
        /// <param name="folderPath">Folder path for filePath.</param>
        /// <param name="filePath">File path for which to check.</param>
        /// <returns>True if file exists.</returns>
        private static bool RemoveFile(string folderPath, string filePath)
        {
            // The full path is produced by the shared PathFormat, with the folder and the file
            // name as its arguments, formatted with the invariant culture.
            string path = string.Format(CultureInfo.InvariantCulture, ModelFileOperationsExtensions.PathFormat, folderPath, filePath);
            // A missing file is not an error; it only means this file contributes no change.
            if (!File.Exists(path))
            {
                return false;
            }

            File.Delete(path);
            return true;
        }
        #endregion //Private Methods
    }
}
