/*
 * Persists the property grid's favorite property names per type as XML files in a
 * PropertyGridFavorites folder under the application's common documents directory. Each type
 * string maps to one file named after it plus .xml, overwritten on save and read back on load.
 * Load returns an empty array when the file is missing, and also after logging when reading fails
 * with either of its two caught exception types. FavoritesStorage is the serialized shape: a
 * Favorites root with the type as an attribute and the names in a Properties element.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using log4net;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Tools.PropertyGrid
{
    public class FavoritePropertiesStore : System.Windows.Controls.WpfPropertyGrid.IFavoritePropertiesStore
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(FavoritePropertiesStore));
        private const string Extension = ".xml";

        private string _folderPath;

        /// <summary>
        /// Resolved on first use and cached, creating the folder if absent; because GetFileName
        /// reads it, Load can create the folder too.
        /// </summary>
        private string FolderPath
        {
            get
            {
                if (string.IsNullOrEmpty(_folderPath))
                {
                    _folderPath = Path.Combine(PeldevioApplicationDT.PeldevioApplicationCommonDocuments, "PropertyGridFavorites");
                    if (Directory.Exists(_folderPath) == false)
                    {
                        Directory.CreateDirectory(_folderPath);
                    }
                }

                return _folderPath;
            }
        }

        /// <summary>
        /// Virtual so subclasses can change how favorites are read; the explicit interface Load
        /// forwards here.
        /// </summary>
        protected virtual string[] Load(string type)
        {
            var fileName = GetFileName(type);
            if (File.Exists(fileName) == false)
            {
                // A missing file means no favorites yet, reported as an empty array rather than
                // null.
                return Enumerable.Empty<string>().ToArray();
            }
            
            var serializer = new XmlSerializer(typeof(FavoritesStorage));
            try
            {
                using (var fileStream = File.OpenRead(fileName))
                using (var xmlReader = XmlReader.Create(fileStream, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null }))
                {
                    // If the file has no Properties element, the deserialized array stays null and
                    // null is returned.
                    return ((FavoritesStorage)serializer.Deserialize(xmlReader)).Properties;
                }
            }
            catch (InvalidOperationException invalidOperationException)
            {
                Log.Error(string.Format(TextsIde.FavoritesPropertiesFileLoadExceptionMessage, fileName), invalidOperationException);
            }
            catch (UnauthorizedAccessException uae)
            {
                Log.Error(string.Format(TextsIde.FavoritesPropertiesFileLoadExceptionMessage, fileName), uae);
            }
            return Enumerable.Empty<string>().ToArray();
        }

        /// <summary>
        /// Replaces the type's file with the given list; only access-denied failures are caught and
        /// logged, so other I/O errors reach the caller.
        /// </summary>
        protected virtual void Save(string type, string[] properties)
        {
            var storage = new FavoritesStorage(type, properties);
            
            var fileName = GetFileName(type);
            var serializer = new XmlSerializer(typeof(FavoritesStorage));
            try
            {
                // File.Create truncates an existing file, so a save replaces the previous
                // favorites instead of merging with them.
                using (var fileStream = File.Create(fileName))
                {
                    serializer.Serialize(fileStream, storage);
                }
            }
            catch (UnauthorizedAccessException uae)
            {
                Log.Error(string.Format(TextsIde.FavoritesPropertiesFileSaveExceptionMessage, fileName), uae);
            }
        }

        private string GetFileName(string type)
        {
            // The type string is used verbatim as the file name, e.g. type "Button" gives
            // PropertyGridFavorites\Button.xml.
            var fileName = type + Extension;
            return Path.Combine(FolderPath, fileName);
        }

        string[] System.Windows.Controls.WpfPropertyGrid.IFavoritePropertiesStore.Load(string type)
        {
            return Load(type);
        }

        void System.Windows.Controls.WpfPropertyGrid.IFavoritePropertiesStore.Save(string type, string[] properties)
        {
            Save(type, properties);
        }
    }

    [XmlRoot(ElementName = "Favorites")]
    public class FavoritesStorage
    {
        /// <summary>
        /// XmlSerializer needs this parameterless constructor to deserialize.
        /// </summary>
        public FavoritesStorage()
        {
        }

        public FavoritesStorage(string type, string[] properties)
        {
            Type = type;
            Properties = properties;
        }

        /// <summary>
        /// Written as an attribute on the root instead of as a child element.
        /// </summary>
        [XmlAttribute]
        public string Type { get; set; }

        public string[] Properties { get; set; }
    }
}
