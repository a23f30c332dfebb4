/*
 * Maps the configuration section that App loads under the name TransferSettingsCollection. It
 * exposes three child collections: pre-transfer commands, transfer name and value settings, and
 * post-transfer commands. The pre and post lists share one collection type and differ only in
 * element name.
 */
using System.Configuration;


namespace Peldevio.ApplicationFramework.Transfer.Settings
{
    internal class TransferSettingsConfigSection : ConfigurationSection
    {
        /// <summary>
        /// Each getter casts the base indexer value stored under its attribute name.
        /// </summary>
        [ConfigurationProperty("PreTransferSettings")]
        public PreAndPostTransferSettings PreTransferSettingsItems
        {
            get { return (PreAndPostTransferSettings)this["PreTransferSettings"]; }
        }

        [ConfigurationProperty("TransferSettings")]
        public TransferSettingsCollection TransferSettingItems
        {
            get { return (TransferSettingsCollection)this["TransferSettings"]; }
        }

        [ConfigurationProperty("PostTransferSettings")]
        public PreAndPostTransferSettings PostTransferSettingsItems
        {
            get { return (PreAndPostTransferSettings)this["PostTransferSettings"]; }
        }
    }
}
