using System;

namespace Peldevio.ApplicationFramework.Attributes
{
    /// <summary>
    /// Custom attribute that indicates the order of properties on the serialization and the property grid.
    /// </summary>
    [AttributeUsage( AttributeTargets.Property | AttributeTargets.Method, AllowMultiple = false, Inherited = true)]
    public class PeldevioPropertyOrderAttribute : Attribute
    {
        /// <summary>
        /// Sets the default order
        /// </summary>
        public PeldevioPropertyOrderAttribute( int order )
        {
            // Any int is accepted, including negatives and duplicates; ordering among equal values
            // depends on the reader.
            Order = order;
        }

        /// <summary>
        /// Gets the order of the property
        /// </summary>
        public int Order { get; private set; }
    }
}
