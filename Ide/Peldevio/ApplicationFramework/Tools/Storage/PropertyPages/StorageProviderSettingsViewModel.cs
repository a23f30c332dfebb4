namespace Peldevio.ApplicationFramework.Tools.Storage.PropertyPages;

using System.Collections.Generic;
using Peldevio.ApplicationFramework.Common.Data;
using Peldevio.ApplicationFramework.Storage.Settings;

/// <summary>
///     The ViewModel implementation for a storage provider instance.
/// </summary>
public class StorageProviderSettingsViewModel : NotifyPropertyChanged
{
    #region Fields

    /// <summary>
    ///     The StorageProviderSettings
    /// </summary>
    private readonly IStorageProviderSettings storageProviderSettings;

    #endregion

    #region Constructors and Destructors

    /// <summary>
    ///     Initializes a new instance of the <see cref="StorageProviderSettingsViewModel" /> class.
    /// </summary>
    /// <param name="storageProviderSettings">
    ///     The storage provider settings.
    /// </param>
    public StorageProviderSettingsViewModel(IStorageProviderSettings storageProviderSettings)
    {
        // The settings instance is kept by reference and not copied, so edits made through this
        // view model change the caller's object directly.
        this.storageProviderSettings = storageProviderSettings;
    }

    #endregion

    #region Public Properties and Indexers

    /// <summary>
    ///     Gets the StorageProviderSettings.
    /// </summary>
    public IStorageProviderSettings StorageProviderSettings
    {
        get
        {
            return this.storageProviderSettings;
        }
    }

    /// <summary>
    ///     Gets the list of storage instances' settings.
    /// </summary>
    public IEnumerable<IStorageProviderSetting> Settings
    {
        get
        {
            // Returned live from the settings object on each read, so a binding sees the current
            // collection and no separate copy is kept here.
            return this.storageProviderSettings.Settings;
        }
    }

    #endregion
}
