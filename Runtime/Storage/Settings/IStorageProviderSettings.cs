using System.Collections.Generic;

namespace Storage.Settings
{
    /// <summary>
    /// Storage provider settings
    /// <remarks>Not mandatory, but should be used by UI</remarks>
    /// <para>Wanted: a key value pairing set of settings, where each key can be any type, providing a display name/item cast to type... but where does one then place the storage item type?... </para>
    /// </summary>
    public interface IStorageProviderSettings
    {
        /// <summary>
        /// Display name 
        /// </summary>
        string DisplayName { get; }

        /// <summary>
        /// The settings 
        /// </summary>
        IEnumerable<IStorageProviderSetting> Settings { get; }
    }
}
