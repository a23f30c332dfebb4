/*
 * Marks a property with a required protocol version and a description, both fixed at construction
 * and exposed read-only.
 */
namespace Transfer.Attributes
{
    using System;

    [AttributeUsageAttribute(AttributeTargets.Property)]
    public class RequiredProtocolVersionAttribute : Attribute
    {
        private readonly Version version;
        private readonly string description;

        public RequiredProtocolVersionAttribute(string requiredVersion, string description)
        {
            // new Version(string) throws on null or malformed text, so a bad string fails when the
            // attribute is instantiated.
            this.version = new Version(requiredVersion);
            this.description = description;
        }

        /// <summary>
        /// Gets the version.
        /// </summary>
        public Version Version
        {
            get { return this.version; }
        }

        public string Description
        {
            get
            {
                return this.description;
            }
        }
    }
}
