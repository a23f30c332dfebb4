namespace Peldevio.ApplicationFramework.Storage.Providers.CommonDatabase.Settings
{
    using System.Collections.Generic;
    using System.Linq;
    using Core.Utilities.Assertion;
    using Peldevio.ApplicationFramework.Storage.Settings;

    /// <summary>
    /// Abstract settings class for settings shared between storage providers that use a SQL database.
    /// </summary>
    public abstract class CommonDatabaseSettings : ILocallyHostedStorageProviderSettings
    {
        private const string BackupAtStartupKey = "BackupAtStartup";
        private const string MaxSizeKey = "MaxSize";

        private readonly IStorageProviderSetting backupAtStartupSetting;
        private readonly IStorageProviderSetting maxSizeSetting;

        private string rootDirectory;
        private bool checkMaxSize;

        /// <summary>
        /// Gets the name of the resource provider.
        /// </summary>
        protected abstract string DisplayName { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="CommonDatabaseSettings"/> class.
        /// </summary>
        protected CommonDatabaseSettings()
        {
            this.rootDirectory = string.Empty;

            this.backupAtStartupSetting = new StorageProviderSetting(BackupAtStartupKey, false, SettingsTexts.AutoBackupAtStartupName, SettingsTexts.AutoBackupAtStartupDescription);
            this.maxSizeSetting = new StorageProviderSetting(MaxSizeKey, this.MaxSize, SettingsTexts.MaxSizeName, SettingsTexts.MaxSizeDescription);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CommonDatabaseSettings"/> class.
        /// </summary>
        /// <param name="settings">The settings.</param>
        protected CommonDatabaseSettings(IStorageProviderSettings settings)
            : this()
        {
            Assert.IsNotNull<IStorageProviderSettings>(settings, "settings");

            var backupAtStartup = settings.Settings.FirstOrDefault(s => s.Key.Equals(BackupAtStartupKey));
            if (backupAtStartup != null)
                this.BackupAtStartup = (bool)backupAtStartup.Value;

            var maxSize = settings.Settings.FirstOrDefault(s => s.Key.Equals(MaxSizeKey));
            if (maxSize != null)
                this.MaxSize = (int)maxSize.Value;

            var localSQLiteProviderSettings = settings as ILocallyHostedStorageProviderSettings;
            if (localSQLiteProviderSettings != null)
            {
                this.RootDirectory = localSQLiteProviderSettings.RootDirectory;
                this.CheckMaxSize = localSQLiteProviderSettings.CheckMaxSize;
            }
        }

        /// <summary>
        /// Gets a value indicating if a backup should be made at startup. Useful to keep a clean state in the database by not keeping old data.
        /// </summary>
        public bool BackupAtStartup
        {
            get { return (bool)this.backupAtStartupSetting.Value; }
            protected set { this.backupAtStartupSetting.Value = value; }
        }

        /// <summary>
        /// Gets the maximum size of the file in megabytes (MB).
        /// </summary>
        public int MaxSize
        {
            get 
            { 
                return this.maxSizeSetting == null ? 0 : (int)this.maxSizeSetting.Value; 
            }

            protected set { this.maxSizeSetting.Value = value; }
        }

        /// <summary>
        /// Gets a value indicating if the database should restrict the file size, i.e. if there is a maximum file size to make sure the file is never too big.
        /// </summary>
        public bool CheckMaxSize
        {
            get { return this.checkMaxSize; }
            protected set { this.checkMaxSize = value; }
        }

        /// <summary>
        /// Gets the root directory for the locally hosted file.
        /// </summary>
        public string RootDirectory
        {
            get { return this.rootDirectory; }
            protected set { this.rootDirectory = value; }
        }

        /// <summary>
        /// Gets the setting declarations.
        /// </summary>
        protected virtual IEnumerable<IStorageProviderSetting> Settings
        {
            get
            {
                return new[]
                {
                    this.backupAtStartupSetting, this.maxSizeSetting
                };
            }
        }

        /// <summary>
        /// Gets the backup at startup setting.
        /// </summary>
        protected IStorageProviderSetting BackupAtStartupSetting
        {
            get { return this.backupAtStartupSetting; }
        }

        /// <summary>
        /// Gets the max size setting.
        /// </summary>
        protected IStorageProviderSetting MaxSizeSetting
        {
            get { return this.maxSizeSetting; }
        }

        #region IStorageProviderSettings Members

        string IStorageProviderSettings.DisplayName
        {
            get { return this.DisplayName; }
        }

        IEnumerable<IStorageProviderSetting> IStorageProviderSettings.Settings
        {
            get { return this.Settings; }
        }

        #endregion

        #region ILocallyHostedStorageProviderSettings
        
        string ILocallyHostedStorageProviderSettings.RootDirectory
        {
            get { return this.RootDirectory; }
            set { this.RootDirectory = value; }
        }

        bool ILocallyHostedStorageProviderSettings.CheckMaxSize
        {
            get { return this.CheckMaxSize; }
            set { this.CheckMaxSize = value; }
        }

        #endregion
    }
}
