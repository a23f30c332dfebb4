using System;

namespace Peldevio.ApplicationFramework.Attributes
{
    /// <summary>
    /// Indicates whether the property is supported on a Screen Editor line by a KeyPanel Device
    /// </summary>
    /// <remarks>
    /// <para>
    /// The KeyPanelIsSupported attribute is used to specify whether the property is supported by a KeyPanel.
    /// </para>
    /// </remarks>
    public class KeyPanelIsSupportedAttribute : Attribute
    {
        /// <summary>
        /// Default Constructor of the KeyPanelIsSupportedAttribute class.
        /// </summary>
        public KeyPanelIsSupportedAttribute()
        {
        }

        /// <summary>
        /// Constructor of the KeyPanelIsSupportedAttribute class.
        /// </summary>
        /// <param name="keyPanelIsSupported">Value of whether the property is supported on a KeyPanel Screen Editor Line</param>
        /// <param name="valueWhenNotSupported">Value of the property when it is not supported.</param>
        public KeyPanelIsSupportedAttribute( bool keyPanelIsSupported, object valueWhenNotSupported )
        {
            // The parameterless constructor leaves this false and ValueWhenNotSupported null,
            // unless they are set as named arguments.
            this.KeyPanelIsSupported = keyPanelIsSupported;
            // Typed as object, so the value must be a constant allowed in attribute arguments and
            // is not checked against the property's type.
            this.ValueWhenNotSupported = valueWhenNotSupported;
        }

        /// <summary>
        /// Gets or sets a value that indicates whether the property is supported on a KeyPanel Screen Editor Line
        /// </summary>
        public bool KeyPanelIsSupported { get; set; }

        /// <summary>
        /// Gets or sets the Value of the property when it is not supported.
        /// </summary>
        public object ValueWhenNotSupported { get; set; }
    }
}
