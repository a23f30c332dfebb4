/*
 * Reads one list of TransferDeploymentCommand elements from configuration, keyed by Id.
 * TransferSettingsConfigSection uses it for both the pre-transfer and the post-transfer command
 * lists, and App iterates them into tables.
 */
using System.Configuration;


namespace Peldevio.ApplicationFramework.Transfer.Settings
{
    internal class PreAndPostTransferSettings : ConfigurationElementCollection 
    {
        protected override ConfigurationElement CreateNewElement()
        {
            return new TransferDeploymentCommand();
        }

        protected override object GetElementKey(ConfigurationElement element)
        {
            return ((TransferDeploymentCommand)element).Id;
        }

        public TransferDeploymentCommand this[int index]
        {
            get
            {
                // An index outside 0 to Count-1 makes BaseGet throw instead of returning null.
                return (TransferDeploymentCommand)BaseGet(index);
            }
        }
    
    }
}
