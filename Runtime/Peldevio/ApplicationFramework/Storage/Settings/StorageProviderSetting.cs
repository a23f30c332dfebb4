using System.Diagnostics.CodeAnalysis;

namespace Peldevio.ApplicationFramework.Storage.Settings
{
    /// <summary>
    /// Represents a setting for a StorageProvider.
    /// </summary>
    public sealed class StorageProviderSetting : IStorageProviderSetting
    {
        /// <summary>
        /// Only Value can change after construction; key, display name and tool tip are fixed by
        /// the constructor because their setters are private.
        /// </summary>
        private string key;
        private object value;
        private string displayName;
        private string toolTip;

        /// <param name="key">The key of this setting. It must be unique for a StorageProvider.</param>
        /// <param name="value">The value of this setting.</param>
        /// <param name="displayName">The name to display in the UI for this setting.</param>
        /// <param name="toolTip">The tool tip for this setting.</param>
        public StorageProviderSetting(string key, object value, string displayName, string toolTip)
        {
            Key = key;
            // The field is assigned directly because the parameter named value hides the field, so
            // "this." is what selects the field here.
            this.value = value;
            DisplayName = displayName;
            ToolTip = toolTip;
        }

        /// <summary>
        /// Gets the key, which is unique for a StorageProvider.
        /// </summary>
        /// <value>The key.</value>
        public string Key
        {
            get { return key; }
            private set { key = value; }
        }

        /// <summary>
        /// Gets or sets the value of this setting.
        /// </summary>
        /// <value>The value.</value>
        public object Value
        {
            // Inside a property the name value in a getter refers to the field, while in the
            // setter it refers to the incoming argument; hence the "this." on the next line.
            get { return value; }
            set { this.value = value; }
        }

        /// <summary>
        /// Gets the display name which is the name to display in the UI for this setting.
        /// </summary>
        /// <value>The name to display this setting in the UI.</value>
        public string DisplayName
        {
            get { return displayName; }
            private set { displayName = value; }
        }

        /// <summary>
        /// Gets the tool tip for this setting, which gives additional information about the purpose of the setting to the user.
        /// </summary>
        /// <value>The tool tip.</value>
        public string ToolTip
        {
            get { return toolTip; }
            private set { toolTip = value; }
        }
    }
}
