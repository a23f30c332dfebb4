using System;

namespace Peldevio.ApplicationFramework.Attributes
{
    /// <summary>
    /// Indicates that the Class should be ignored by the Serialization engine. 
    /// </summary>
    [AttributeUsage( AttributeTargets.Class )]
    public sealed class IgnoreSerializationAttribute : Attribute
    {
        ///<summary>
        /// The Empty IgnoreSerializationAttribute
        ///</summary>
        public static readonly IgnoreSerializationAttribute Empty = new IgnoreSerializationAttribute();

        /// <summary>
        /// Determines whether the specified object matches this instance.
        /// </summary>
        /// <param name="obj">Object that is compared with IgnoreSerializationAttribute instance.</param>
        /// <returns>'true' if the object is an IgnoreSerializationAttribute, otherwise false will be returned.</returns>
        public override bool Match( object obj )
        {
            // Match is routed to Equals, so any IgnoreSerializationAttribute, including Empty,
            // matches any other.
            return Equals( obj );
        }

        /// <summary>
        /// Compares '==' operator for two IgnoreSerialization objects.
        /// </summary>
        /// <param name="obj">Object that is compared with IgnoreSerializationAttribute instance.</param>
        /// <returns>True if object to compare is IgnoreSerialization object</returns>
        public override bool Equals( object obj )
        {
            // All instances are treated as equal because the attribute carries no state; a null or
            // foreign object returns false.
            if ( obj is IgnoreSerializationAttribute )
                return true;

            return false;
        }

        /// <summary>
        /// Gets hash code of this instance.
        /// </summary>
        /// <returns>HashCode of the IgnoreSerializationAttribute instance.</returns>
        public override int GetHashCode()
        {
            // A constant hash keeps GetHashCode consistent with Equals, since every instance
            // compares equal.
            return 0;
        }
    }
}
