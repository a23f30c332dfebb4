using System.Globalization;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Common.Keyboard
{
    public class OnScreenKeyboardSizeProperties : IOnScreenKeyboardSizeProperties
    {
        /// <summary>
        /// Gets or sets whether or not sizing is enabled on the alphanumeric on-screen keyboard
        /// </summary>
        public bool EnableAlphaNumericCustomization { get; set; }

        /// <summary>
        /// Gets or sets whether or not alphanumeric on-screen keyboard is scaled by width or height
        /// </summary>
        public bool AlphaNumericWidthScalingSelected { get; set; }

        /// <summary>
        /// Gets or sets the alphanumeric on-screen keyboard scaling value
        /// </summary>
        public int AlphaNumericScalingValue { get; set; }

        /// <summary>
        /// Gets or sets whether or not sizing is enabled on the numeric on-screen keyboard
        /// </summary>
        public bool EnableNumericCustomization { get; set; }

        /// <summary>
        /// Gets or sets whether or not numberic on-screen keyboard is scalled by width or height
        /// </summary>
        public bool NumericWidthScalingSelected { get; set; }

        /// <summary>
        /// Gets or sets the numeric on-screen keyboard scaling value
        /// </summary>
        public int NumericScalingValue { get; set; }

        /// <summary>
        /// Default OnScreenKeyboardSizeProperties Constructor
        /// </summary>
        public OnScreenKeyboardSizeProperties()
        {
            AlphaNumericWidthScalingSelected = true;
            NumericScalingValue = 50;
            AlphaNumericScalingValue = 100;
        }

        /// <summary>
        /// OnScreenKeyboardSizeProperties Constructor
        /// </summary>
        public OnScreenKeyboardSizeProperties(bool enableAlphaNumericCustomization, bool alphaNumericWidthScalingSelected, int alphaNumericScalingValue, bool enableNumericCustomization, bool numericWidthScalingSelected, int numericScalingValue)
        {
            EnableAlphaNumericCustomization = enableAlphaNumericCustomization;
            AlphaNumericWidthScalingSelected = alphaNumericWidthScalingSelected;
            AlphaNumericScalingValue = alphaNumericScalingValue;
            EnableNumericCustomization = enableNumericCustomization;
            NumericWidthScalingSelected = numericWidthScalingSelected;
            NumericScalingValue = numericScalingValue;
        }

        /// <summary>
        /// Converts this OnScreenKeyboardSizeProperties instance into a command string.  Used when sending IPC commands.
        /// </summary>
        /// <returns>A formatted command string describing this instance</returns>
        public string ToCommandString()
        {
            return string.Format(CultureInfo.InvariantCulture,
                                 "{0} enableAlphaNumericCustomization={1} alphaNumericWidthScalingSelected={2} alphaNumericScalingValue={3} enableNumericCustomization={4} numericWidthScalingSelected={5} numericScalingValue={6}",
                                 GetType().Name,
                                 EnableAlphaNumericCustomization.ToString().ToLower(),
                                 AlphaNumericWidthScalingSelected.ToString().ToLower(),
                                 AlphaNumericScalingValue.ToString(),
                                 EnableNumericCustomization.ToString().ToLower(),
                                 NumericWidthScalingSelected.ToString().ToLower(),
                                 NumericScalingValue.ToString());
        }
    }
}
