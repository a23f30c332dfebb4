using System;

namespace Peldevio.ApplicationFramework.Attributes
{
    /// <summary>
    /// Marks the text property of a control that shows one of several texts; names the property
    /// that holds the control's string interval mapper.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, Inherited = true, AllowMultiple = false)]
    public sealed class MultiTextPropertyAttribute : Attribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MultiTextPropertyAttribute"/> class.
        /// </summary>
        /// <param name="stringIntervalMapperName">The name of the string interval mapper property.</param>
        public MultiTextPropertyAttribute(string stringIntervalMapperName)
        {
            StringIntervalMapperName = stringIntervalMapperName;
        }

        /// <summary>
        /// Gets the name of the string interval mapper property.
        /// </summary>
        public string StringIntervalMapperName { get; private set; }
    }
}
