/*
 * Base settings for a project storage provider: a display name plus a mutable list of individual
 * settings, which the interface exposes only as an enumerable. One constructor appends the given
 * settings to a fresh list. The other copies another provider's settings entry by entry into
 * key/value pairs.
 */
using System.Collections.Generic;
using Core.Component.Api.ComponentModel;
using Peldevio.ApplicationFramework.Storage.Settings;

namespace Peldevio.ApplicationFramework.Tools.Storage;

public class ProjectStorageProviderSettings : IStorageProviderSettings
{
    private string displayName;
    private List<IStorageProviderSetting> settings;

    public ProjectStorageProviderSettings()
        : this(default, default)
    {
    }

    public ProjectStorageProviderSettings(string displayName, IEnumerable<IStorageProviderSetting> settings)
    {
        DisplayName = displayName;

        // Settings is still null at this point in construction, so a new list is always created; a
        // null settings argument leaves the list empty rather than null.
        if (Settings == default)
        {
            Settings = [];
        }

        if (settings != default)
        {
            Settings.AddRange(settings);
        }
    }

    /// <summary>
    /// A null source or a null source Settings makes this throw; only key and value survive the
    /// copy, since each entry is rebuilt as a ProjectStorageProviderSetting.
    /// </summary>
    public ProjectStorageProviderSettings(IStorageProviderSettings storageProviderSettings)
    {
        DisplayName = storageProviderSettings.DisplayName;
        Settings = [];
        foreach (IStorageProviderSetting setting in storageProviderSettings.Settings)
        {
            Settings.Add(new ProjectStorageProviderSetting(setting.Key, setting.Value));
        }
    }

    string IStorageProviderSettings.DisplayName => DisplayName;

    [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Nested)]
    public string DisplayName
    {
        get => displayName;
        set => displayName = value;
    }

    IEnumerable<IStorageProviderSetting> IStorageProviderSettings.Settings => Settings;

    /// <summary>
    /// The setter accepts any list, including null, and the interface Settings then returns that
    /// same reference.
    /// </summary>
    [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Nested)]
    public List<IStorageProviderSetting> Settings
    {
        get => settings;
        set => settings = value;
    }
}
