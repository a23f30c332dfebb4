using Peldevio.ApplicationFramework.Storage.Providers.CommonDatabase.Settings;
using Peldevio.ApplicationFramework.Storage.Settings;

namespace Peldevio.ApplicationFramework.Storage.Providers.SqlCeDatabase.Settings
{
    /// <summary>
    /// Tells the storage how to create and open the database.
    /// </summary>
    public sealed class SqlCeDatabaseSettings : CommonDatabaseSettings
    {
        #region Properties

        /// <summary>
        /// Gets the display name for the provider's settings.
        /// </summary>
        /// <value>The display name.</value>
        protected override string DisplayName
        {
            get { return SqlCeDatabaseConstants.DisplayName; }
        }
        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="SqlCeDatabaseSettings"/> class.
        /// </summary>
        public SqlCeDatabaseSettings()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SqlCeDatabaseSettings"/> class.
        /// </summary>
        /// <param name="settings">The settings.</param>
        public SqlCeDatabaseSettings(IStorageProviderSettings settings)
            : base(settings)
        {
        }
    }
}
