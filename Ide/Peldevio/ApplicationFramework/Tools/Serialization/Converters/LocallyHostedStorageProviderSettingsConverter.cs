/*
 * Moves a project's storage provider settings from the generic project settings type to the
 * locally hosted one. ConvertProject looks only at the first StorageProviderSettings element and
 * its first descendant named with the locally hosted type name. It rewrites that element's schema
 * type attribute to the locally hosted type, adds an empty RootDirectory attribute and sets
 * DisplayName to "SQLite Database". It returns false at the first missing piece.
 */
namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
    using System.Linq;
    using System.Xml.Linq;
    using ProjectManager;
    using Storage;

    [XmlConverterVersion("2.20.820")]
    public class LocallyHostedStorageProviderSettingsConverter : XmlConverter
    {
        private const string ProjectStorageProviderSettingsTypeName = "Peldevio.ApplicationFramework.Tools.Storage.ProjectStorageProviderSettings";
        private const string LocallyHostedProjectStorageProviderSettingsTypeName = "Peldevio.ApplicationFramework.Tools.Storage.LocallyHostedProjectStorageProviderSettings";
        private const string StorageProviderSettingsElementName = "StorageProviderSettings";
        private const string RootDirectory = "RootDirectory";
        private const string DisplayName = "DisplayName";
        private const string SQLiteDatabase = "SQLite Database";

        protected override bool ConvertProject(string folderPath, XDocument document)
        {
            // Look for StorageProviderSettings element
            var projectSettingsElement = document.Descendants(StorageProviderSettingsElementName).FirstOrDefault();
            if (projectSettingsElement == null)
            {
                return false;
            }

            var locallyHostedSettingsElement = projectSettingsElement.Descendants(LocallyHostedProjectStorageProviderSettingsTypeName).FirstOrDefault();
            if (locallyHostedSettingsElement == null)
            {
                return false;
            }

            var typeAttribute = locallyHostedSettingsElement.Attribute(XName.Get(UriConstants.TypeAttributeName, UriConstants.XmlSchemaNamespace));
            // The generic type name is not contained in the locally hosted one, so once rewritten
            // the attribute fails this check and the project is not converted again.
            if (typeAttribute == null || !typeAttribute.Value.Contains(ProjectStorageProviderSettingsTypeName))
            {
                return false;
            }

            // Replace swaps only the type-name substring, so any other text in the attribute value
            // is kept.
            typeAttribute.Value = typeAttribute.Value.Replace(ProjectStorageProviderSettingsTypeName, LocallyHostedProjectStorageProviderSettingsTypeName);

            var attribute = locallyHostedSettingsElement.Attributes(DisplayName).FirstOrDefault();
            if (attribute == null)
            {
                // no attribute to fix
                return false;
            }

            locallyHostedSettingsElement.Add(new XAttribute(RootDirectory, string.Empty));

            attribute.Value = SQLiteDatabase;
            return true;
        }
    }
}
