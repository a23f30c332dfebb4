namespace Storage.Settings
{
    /// <summary>
    /// Storage provider setting details
    /// </summary>
    public interface IStorageProviderSetting
    {
        /// <summary>
        /// The settings key
        /// </summary>
        string Key { get; }

        /// <summary>
        /// The settings value
        /// </summary>
        object Value { get; set; }

        /// <summary>
        /// Display name to use (for settings in UI)
        /// </summary>
        string DisplayName { get; }

        /// <summary>
        /// Tool tip to use (for settings in UI)
        /// </summary>
        string ToolTip { get; }
    }
}
