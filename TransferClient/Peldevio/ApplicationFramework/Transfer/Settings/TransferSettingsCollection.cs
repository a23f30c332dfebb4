/*
 * Holds TransferSetting elements keyed by Name, with lookup by position or by name. App copies
 * each Name and Value pair into a dictionary.
 */
using System.Configuration;

namespace Peldevio.ApplicationFramework.Transfer.Settings
{
    internal class TransferSettingsCollection : ConfigurationElementCollection 
    {
        protected override ConfigurationElement CreateNewElement()
        {
            return new TransferSetting();
        }

        protected override object GetElementKey(ConfigurationElement element)
        {
            return ((TransferSetting)element).Name;
        }

        public TransferSetting this[int index]
        {
            get
            {
                return (TransferSetting)BaseGet(index);
            }
        }

        /// <summary>
        /// The new modifier hides the base string indexer. BaseGet returns null when no element has
        /// this name, so callers must check the result.
        /// </summary>
        public new TransferSetting this[string name]
        {
            get
            {
                return (TransferSetting)BaseGet(name);
            }
        }
    }
}
