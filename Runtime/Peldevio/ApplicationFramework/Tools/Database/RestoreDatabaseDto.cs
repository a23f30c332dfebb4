using Peldevio.ApplicationFramework.Common;
using Peldevio.ApplicationFramework.Common.Utilities;
using System.Diagnostics.CodeAnalysis;
using System.IO;

namespace Peldevio.ApplicationFramework.Tools.Database
{
    /// <summary>
    /// Captures the state of the restore.  A persisted XML object that holds the state of
    /// the restore db object.
    /// </summary>
    public sealed class RestoreDatabaseDto
    {
        /// <summary>
        /// Gets or sets a value indicating whether the main database is restored on startup.
        /// </summary>
        /// <value>
        ///   <c>true</c> if [restore main database on startup] gets Main Database is restored with Main Backup File; 
        ///   otherwise, <c>false.</c>.
        /// </value>
        public bool RestoreMainDatabase { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether the non volatile database is restored on startup.
        /// </summary>
        /// <value>
        ///   <c>true</c> if [restore non volatile database on startup]; 
        ///       Non Volatile database is restored with Non Volatile Backup File; otherwise, <c>false</c>.
        /// </value>
        public bool RestoreNonVolatileDatabase { get; set; }
        /// <summary>
        /// Gets or sets the main database filename.
        /// </summary>
        /// <value>
        /// The main database filename.
        /// </value>
        public string MainDatabaseFilename { get; set; }
        /// <summary>
        /// Gets or sets the non volatile database filename.
        /// </summary>
        /// <value>
        /// The non volatile database filename.
        /// </value>
        public string NonVolatileDatabaseFilename { get; set; }

        /// <summary>
        /// Gets the name of properties file.
        /// </summary>
        /// <value>
        /// The name of the properties file.
        /// </value>
        private static string PropertiesFileName
        {
            get
            {
                return Path.Combine(PeldevioApplication.ProjectLocalAppDataFolder, "RestoreDatabaseDto.Xml");
            }
        }

        /// <summary>
        /// Sets the configure properties.
        /// </summary>
        /// <param name="restoreMainDatabase">if set to <c>true</c> [restore main database].</param>
        /// <param name="restoreNonVolatileDatabase">if set to <c>true</c> [restore non volatile database].</param>
        /// <param name="mainDatabaseFilename">The main database filename.</param>
        /// <param name="nonVolatileDatabaseFilename">The non volatile database filename.</param>
        internal void Populate(bool restoreMainDatabase, bool restoreNonVolatileDatabase, string mainDatabaseFilename, string nonVolatileDatabaseFilename)
        {
            RestoreMainDatabase = restoreMainDatabase;
            RestoreNonVolatileDatabase = restoreNonVolatileDatabase;
            MainDatabaseFilename = mainDatabaseFilename;
            NonVolatileDatabaseFilename = nonVolatileDatabaseFilename;
        }

        /// <summary>
        /// Saves the restore parameters in xml file
        /// </summary>
        internal void Save()
        {
            XmlTypeSerializer.Instance.Save(PropertiesFileName, this);
        }

        /// <summary>
        /// Loads the restore parameters from the xml file
        /// </summary>
        /// <returns></returns>
        internal static RestoreDatabaseDto Load()
        {
            return XmlTypeSerializer.Instance.Load<RestoreDatabaseDto>(PropertiesFileName);
        }

        /// <summary>
        /// Determines whether the restore info file exists or not.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if file exists; otherwise, <c>false</c>.
        /// </returns>
        internal static bool Exists()
        {
            return File.Exists(PropertiesFileName);
        }

        /// <summary>
        /// Deletes the restore info file.
        /// </summary>
        internal static void Delete()
        {
            File.Delete(PropertiesFileName);
        }
    }
}
