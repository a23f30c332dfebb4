/*
 * A mutable key/value pair implementing the storage provider setting interface, which the project
 * settings copy constructor uses to rebuild each copied entry.
 */
using System;
using Core.Component.Api.ComponentModel;
using Peldevio.ApplicationFramework.Storage.Settings;

namespace Peldevio.ApplicationFramework.Tools.Storage;

public sealed class ProjectStorageProviderSetting : IStorageProviderSetting
{
    private string keyCore;
    private object valueCore;

    public ProjectStorageProviderSetting()
    {
    }

    public ProjectStorageProviderSetting(string key, object value)
    {
        Key = key;
        Value = value;
    }

    [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Nested)]
    public string Key
    {
        get => keyCore;
        set => keyCore = value;
    }

    /// <summary>
    /// The interface only reads Key; changing it needs the public setter.
    /// </summary>
    string IStorageProviderSetting.Key => Key;

    [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Nested)]
    public object Value
    {
        get => valueCore;
        set => valueCore = value;
    }

    object IStorageProviderSetting.Value
    {
        get => Value;
        set => Value = value;
    }

    /// <summary>
    /// This pair carries no display name or tooltip, so reading either through the interface throws
    /// NotSupportedException.
    /// </summary>
    string IStorageProviderSetting.DisplayName => throw new NotSupportedException();
    string IStorageProviderSetting.ToolTip => throw new NotSupportedException();
}
