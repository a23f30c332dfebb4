using System;

namespace Core.Controls.Api.Attributes
{
    /// <summary>
    /// Names the property that holds the effects of a control, for the appearance adapters.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = false)]
    public sealed class EffectsPropertyAttribute : Attribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="EffectsPropertyAttribute"/> class.
        /// </summary>
        /// <param name="defaultProperty">The name of the effects property.</param>
        /// <param name="properties">Other properties of the same kind.</param>
        public EffectsPropertyAttribute(string defaultProperty, params string[] properties)
        {
            DefaultProperty = defaultProperty;
            Properties = properties ?? new string[0];
        }

        /// <summary>
        /// Gets the name of the effects property.
        /// </summary>
        public string DefaultProperty { get; private set; }

        /// <summary>
        /// Gets the other properties of the same kind.
        /// </summary>
        public string[] Properties { get; private set; }
    }
}
