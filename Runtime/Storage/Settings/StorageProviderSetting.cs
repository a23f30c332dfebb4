namespace Storage.Settings
{
    /// <summary>
    /// Stores, recalls and commits storage provider settings.
    /// </summary>
    public sealed class StorageProviderSetting : IStorageProviderSetting
    {
        private readonly string m_Key;
        private object m_Value;
        private readonly string m_DisplayName;
        private readonly string m_ToolTip;
        
        /// <summary>
        /// Initializes a new storage provider setting.
        /// </summary>
        /// <param name="key">The setting key.</param>
        /// <param name="value">The setting value.</param>
        /// <param name="displayName">The setting display name.</param>
        /// <param name="toolTip">The setting tooltip.</param>
        public StorageProviderSetting(string key, object value, string displayName, string toolTip)
        {
            this.m_Key = key;
            this.Value = value;
            this.m_DisplayName = displayName;
            this.m_ToolTip = toolTip;
        }

        /// <summary>
        /// Gets the setting key.
        /// </summary>
        public string Key
        {
            get { return this.m_Key; }
        }

        /// <summary>
        /// Gets or sets the setting value.
        /// </summary>
        public object Value
        {
            get { return this.m_Value; }
            set { this.m_Value = value; }
        }

        /// <summary>
        /// Gets the Setting display name.
        /// </summary>
        public string DisplayName
        {
            get { return this.m_DisplayName; }
        }

        /// <summary>
        /// Gets the setting toolTip.
        /// </summary>
        public string ToolTip
        {
            get { return this.m_ToolTip; }
        }
    }
}
