/*
 * Describes one configured command as three string attributes kept in the base property bag. Id
 * and CommandType are required, and Arguments is optional. App copies CommandType and Arguments
 * into table rows.
 */
using System;
using System.Configuration;

namespace Peldevio.ApplicationFramework.Transfer.Settings
{
    internal class TransferDeploymentCommand : ConfigurationElement
    {
        /// <summary>
        /// The owning collection uses Id as the key for this element.
        /// </summary>
        [ConfigurationProperty("Id", DefaultValue = "",
        IsKey = true, IsRequired = true)]
        public String Id
        {
            get { return ((String)(base["Id"])); }
            set { base["Id"] = value; }
        }

        [ConfigurationProperty("CommandType", DefaultValue = "",
        IsKey = false, IsRequired = true)]
        public String CommandType
        {
            get { return ((String)(base["CommandType"])); }
            set { base["CommandType"] = value; }
        }

        /// <summary>
        /// When the attribute is absent, Arguments reads as an empty string rather than null.
        /// </summary>
        [ConfigurationProperty("Arguments", DefaultValue = "",
        IsKey = false, IsRequired = false)]
        public String Arguments
        {
            get { return ((String)(base["Arguments"])); }
            set { base["Arguments"] = value; }
        }
    }
}
