using Peldevio.ApplicationFramework.Interfaces;
using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters.Helpers
{
    /// <summary>
    /// Helper class for calculations related to fonts
    /// </summary>
    public static class FontHelper
    {
        #region Members

        /// <summary>
        /// Keyed by font size; no method shown here reads it.
        /// </summary>
        private static readonly Dictionary<int, double> FontNameAdjustmentFactor = MakeDictionary();

        #endregion


        #region Methods

        /// <summary>
        /// Converts from size of Information Designer Font to Integrated Experion font.
        /// Depends on the font size value.
        /// </summary>
        /// <param name="fontHolder">Holder of x Font properties</param>
        /// <param name="scaleFactorY">The current scale factor in the Y axis</param>
        /// <returns>Font size to be used by surface tool</returns>
        public static double IdToIxFontSize(FontHolder fontHolder, double scaleFactorY)
        {
            // Sizes are scaled by 4/3, and results above 6 are reduced by one. For example 12
            // becomes 16 then 15, while 3 becomes 4 and stays 4. The scaleFactorY argument is not
            // used.
            const int MaxFontSize = 6;

            var fontSize = fontHolder.FontSize * 4 / 3;

            return fontSize > MaxFontSize ? fontSize - 1 : fontSize;
        }

        /// <summary>
        /// It helps to compensate this controls shorter than in Information Designer
        /// </summary>
        /// <param name="scaleY"></param>
        /// <returns>Auxiliary Width</returns>
        public static int ControlWidthCorrectionDependentOnScale(double scaleY)
        {
            const int AddPixelsWidth = 3;

            var auxiliaryWidth = 0;

            // Scale factors below 1.2 add 3 pixels of width; 1.2 and above add none.
            if (scaleY < 1.2)
            {
                auxiliaryWidth = AddPixelsWidth;
            }

            return auxiliaryWidth;
        }

        public static int GetTextAuxiliaryWidth(IFontInfo fontInfo)
        {
            var coefficientCorrectionLength = 5;

            // Bold or italic fonts up to size 18 get 7 instead of 5; larger fonts always get 5.
            if (fontInfo.FontSize <= 18 && (fontInfo.Bold || fontInfo.Italic))
            {
                coefficientCorrectionLength = 7;
            }

            return coefficientCorrectionLength;
        }

        /// <summary>
        /// Creates the translation dictionary
        /// </summary>
        /// <returns></returns>
        private static Dictionary<int, double> MakeDictionary()
        {
            return new Dictionary<int, double>
            {
                { 5, 1.5 },
                { 6, 1.25 },
                { 7, 1.125 },
                { 12, 1.0625 },
                { 14, 1.1875 }
            };
        }

        #endregion
    }
}
