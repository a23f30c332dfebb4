/*
 * Holds settings for a storage provider whose data lives under a local root directory, adding a
 * root path, a max-size check flag and two location flags to the general project provider
 * settings. Constructors take values directly or copy from another locally hosted settings object.
 * That copy brings over the display name, settings, root directory and size-check flag, but the
 * two location flags start false. Interface members forward to the public properties, so both
 * views read and write the same fields.
 */
using System.Collections.Generic;
using Core.Component.Api.ComponentModel;
using Peldevio.ApplicationFramework.Storage.Settings;

namespace Peldevio.ApplicationFramework.Tools.Storage;

public sealed class LocallyHostedProjectStorageProviderSettings :
    ProjectStorageProviderSettings, ILocallyHostedStorageProviderSettings
{
    private string rootDirectoryCore;
    private bool checkMaxSizeCore;
    private bool storageLocationIsSdCard;
    private bool locationHasBeenChoosenBeforeTransfer;


    /// <summary>
    /// Passes null display name and settings to the base, which then starts with an empty settings
    /// list rather than null.
    /// </summary>
    public LocallyHostedProjectStorageProviderSettings()
        : base(default, default)
    {
    }

    public LocallyHostedProjectStorageProviderSettings(string displayName,
        IEnumerable<IStorageProviderSetting> settings, string rootDirectory, bool checkMaxSize) : base(
        displayName, settings)
    {
        RootDirectory = rootDirectory;
        CheckMaxSize = checkMaxSize;
    }

    /// <summary>
    /// Same as the four-argument constructor with CheckMaxSize set to false.
    /// </summary>
    public LocallyHostedProjectStorageProviderSettings(string displayName,
        IEnumerable<IStorageProviderSetting> settings, string rootDirectory) : this(displayName, settings,
        rootDirectory, false)
    {
    }

    /// <summary>
    /// The base copy constructor rebuilds each source setting as a new key/value entry, so this
    /// object owns its own settings list.
    /// </summary>
    public LocallyHostedProjectStorageProviderSettings(ILocallyHostedStorageProviderSettings
        localStorageProviderSettings)
        : base(localStorageProviderSettings)
    {
        RootDirectory = localStorageProviderSettings.RootDirectory;
        CheckMaxSize = localStorageProviderSettings.CheckMaxSize;
    }


    [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Nested)]
    public string RootDirectory
    {
        get => rootDirectoryCore;
        set => rootDirectoryCore = value;
    }

    string ILocallyHostedStorageProviderSettings.RootDirectory
    {
        get => RootDirectory;
        set => RootDirectory = value;
    }

    [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Nested)]
    public bool CheckMaxSize
    {
        get => checkMaxSizeCore;
        set => checkMaxSizeCore = value;
    }

    bool ILocallyHostedStorageProviderSettings.CheckMaxSize
    {
        get => CheckMaxSize;
        set => CheckMaxSize = value;
    }

    public bool StorageLocationIsSdCard
    {
        get => storageLocationIsSdCard;
        set => storageLocationIsSdCard = value;
    }

    public bool LocationHasBeenChoosenBeforeTransfer
    {
        get => locationHasBeenChoosenBeforeTransfer;
        set => locationHasBeenChoosenBeforeTransfer = value;
    }

    /// <summary>
    /// True when the root directory contains a resolved marker string; Contains is called directly
    /// on RootDirectory, so a null root makes this throw.
    /// </summary>
    public bool RootDirectoryContainsStorageCard => RootDirectory.Contains(StringResolver.Resolve("", 59714));
}
