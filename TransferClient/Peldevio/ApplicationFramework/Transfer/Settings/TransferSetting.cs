using System;
using System.Configuration;

namespace Peldevio.ApplicationFramework.Transfer.Settings
{
    /// <summary>
    /// One transfer setting; the app adds Name and Value to its settings dictionary.
    /// </summary>
    internal class TransferSetting : ConfigurationElement
    {
        [ConfigurationProperty("Name", DefaultValue = "",
        IsKey = true, IsRequired = true)]
        public String Name
        {
            get { return ((String)(base["Name"])); }
            set { base["Name"] = value; }
        }

        [ConfigurationProperty("Value", DefaultValue = "",
        IsKey = false, IsRequired = false)]
        public String Value
        {
            get { return ((String)(base["Value"])); }
            set { base["Value"] = value; }
        }
    }
}
