using System;

namespace Core.Controls.Api.Attributes
{
    /// <summary>
    /// Names the property that holds the stroke of a control, for the appearance adapters.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = false)]
    public sealed class StrokePropertyAttribute : Attribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="StrokePropertyAttribute"/> class.
        /// </summary>
        /// <param name="defaultProperty">The name of the stroke property.</param>
        /// <param name="properties">Other properties of the same kind.</param>
        public StrokePropertyAttribute(string defaultProperty, params string[] properties)
        {
            DefaultProperty = defaultProperty;
            Properties = properties ?? new string[0];
        }

        /// <summary>
        /// Gets the name of the stroke property.
        /// </summary>
        public string DefaultProperty { get; private set; }

        /// <summary>
        /// Gets the other properties of the same kind.
        /// </summary>
        public string[] Properties { get; private set; }
    }
}
