using System;

namespace Peldevio.ApplicationFramework.Attributes
{
    /// <summary>
    /// Indicates that the property is cleared on deserialization.
    /// </summary>
    [AttributeUsage( AttributeTargets.Property )]
    public class ClearOnDeserializationAttribute : Attribute
    {
        /// <summary>
        /// Constructor of ClearOnDeserializationAttribute class.
        /// </summary>
        public ClearOnDeserializationAttribute()
        {
        }
    }
}
