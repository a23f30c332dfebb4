using System;

namespace Peldevio.ApplicationFramework.Attributes
{
    /// <summary>
    /// Forces project serializer to serialize property.
    /// </summary>
    [AttributeUsage( AttributeTargets.Property )]
    public sealed class ForceProjectSerializationAttribute : Attribute
    {
        /// <summary>
        /// Constructor of ForceProjectSerialization class.
        /// </summary>
        public ForceProjectSerializationAttribute()
        {
        }
    }
}
