/*
 * Base settings for locally hosted database providers. They hold a backup-at-startup flag and a
 * maximum size as named setting objects, which the settings list exposes. The copy constructor
 * first builds the defaults, then overwrites them from any setting in another instance whose key
 * matches. When the source is locally hosted, it also copies the root directory and the size
 * check. Subclasses supply the display name and may extend the settings list.
 */
using System.Collections.Generic;
using System.Linq;
using Peldevio.ApplicationFramework.Storage.Settings;
using Core.Utilities.Assertion;

namespace Storage.Providers.CommonDatabase.Settings {
    public abstract class CommonDatabaseSettings : ILocallyHostedStorageProviderSettings, IStorageProviderSettings {
        #region Constants

        private const string BackupAtStartupKey = "BackupAtStartup";
        private const string MaxSizeKey = "MaxSize";

        #endregion

        #region Protected Constructors

        /// <summary>
        /// MaxSizeSetting is still null when its default is read through MaxSize, so the getter's
        /// null check makes the initial maximum size 0.
        /// </summary>
        protected CommonDatabaseSettings() {
            BackupAtStartupSetting = new StorageProviderSetting(BackupAtStartupKey, false, SettingsTexts.BackupAtStartupName,
                                                                SettingsTexts.BackupAtStartupDescription);
            MaxSizeSetting = new StorageProviderSetting(MaxSizeKey, MaxSize, SettingsTexts.MaxSizeName,
                                                        SettingsTexts.MaxSizeDescription);
        }

        /// <summary>
        /// Chains to the parameterless constructor so that both setting objects exist before values
        /// are assigned into them.
        /// </summary>
        protected CommonDatabaseSettings(IStorageProviderSettings settings) : this() {
            Assert.IsNotNull(settings, "Settings not provided.");
            // The lookup uses the exact key string. A missing key leaves the default in place. A
            // found value must be a bool here, and an int below, for the casts to succeed.
            IStorageProviderSetting s = settings.Settings.FirstOrDefault(
                x => x.Key.Equals(BackupAtStartupKey));
            if (s != null) {
                BackupAtStartup = (bool) s.Value;
            }
            s = settings.Settings.FirstOrDefault(
                x => x.Key.Equals(MaxSizeKey));
            if (s != null) {
                MaxSize = (int) s.Value;
            }

            // RootDirectory and CheckMaxSize are not setting objects, so they are copied only when
            // the source also implements the locally hosted interface. Otherwise they keep an
            // empty string and false.
            var lhosted = settings as ILocallyHostedStorageProviderSettings;
            if (lhosted != null) {
                RootDirectory = lhosted.RootDirectory;
                CheckMaxSize = lhosted.CheckMaxSize;
            }
        }

        #endregion

        /// <summary>
        ///     Display name of used provider.
        /// </summary>
        protected abstract string DisplayName { get; }

        /// <summary>
        ///     True - on startup backup is created.
        /// </summary>
        public bool BackupAtStartup {
            // The value is cast on every read, so whatever is stored in the setting object must
            // remain a bool.
            get { return (bool) BackupAtStartupSetting.Value; }
            private set { BackupAtStartupSetting.Value = value; }
        }

        /// <summary>
        ///     Max size of database.
        /// </summary>
        public int MaxSize {
            get { return MaxSizeSetting != null ? (int) MaxSizeSetting.Value : 0; }
            private set { MaxSizeSetting.Value = value; }
        }

        /// <summary>
        ///     True - while adding data to storage, maximum size of database is checked.
        /// </summary>
        public bool CheckMaxSize { get; private set; } = false;

        /// <summary>
        ///     Root directory of all databases.
        /// </summary>
        public string RootDirectory { get; private set; } = string.Empty;

        /// <summary>
        ///     List of settings.
        /// </summary>
        protected virtual IEnumerable<IStorageProviderSetting> Settings => new[] {
            BackupAtStartupSetting,
            MaxSizeSetting
        };

        /// <summary>
        /// Backing objects for BackupAtStartup and MaxSize, which read and write their Value, so
        /// changes made through those properties appear in the Settings list.
        /// </summary>
        protected IStorageProviderSetting BackupAtStartupSetting { get; }
        protected IStorageProviderSetting MaxSizeSetting { get; }

        #region Storage.Settings.IStorageProviderSettings Members

        string IStorageProviderSettings.DisplayName => DisplayName;

        IEnumerable<IStorageProviderSetting> IStorageProviderSettings.Settings => Settings;


        /// <summary>
        /// The explicit interface setters are the only way from outside the class to change
        /// RootDirectory and CheckMaxSize, whose own setters are private.
        /// </summary>
        string ILocallyHostedStorageProviderSettings.RootDirectory {
            get { return RootDirectory; }
            set { RootDirectory = value; }
        }

        bool ILocallyHostedStorageProviderSettings.CheckMaxSize {
            get { return CheckMaxSize; }
            set { CheckMaxSize = value; }
        }

        #endregion
    }
}
