using System;

namespace Peldevio.ApplicationFramework.Attributes
{
    /// <summary>
    /// Marks a property that holds the name of a data connection; the named property of the same
    /// object holds the connection's type.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, Inherited = true, AllowMultiple = false)]
    public sealed class DataConnectionNameAttribute : Attribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DataConnectionNameAttribute"/> class.
        /// </summary>
        /// <param name="dataConnectionTypePropertyName">The property holding the connection's type.</param>
        public DataConnectionNameAttribute(string dataConnectionTypePropertyName)
        {
            DataConnectionTypePropertyName = dataConnectionTypePropertyName;
        }

        /// <summary>
        /// Gets the name of the property holding the connection's type.
        /// </summary>
        public string DataConnectionTypePropertyName { get; private set; }
    }
}
