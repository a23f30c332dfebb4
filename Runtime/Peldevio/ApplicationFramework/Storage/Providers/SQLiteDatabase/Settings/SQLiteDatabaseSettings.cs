using System.Collections.Generic;
using Core.Utilities.Assertion;

using Peldevio.ApplicationFramework.Storage.Providers.CommonDatabase.Settings;
using Peldevio.ApplicationFramework.Storage.Settings;


namespace Peldevio.ApplicationFramework.Storage.Providers.SQLiteDatabase.Settings
{
    /// <summary>
    /// Settings for SQLite storage.
    /// </summary>
    public sealed class SQLiteDatabaseSettings : CommonDatabaseSettings
    {
        /// <summary>
        /// Constructor for an SQLite database storage settings object
        /// </summary>
        public SQLiteDatabaseSettings() { }

        /// <summary>
        /// Constructor for an SQLite database storage settings object
        /// </summary>
        /// <param name="settings">Settings to initialize the object with</param>
        public SQLiteDatabaseSettings(IStorageProviderSettings settings) : base(settings) 
        {
            // Checked after the base constructor has already run with the same argument.
            Assert.IsNotNull(settings, "The value cannot be null");
            Assert.IsNotNull(settings.Settings, "The value cannot be null");
        }

        /// <summary>
        /// The provider display name
        /// </summary>
        protected override string DisplayName
        {
            get
            {
                // Must match the provider's DisplayName so both show the same label.
                return "SQLite Database";
            }
        }

        /// <summary>
        /// The possible SQLite database storage settings
        /// </summary>
        protected override IEnumerable<IStorageProviderSetting> Settings
        {
            get
            {
                // Only backup at startup and maximum size are offered; CheckMaxSize and
                // RootDirectory are read by the provider but are not in this list.
                return
                    new IStorageProviderSetting[]
                    { 
                      BackupAtStartupSetting,
                      MaxSizeSetting 
                    };
            }
        }
    }
}
