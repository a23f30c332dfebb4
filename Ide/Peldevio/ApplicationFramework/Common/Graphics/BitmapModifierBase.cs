/*
 * Runs every pixel of a BGRA32 bitmap through an abstract per-pixel hook that subclasses supply,
 * and reports whether any pixel was non-transparent. Process clears the shared needBitmap flag,
 * runs ProcessBitmap, and then returns the flag as modified. ProcessBitmapPixels sets that flag
 * while it visits the pixels. Modify converts any other pixel format to Bgra32, so each pixel fits
 * the four-byte ColorBgra layout that the pointer loop casts to.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Peldevio.ApplicationFramework.Common.Graphics
{
    internal abstract partial class BitmapModifierBase
    {
        /// <summary>
        /// Set by ProcessBitmapPixels and read by Process, and reset at each Process call, so calls
        /// on one instance must not overlap.
        /// </summary>
        private bool needBitmap;

        public BitmapSource Process(BitmapSource sourceBitmap, out bool modified)
        {
            // Reset first so a result from an earlier call cannot carry into this one.
            needBitmap = false;
            var changedBitmap = ProcessBitmap(sourceBitmap);

            modified = needBitmap;

            return changedBitmap;
        }

        private unsafe void ProcessBitmapPixels(byte* rawBitmapBytes, int cPixels)
        {
            byte* rawBitmap = rawBitmapBytes;

            for (int cAllPixelsCount = 0; cAllPixelsCount < cPixels; ++cAllPixelsCount)
            {
                // The pixel is accessed in place through the pointer, so ModifyPixel edits the
                // bitmap's own bytes.
                ColorBgra* whatToDo = (ColorBgra*)rawBitmap;

                // Alpha is tested before ModifyPixel runs, so the flag reflects the incoming
                // pixel, not the modified one.
                if (needBitmap == false && whatToDo->A != (Byte)0)
                {
                    needBitmap = true;
                }

                ModifyPixel(whatToDo);

                // Advances exactly four bytes per pixel, so the buffer must hold cPixels tightly
                // packed BGRA pixels with no gaps between rows.
                rawBitmap += ColorBgra.SizeOf;
            }
        }

        private BitmapSource Modify(BitmapSource sourceBitmap)
        {
            if (sourceBitmap.Format != PixelFormats.Bgra32)
            {
                // Uses a null palette and a zero alpha threshold. A bitmap already in Bgra32 is
                // returned unchanged.
                return new FormatConvertedBitmap(sourceBitmap, PixelFormats.Bgra32, null, 0);
            }

            return sourceBitmap;
        }

        protected abstract unsafe void ModifyPixel(ColorBgra* whatToDo);

        [Serializable]
        [StructLayout(LayoutKind.Explicit)]
        internal struct ColorBgra
        {
            [FieldOffset(0)]
#pragma warning disable SA1300
            public byte B;

            [FieldOffset(1)]
            public byte G;

            [FieldOffset(2)]
            public byte R;

            [FieldOffset(3)]
            public byte A;

            /// <summary>
            /// Overlays all four channel bytes, so on a little-endian machine it equals B + (G
            /// &lt;&lt; 8) + (R &lt;&lt; 16) + (A &lt;&lt; 24). NonSerialized leaves the byte
            /// fields to carry the value.
            /// </summary>
            [NonSerialized]
            [FieldOffset(0)]
            public uint uint32;
#pragma warning restore SA1300

            public static int SizeOf
            {
                get { return 4; }
            }

            public static unsafe explicit operator ColorBgra(Color color)
            {
                return ColorBgra.FromColor(color);
            }

            /// <summary>
            /// Comparing the packed word compares all four channels at once.
            /// </summary>
            public static bool operator ==(ColorBgra firstColor, ColorBgra secondColor)
            {
                return firstColor.uint32 == secondColor.uint32;
            }

            public static bool operator !=(ColorBgra firstColor, ColorBgra secondColor)
            {
                return (firstColor.uint32 == secondColor.uint32) == false;
            }

            public static unsafe bool operator ==(ColorBgra firstColor, ColorBgra* secondColor)
            {
                return firstColor.uint32 == secondColor->uint32;
            }

            public static unsafe bool operator !=(ColorBgra firstColor, ColorBgra* secondColor)
            {
                return (firstColor.uint32 == secondColor->uint32) == false;
            }

            public static unsafe bool operator ==(ColorBgra* firstColor, ColorBgra secondColor)
            {
                return firstColor->uint32 == secondColor.uint32;
            }

            public static unsafe bool operator !=(ColorBgra* firstColor, ColorBgra secondColor)
            {
                return (firstColor->uint32 == secondColor.uint32) == false;
            }

            public override bool Equals(object obj)
            {
                // Null and values of any other type are never equal to a ColorBgra.
                if (obj == null || obj.GetType() != typeof(ColorBgra))
                {
                    return false;
                }

                return (ColorBgra)obj == this;
            }

            public override int GetHashCode()
            {
                // The packed bits become the hash, so equal colors always hash alike.
                return (int)this.uint32;
            }

            public static unsafe ColorBgra FromColor(Color c)
            {
                ColorBgra result = default(ColorBgra);

                result.uint32 = ComposePixel(c.B, c.G, c.R, c.A);

                return result;
            }

            /// <summary>
            /// Example: B=1, G=2, R=3, A=255 gives 0xFF030201. Writing that value to uint32 puts B
            /// at byte 0 on little-endian hardware.
            /// </summary>
            private static unsafe uint ComposePixel(byte blueChanel, byte greenChanel, byte redChanel, byte alphaChanel)
            {
                return blueChanel + ((uint)greenChanel << 8) + ((uint)redChanel << 0x10) + ((uint)alphaChanel << 0x18);
            }

            public override string ToString()
            {
                return string.Format("B: {0}, G: {1}, R: {2}, A: {3}", this.B, this.G, this.R, this.A);
            }
        }
    }
}
