using System;

namespace Peldevio.ApplicationFramework.Attributes
{
    /// <summary>
    /// When a NoAction specifier is used on a Class, design-time tools should 
    /// not recommend that it be included when generating DataItems required for an instance of this class.  
    /// Compare ActionAttribute
    /// </summary>
    /// <remarks>This attribute specifies that the class is not required when generating DataItems.  
    /// </remarks>
    [AttributeUsage( AttributeTargets.Class )]
    public sealed class NoActionAttribute : Attribute
    {
        /// <overloads>Creates a new NoActionAttribute.</overloads>
        /// <summary>Creates a new NoActionAttribute with the default value.</summary>
        public NoActionAttribute()
        {
        }
    }
}
