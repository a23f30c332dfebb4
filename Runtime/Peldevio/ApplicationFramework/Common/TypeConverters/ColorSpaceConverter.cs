using System;
using System.Drawing;

namespace Peldevio.ApplicationFramework.Common.TypeConverters
{
    /// <summary>
    /// A colour as hue (0-360), saturation and luminance (0-1).
    /// </summary>
    public class HSL
    {
        public double Hue { get; set; }

        public double Saturation { get; set; }

        public double Luminance { get; set; }
    }

    /// <summary>
    /// A colour as red, green and blue channels (0-255).
    /// </summary>
    public class RGB
    {
        public int Red { get; set; }

        public int Green { get; set; }

        public int Blue { get; set; }
    }

    /// <summary>
    /// Converts colours between RGB and HSL, e.g. to derive the light and dark shades of a bevel.
    /// </summary>
    public class ColorSpaceConverter
    {
        public static HSL RGBtoHSL(int red, int green, int blue)
        {
            double r = red / 255d;
            double g = green / 255d;
            double b = blue / 255d;
            double max = Math.Max(r, Math.Max(g, b));
            double min = Math.Min(r, Math.Min(g, b));
            double delta = max - min;
            var hsl = new HSL { Luminance = (max + min) / 2 };
            if (delta == 0)
            {
                return hsl;
            }

            hsl.Saturation = hsl.Luminance < 0.5 ? delta / (max + min) : delta / (2 - max - min);
            double hue = max == r ? (g - b) / delta + (g < b ? 6 : 0) : max == g ? (b - r) / delta + 2 : (r - g) / delta + 4;
            hsl.Hue = hue * 60;
            return hsl;
        }

        public static RGB HSLtoRGB(double hue, double saturation, double luminance)
        {
            saturation = Clamp(saturation);
            luminance = Clamp(luminance);
            if (saturation == 0)
            {
                int grey = (int)Math.Round(luminance * 255);
                return new RGB { Red = grey, Green = grey, Blue = grey };
            }

            double q = luminance < 0.5 ? luminance * (1 + saturation) : luminance + saturation - luminance * saturation;
            double p = 2 * luminance - q;
            double h = (((hue % 360) + 360) % 360) / 360;
            return new RGB
            {
                Red = (int)Math.Round(HueToChannel(p, q, h + 1d / 3) * 255),
                Green = (int)Math.Round(HueToChannel(p, q, h) * 255),
                Blue = (int)Math.Round(HueToChannel(p, q, h - 1d / 3) * 255)
            };
        }

        /// <summary>
        /// The colour with its luminance raised and lowered by the given variation (0-1).
        /// </summary>
        public static void GetLightAndDarkColorVariations(Color color, double luminanceVariation, out Color lightColor, out Color darkColor)
        {
            HSL hsl = RGBtoHSL(color.R, color.G, color.B);
            lightColor = FromHSL(hsl.Hue, hsl.Saturation, hsl.Luminance + luminanceVariation);
            darkColor = FromHSL(hsl.Hue, hsl.Saturation, hsl.Luminance - luminanceVariation);
        }

        private static Color FromHSL(double hue, double saturation, double luminance)
        {
            RGB rgb = HSLtoRGB(hue, saturation, luminance);
            return Color.FromArgb(rgb.Red, rgb.Green, rgb.Blue);
        }

        private static double HueToChannel(double p, double q, double t)
        {
            if (t < 0)
            {
                t += 1;
            }

            if (t > 1)
            {
                t -= 1;
            }

            if (t < 1d / 6)
            {
                return p + (q - p) * 6 * t;
            }

            if (t < 1d / 2)
            {
                return q;
            }

            if (t < 2d / 3)
            {
                return p + (q - p) * (2d / 3 - t) * 6;
            }

            return p;
        }

        private static double Clamp(double value)
        {
            return Math.Max(0, Math.Min(1, value));
        }
    }
}
