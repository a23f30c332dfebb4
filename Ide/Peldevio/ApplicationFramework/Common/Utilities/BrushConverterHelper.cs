/*
 * Extension methods convert a WPF Brush into a BrushCF and back. Both directions go through one
 * shared WPFToCFBrushConverter, which the private property creates on first use and keeps in a
 * static field.
 */
namespace Peldevio.ApplicationFramework.Common.Utilities
{
    using System.Globalization;
    using System.Windows.Media;
    using Peldevio.ApplicationFramework.Common.Graphics.Logic;
    using Peldevio.ApplicationFramework.Common.TypeConverters;

    public static class BrushConverterHelper
    {
        private static WPFToCFBrushConverter _wpfToCFBrushConverter;

        public static Graphics.Logic.BrushCF ConvertToBrushCF(this Brush brush)
                => (Graphics.Logic.BrushCF)WPFToCFBrushConverter.ConvertTo(brush, typeof(Graphics.Logic.BrushCF));

        /// <summary>
        /// Passes a null context and the current culture. The direct cast throws if the converter
        /// returns something that is not a Brush.
        /// </summary>
        public static Brush ConvertFromBrushCF(this BrushCF brushCF)
            => (Brush)WPFToCFBrushConverter.ConvertFrom(null, CultureInfo.CurrentCulture, brushCF);

        private static WPFToCFBrushConverter WPFToCFBrushConverter
        {
            get
            {
                // Created once, with a null constructor argument, and reused by every later call
                // in both directions.
                if (_wpfToCFBrushConverter == null)
                {
                    _wpfToCFBrushConverter = new WPFToCFBrushConverter(null);
                }
                return _wpfToCFBrushConverter;
            }
        }
    }
}
