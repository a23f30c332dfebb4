using System;

namespace Core.Controls.Api.Attributes
{
    /// <summary>
    /// Tells which effects (shadow, bevel) the effects property page offers for a control.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = false)]
    public sealed class SupportEffectsPropertyAttribute : Attribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SupportEffectsPropertyAttribute"/> class.
        /// </summary>
        public SupportEffectsPropertyAttribute(bool supportShadow, bool supportBevel)
        {
            SupportShadow = supportShadow;
            SupportBevel = supportBevel;
        }

        /// <summary>
        /// Gets whether the control supports a shadow.
        /// </summary>
        public bool SupportShadow { get; private set; }

        /// <summary>
        /// Gets whether the control supports a bevel.
        /// </summary>
        public bool SupportBevel { get; private set; }
    }
}
