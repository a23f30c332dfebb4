/*
 * Specializes the common database settings for SQLite: the display name comes from resources, and
 * only the backup-at-startup and maximum-size settings are exposed.
 */
namespace Peldevio.ApplicationFramework.Storage.Providers.SQLiteDatabase.Settings
{
    using System.Collections.Generic;
    using Core.Utilities.Assertion;
    using Peldevio.ApplicationFramework.Storage.Providers.CommonDatabase.Settings;
    using Peldevio.ApplicationFramework.Storage.Settings;

    public sealed class SQLiteDatabaseSettings : CommonDatabaseSettings
    {
        #region Constructors and Destructors
        public SQLiteDatabaseSettings()
        {
        }

        /// <summary>
        /// The base constructor receives settings before these asserts run, so a null argument
        /// reaches base first.
        /// </summary>
        public SQLiteDatabaseSettings(IStorageProviderSettings settings)
            : base(settings)
        {
            Assert.IsNotNull(settings, "SHOULDTEXT");
            Assert.IsNotNull(settings.Settings, "SHOULDTEXT");
        }
        #endregion

        #region Properties
        protected override string DisplayName
        {
            get { return SettingsTexts.ResourceManager.GetString("SettingsDisplayName", SettingsTexts.Culture); }
        }

        protected override IEnumerable<IStorageProviderSetting> Settings
        {
            // Each read builds a new array; other base values such as CheckMaxSize and
            // RootDirectory are not listed here.
            get { return new IStorageProviderSetting[] { BackupAtStartupSetting, MaxSizeSetting }; }
        }
        #endregion
    }
}
