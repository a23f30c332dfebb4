namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Interface defining the On Screen Keyboard Size Properties
    /// </summary>
    public interface IOnScreenKeyboardSizeProperties
    {
        /// <summary>
        /// Indicates whether keyboard customization is enabled
        /// </summary>
        bool EnableAlphaNumericCustomization { get; set; }

        /// <summary>
        /// Indicates whether a key's width or height will be scaled
        /// </summary>
        bool AlphaNumericWidthScalingSelected { get; set; }

        /// <summary>
        /// Holds the scaling factor in percentage (%)
        /// </summary>
        int AlphaNumericScalingValue { get; set; }

        /// <summary>
        /// Indicates whether keyboard customization is enabled
        /// </summary>
        bool EnableNumericCustomization { get; set; }

        /// <summary>
        /// Indicates whether a key's width or height 
        /// will be scaled
        /// </summary>
        bool NumericWidthScalingSelected { get; set; }

        /// <summary>
        /// Holds the scaling factor in percentage (%)
        /// </summary>
        int NumericScalingValue { get; set; }

        /// <summary>
        /// Converts all information to a OnScreenKeyboard
        /// Command.
        /// </summary>
        /// <returns>
        /// A customization command string for alpha,
        /// numeric, and arrow sizing.
        /// </returns>
        string ToCommandString();
    }
}
