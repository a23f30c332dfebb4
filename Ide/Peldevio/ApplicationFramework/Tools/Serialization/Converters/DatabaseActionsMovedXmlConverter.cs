/*
 * Rewrites ObjectName attributes in designer and XAML documents so that references to the database
 * backup and import/export service interfaces point at their names under the Interfaces.Storage
 * namespace. ConvertDesigner hands the document straight to ConvertXaml. ConvertXaml runs four
 * string replacements over each ObjectName value and writes a value back only when it changed,
 * returning whether any attribute did.
 */
namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using System.Xml.Linq;

    [SuppressMessage("StyleCop.CSharp.OrderingRules", "SA1201:ElementsMustAppearInTheCorrectOrder", Justification = "Need sorting")]
    [XmlConverterVersion(DatabaseActionsMovedXmlConverter.Version)]
    internal sealed class DatabaseActionsMovedXmlConverter : XamlConverter
    {
        private const string Version = "2.20.819";
        private const string ObjectNameAttribute = "ObjectName";
        private const string NewBackupService = "Peldevio.ApplicationFramework.Interfaces.IDatabaseBackupService";
        private const string NewBackupServiceNamespace = "Peldevio.ApplicationFramework.Interfaces.Storage.IDatabaseBackupService";
        private const string NewImportExport = "Peldevio.ApplicationFramework.Interfaces.IDatabaseImportExportService";
        private const string NewImportExportNameSpace = "Peldevio.ApplicationFramework.Interfaces.Storage.IDatabaseImportExportService";
        /// <summary>
        /// The Old…Namespace targets hold the same Storage names as the New…Namespace ones, so
        /// IDatabaseManagerService and IDatabaseService end up at the same Storage interfaces as
        /// the un-namespaced new names.
        /// </summary>
        private const string OldBackupService = "Peldevio.ApplicationFramework.Interfaces.IDatabaseManagerService";
        private const string OldBackupServiceNamespace = "Peldevio.ApplicationFramework.Interfaces.Storage.IDatabaseBackupService";
        private const string OldImportExport = "Peldevio.ApplicationFramework.Interfaces.IDatabaseService";
        private const string OldImportExportNamespace = "Peldevio.ApplicationFramework.Interfaces.Storage.IDatabaseImportExportService";

        protected override bool ConvertDesigner(string folderPath, XDocument document)
        {
            return this.ConvertXaml(document);
        }

        protected override bool ConvertXaml(XDocument document)
        {
            bool changed = false;

            foreach (var attribute in document.Descendants().Where(e => e.Attribute(ObjectNameAttribute) != null).Attributes(ObjectNameAttribute))
            {
                string value = attribute.Value;
                string oldValue = value;

                // Old names are replaced first; their Storage results never contain the
                // un-namespaced new names, so the later replacements cannot apply twice. Example:
                // "Peldevio.ApplicationFramework.Interfaces.IDatabaseManagerService" becomes
                // "Peldevio.ApplicationFramework.Interfaces.Storage.IDatabaseBackupService".
                value = value.Replace(OldBackupService, OldBackupServiceNamespace);
                value = value.Replace(OldImportExport, OldImportExportNamespace);

                value = value.Replace(NewBackupService, NewBackupServiceNamespace);
                value = value.Replace(NewImportExport, NewImportExportNameSpace);

                // An already converted value comes out equal, so it is not rewritten and does not
                // count as a change.
                if (value != oldValue)
                {
                    changed = true;
                    attribute.SetValue(value);
                }
            }

            return changed;
        }
    }
}
