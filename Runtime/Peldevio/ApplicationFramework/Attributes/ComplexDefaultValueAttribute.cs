using System;

namespace Peldevio.ApplicationFramework.Attributes
{
    /// <summary>
    /// Attribute specifying complex default value.
    /// </summary>
    public class ComplexDefaultValueAttribute : Attribute
    {
        /// <summary>
        /// Constructs new ComplexDefaultValueAttribute.
        /// </summary>
        public ComplexDefaultValueAttribute()
            : base()
        {
        }
    }
}
