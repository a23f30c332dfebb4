/*
 * Switches the selected data logger storage provider from SQL CE to SQLite, but only when the
 * storage provider selection feature is activated. The feature service is held lazily. It is
 * resolved from the service container by default, or it can be passed in through the second
 * constructor. It is first resolved when ConvertProject reads Value.
 */
using System.Linq;
using System.Xml.Linq;
using Core.Api.Utilities;
using Core.Api.Service;
using Core.Api.Feature;
using Peldevio.ApplicationFramework.Tools.Storage.Features;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
    /// <summary>
    /// Converter to activate SQLite datalogger provider if we selected old SQL CE provider based on the
    /// active settings.
    /// </summary>
    [XmlConverterVersion("2.20.30200")]
    public class SetSqLiteStorageProviderConverter : XmlConverter
    {
        private const string StorageProviderSettings = "StorageProviderSettings";
        private const string DisplayName = "DisplayName";
        private const string SqLiteDatabase = "SQLite Database";
        private const string SqlServerCEDatabase = "SQL CE Database";
        private readonly ILazy<IFeatureSecurityServiceIde> _featureSecurityServiceIde;

        public SetSqLiteStorageProviderConverter() : this(ServiceContainerCF.GetServiceLazy<IFeatureSecurityServiceIde>())
        {
        }

        public SetSqLiteStorageProviderConverter(ILazy<IFeatureSecurityServiceIde> featureSecurityServiceIde)
        {
            _featureSecurityServiceIde = featureSecurityServiceIde;
        }

        /// <summary>
        /// Switches the storage provider from SQL CE to SQLite when storage provider selection is activated
        /// </summary>
        protected override bool ConvertProject(string folderPath, XDocument document)
        {
            // Reading Value here resolves the service on the first conversion. When the feature is
            // off, the document is left as it is.
            var isSelectionFeatureActive = _featureSecurityServiceIde.Value.IsActivated<EnableStorageProviderSelectionFeature>();
            if (!isSelectionFeatureActive)
            {
                return false;
            }

            // Only the first StorageProviderSettings element, its first Setting and that Setting's
            // DisplayName are looked at. A missing link in this chain gives null, and the method
            // returns false.
            var storageProviderSettingsElement = document.Descendants(StorageProviderSettings).FirstOrDefault();
            var settingElement = storageProviderSettingsElement?.Descendants("Setting").FirstOrDefault();
            var displayNameAttribute = settingElement?.Attributes(DisplayName).FirstOrDefault();

            // The match ignores case, so "sql ce database" also matches, while the new value is
            // written as exactly "SQLite Database". A setting already on SQLite returns false.
            if (displayNameAttribute != null && displayNameAttribute.Value.Equals(SqlServerCEDatabase, System.StringComparison.InvariantCultureIgnoreCase))
            {
                displayNameAttribute.Value = SqLiteDatabase;
                return true;
            }
            return false;
        }
    }
}
