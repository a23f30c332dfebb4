using System;

namespace Core.Controls.Api.Attributes
{
    /// <summary>
    /// Names the property that holds the fill of a control, for the appearance adapters.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = false)]
    public sealed class FillPropertyAttribute : Attribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FillPropertyAttribute"/> class.
        /// </summary>
        /// <param name="defaultProperty">The name of the fill property.</param>
        /// <param name="properties">Other properties of the same kind.</param>
        public FillPropertyAttribute(string defaultProperty, params string[] properties)
        {
            DefaultProperty = defaultProperty;
            Properties = properties ?? new string[0];
        }

        /// <summary>
        /// Gets the name of the fill property.
        /// </summary>
        public string DefaultProperty { get; private set; }

        /// <summary>
        /// Gets the other properties of the same kind.
        /// </summary>
        public string[] Properties { get; private set; }
    }
}
