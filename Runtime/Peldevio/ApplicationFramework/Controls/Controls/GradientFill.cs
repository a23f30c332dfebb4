/*
 * Paints colour gradients onto a Graphics, either filling a rectangle or an ellipse, and picks a
 * drawing route by platform. Rectangle is the entry point for rectangles. On Windows CE it hands
 * the whole fill to the native GradientFillRect in graphicsce.dll. Elsewhere it maps each
 * FillDirection onto one or two calls of GradientFillByAPI, which renders a single gradient strip
 * into a small bitmap through FillStrip and then stamps that strip repeatedly under a clip of the
 * target rectangle. Ellipse reuses Rectangle on an offscreen bitmap and copies only the columns
 * that fall inside the ellipse.
 */
using System;
using System.Runtime.InteropServices;
using System.Drawing;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Controls.Controls
{
    /// <summary>
    /// Every member is static and keeps no state between calls; the only lasting effect beyond the
    /// drawn pixels is the clip left on the Graphics passed in.
    /// </summary>
    public sealed class GradientFill
    {
        private enum gradientmodes
        {
            Rectangle = 0,
            Horizontal,
            Vertical,
            DiagonalBackward,
            DiagonalForward,
            Triangle,
            Horizontal1Upper,
            Vertical1Right,
            Horizontal1Lower,
            Vertical1Left,
            Ellipse,
        }

        /// <summary>
        /// Native rectangle handed to GradientFillRect by reference; right and bottom are copied
        /// from Rectangle.Right and Bottom, which are X + Width and Y + Height, so they lie one
        /// past the last pixel.
        /// </summary>
        struct RECT
        {
            public int left;
            public int top;
            public int right;
            public int bottom;
        }

        [DllImport("graphicsce.dll", EntryPoint = "GradientFillRect", SetLastError = false)]
        extern static void GradientFillRect(IntPtr hdc, ref RECT pRect, int startColor, int endColor, int mode);

        /// <summary>
        /// Fills the ellipse inscribed in (x, y, width, height) with the same gradient Rectangle
        /// would paint over that box. A midpoint ellipse walk copies one-pixel-wide vertical slices
        /// of the offscreen gradient, each spanning the ellipse's height at that column, to the
        /// matching place on graphics. Always returns true.
        /// </summary>
        public static bool Ellipse(System.Drawing.Graphics graphics, int x, int y, int width, int height,
            System.Drawing.Color startColor, System.Drawing.Color endColor, FillDirection fillDirection)
        {
            using (Bitmap buff = new Bitmap(width, height))
            using (Graphics gra = Graphics.FromImage(buff))
            {
                // The whole box is painted into the bitmap first; the two loops below decide which
                // of its pixels reach graphics.
                GradientFill.Rectangle(gra, new Rectangle(0, 0, width, height), startColor, endColor, fillDirection, null);

                // Integer halves: width 101 gives rx = 50, and the ellipse is centred at (rx, ry)
                // inside the bitmap.
                int ry = height / 2;
                int rx = width / 2;
                float relation = (float)ry / (float)rx;
                float d = relation * relation;
                // long arithmetic keeps the squared and quadrupled radii, and their products in
                // lr, from overflowing int for large sizes.
                long ry2 = (long)ry * (long)ry;
                long px = 0;
                long py = ry;
                // rx2 is rebuilt as ry2 divided by the squared axis ratio, which equals rx * rx up
                // to float rounding: for width 100, height 60, ry = 30, rx = 50, d = 0.36, ry2 =
                // 900 and rx2 ≈ 2500.
                long rx2 = (long)(ry2 / d);
                long twoRx2 = rx2 << 1;
                long fourRx2 = rx2 << 2;
                long twoRy2 = ry2 << 1;
                long fourRy2 = ry2 << 2;
                // lr is the midpoint decision value for the upper region, started at px = 0, py =
                // ry. The upper loop runs while rx2 * py > ry2 * px, where the edge is flatter
                // than 45 degrees, so each pass advances exactly one column.
                long lr = twoRx2 * ((py - 1) * py) + rx2 + twoRy2 * (1 - rx2);

                Rectangle dest;
                Rectangle src;

                // Upper region of the ellipse: step along x
                while (rx2 * py > ry2 * px)
                {
                    // Right-hand slice: bitmap column rx + px, rows ry - py through ry + py - 1,
                    // copied to the same offset from (x, y).
                    dest = new Rectangle((int)(rx + px + x), (int)(ry - py + y), 1, (int)(py * 2));
                    src = new Rectangle((int)(rx + px), (int)(ry - py), 1, (int)(py * 2));
                    graphics.DrawImage(buff, dest, src, GraphicsUnit.Pixel);

                    // Mirrored left-hand slice at rx - px; at px = 0 both copies land on the same
                    // centre column.
                    dest = new Rectangle((int)(rx - px + x), (int)(ry - py + y), 1, (int)(py * 2));
                    src = new Rectangle((int)(rx - px), (int)(ry - py), 1, (int)(py * 2));
                    graphics.DrawImage(buff, dest, src, GraphicsUnit.Pixel);

                    // A non-negative lr shortens the next slice by one row at each end; lr is then
                    // advanced by the increment for the new px and py.
                    if (lr >= 0)
                    {
                        py--;
                        lr -= fourRx2 * py;
                    }
                    lr += twoRy2 * (3 + (px << 1));
                    px++;
                }

                // Side region of the ellipse: step along y
                lr = twoRy2 * (px + 1) * px + twoRx2 * (py * (py - 2) + 1) + (1 - twoRx2) * ry2;
                // lr is re-derived for the point the upper walk stopped at. Now py drops by one
                // every pass, and px advances only when lr <= 0. The loop runs through py = 0,
                // whose slices have height 0, and stops at py = -1.
                while (py + 1 > 0)
                {
                    // When px has not changed since the last pass, the same column is copied again
                    // with a shorter slice that lies inside the earlier one.
                    dest = new Rectangle((int)(px + rx + x), (int)(ry - py + y), 1, (int)(py * 2));
                    src = new Rectangle((int)(px + rx), (int)(ry - py), 1, (int)(py * 2));
                    graphics.DrawImage(buff, dest, src, GraphicsUnit.Pixel);

                    dest = new Rectangle((int)(rx - px + x), (int)(ry - py + y), 1, (int)(py * 2));
                    src = new Rectangle((int)(rx - px), (int)(ry - py), 1, (int)(py * 2));
                    graphics.DrawImage(buff, dest, src, GraphicsUnit.Pixel);

                    if (lr <= 0)
                    {
                        px++;
                        lr += fourRy2 * px;
                    }
                    py--;
                    lr += twoRx2 * (3 - (py << 1));
                }
            }
            // The bitmap and its Graphics are already disposed by the using blocks at this point.
            return true;
        }

        /// <summary>
        /// Packs a Color into the Win32 COLORREF layout, with red in the low byte, green next and
        /// blue in the third byte, and alpha dropped: Color.FromArgb(255, 16, 32) gives 0x2010FF.
        /// </summary>
        public static Int32 ToWin32(Color c)
        {
            return (int)( c.R | c.G << 8 | c.B << 16);
        }

        /// <summary>
        /// Fills rect with a gradient between startColor and endColor laid out by fillDirection,
        /// and returns true on every path. On Windows CE the native routine draws it in one call.
        /// Elsewhere directions become strip fills, some split over two halves, and directions
        /// without a case get a solid fill.
        /// </summary>
        public static bool Rectangle(System.Drawing.Graphics graphics, Rectangle rect,
            System.Drawing.Color startColor, System.Drawing.Color endColor, FillDirection fillDirection, Region clipRegion)
        {
            // Checked on each call; GradientFillAPIWrapper makes its own Windows CE check once, in
            // its static constructor.
            PlatformID platform = System.Environment.OSVersion.Platform;

            if (platform == PlatformID.WinCE)
            {
                // Native drawing goes through the device context, so the HDC is taken here and
                // released only after the fill and the clip reset below.
                IntPtr hdc = graphics.GetHdc();
                RECT r = new RECT();
                r.left = rect.Left;
                r.top = rect.Top;
                r.right = rect.Right;
                r.bottom = rect.Bottom;

                // This clip replaces any clip graphics already had, and ResetClip below leaves
                // graphics unclipped rather than restoring the earlier clip.
                if (clipRegion != null)
                {
                    graphics.Clip = clipRegion;
                }
                else
                {
                    graphics.Clip = new Region(rect);
                }

                // The last argument is the mode code GradientFillRect reads. Reversed directions
                // keep their partner's mode and swap the two colours, as RightToLeft does against
                // LeftToRight and DiagonalForward against DiagonalBackward.
                switch (fillDirection)
                {
                    case FillDirection.LeftToRight:
                        GradientFillRect(hdc, ref r, ToWin32(startColor), ToWin32(endColor), 1);
                        break;
                    case FillDirection.RightToLeft:
                        GradientFillRect(hdc, ref r, ToWin32(endColor), ToWin32(startColor), 1);
                        break;
                    case FillDirection.BottomToTop:
                    // Both vertical directions make the identical call, so they paint the same
                    // result.
                    case FillDirection.TopToBottom:
                        GradientFillRect(hdc, ref r, ToWin32(startColor), ToWin32(endColor), 2);
                        break;
                    case FillDirection.DiagonalBackward:
                        GradientFillRect(hdc, ref r, ToWin32(startColor), ToWin32(endColor), 3);
                        break;
                    case FillDirection.DiagonalForward:
                        GradientFillRect(hdc, ref r, ToWin32(endColor), ToWin32(startColor), 3);
                        break;
                    case FillDirection.Triangle:
                    case FillDirection.Vertical2Left:
                        GradientFillRect(hdc, ref r, ToWin32(startColor), ToWin32(endColor), 4);
                        break;
                    case FillDirection.LeakUp:
                        GradientFillRect(hdc, ref r, ToWin32(startColor), ToWin32(endColor), 5);
                        break;
                    case FillDirection.LeakRight:
                        GradientFillRect(hdc, ref r, ToWin32(startColor), ToWin32(endColor), 6);
                        break;
                    case FillDirection.LeakDown:
                        GradientFillRect(hdc, ref r, ToWin32(startColor), ToWin32(endColor), 7);
                        break;
                    case FillDirection.LeakLeft:
                        GradientFillRect(hdc, ref r, ToWin32(startColor), ToWin32(endColor), 8);
                        break;
                    case FillDirection.Ellipse:
                        GradientFillRect(hdc, ref r, ToWin32(startColor), ToWin32(endColor), 9);
                        break;
                    // Directions not listed draw nothing on this path but still return true.
                    default:
                        break;
                }

                graphics.ResetClip();
                graphics.ReleaseHdc(hdc);
                return true;
            }

            bool quickRedraw = false;
            // With quickRedraw false, this empty redrawRect is ignored, and GradientFillByAPI fills the
            // whole rect.
            System.Drawing.Rectangle redrawRect = new System.Drawing.Rectangle(0, 0, 0, 0);

            // In GradientFillByAPI, LeftToRight stamps a 1-pixel-wide strip whose colours run down
            // the rectangle, and DiagonalBackward stamps a 1-pixel-high strip whose colours run
            // across it. The reversed directions reuse these with the colours swapped.
            switch (fillDirection)
            {
                case FillDirection.LeftToRight:
                case FillDirection.DiagonalBackward:
                    GradientFillByAPI(graphics, rect, startColor, endColor, 0, 0, fillDirection, quickRedraw, redrawRect, clipRegion);
                    break;
                case FillDirection.DiagonalForward:
                case FillDirection.RightToLeft:
                    GradientFillByAPI(graphics, rect, endColor, startColor, 0, 0, fillDirection, quickRedraw, redrawRect, clipRegion);
                    break;
                case FillDirection.BottomToTop:
                case FillDirection.TopToBottom:
                    {
                        // Two mirrored halves: start colour at the top edge, end colour at the
                        // middle, start again at the bottom. The lower half takes the remainder,
                        // so height 7 splits into 3 rows at Y and 4 rows at Y + 3.
                        Rectangle half = rect;
                        half.Height /= 2;
                        GradientFillByAPI(graphics, half, startColor, endColor, 0, 0, FillDirection.LeftToRight, quickRedraw, redrawRect, clipRegion);
                        half.Y += half.Height;
                        half.Height = rect.Height - half.Height;
                        GradientFillByAPI(graphics, half, endColor, startColor, 0, 0, FillDirection.LeftToRight, quickRedraw, redrawRect, clipRegion);
                    }
                    break;
                case FillDirection.Triangle:
                case FillDirection.Vertical2Left:
                    {
                        // Same split across the width with horizontal strips: start colour at both
                        // side edges, end colour in the middle; width 9 gives halves of 4 and 5
                        // columns.
                        Rectangle half = rect;
                        half.Width /= 2;
                        GradientFillByAPI(graphics, half, startColor, endColor, 0, 0, FillDirection.DiagonalBackward, quickRedraw, redrawRect, clipRegion);
                        half.X += half.Width;
                        half.Width = rect.Width - half.Width;
                        GradientFillByAPI(graphics, half, endColor, startColor, 0, 0, FillDirection.DiagonalBackward, quickRedraw, redrawRect, clipRegion);
                    }
                    break;

                case FillDirection.LeakUp:
                    GradientFillByAPI(graphics, rect, startColor, endColor, 0, 0, fillDirection, quickRedraw, redrawRect, clipRegion);
                    break;

                case FillDirection.LeakRight:
                    GradientFillByAPI(graphics, rect, startColor, endColor, rect.Width, 0, fillDirection, quickRedraw, redrawRect, clipRegion);
                    break;

                case FillDirection.LeakDown:
                    GradientFillByAPI(graphics, rect, startColor, endColor, 0, rect.Height, fillDirection, quickRedraw, redrawRect, clipRegion);
                    break;

                case FillDirection.LeakLeft:
                    GradientFillByAPI(graphics, rect, startColor, endColor, rect.Width, rect.Height, fillDirection, quickRedraw, redrawRect, clipRegion);
                    break;

                // GradientFillByAPI splits Ellipse into four quadrant fills, one Leak direction
                // each.
                case FillDirection.Ellipse:
                    GradientFillByAPI(graphics, rect, startColor, endColor, rect.Width / 2, rect.Height / 2, fillDirection, quickRedraw, redrawRect, clipRegion);
                    break;

                default:
                    // Directions without a case get a flat startColor fill with the brush from
                    // OffscreenGraphics.Instance; endColor plays no part.
                    graphics.FillRectangle(OffscreenGraphics.Instance.CreateSolidBrush(startColor), rect);
                    break;
            }
            return true;
        }

        /// <summary>
        /// Renders a one-pixel strip into a bitmap, then stamps it across rect, clipped to rect and
        /// to clipRegion if one is given. A zero width or height draws nothing. With quickRedraw
        /// set, only the part of rect overlapping redrawRect is stamped; redrawRect edges are
        /// treated as inclusive.
        /// </summary>
        /// <summary>
        /// Paints the gradient strip: through the native GradientFill where the system has it,
        /// with a GDI+ gradient brush on Unix, which has no msimg32. Mode 0 runs the colours
        /// horizontally, mode 1 vertically.
        /// </summary>
        private static void FillStrip(Graphics gra, GradientFillAPIWrapper.TRIVERTEX[] vertices, GradientFillAPIWrapper.GRADIENT_RECT[] meshes, uint mode)
        {
            if (Environment.OSVersion.Platform == PlatformID.Unix || Environment.OSVersion.Platform == PlatformID.MacOSX)
            {
                // vertices[0] and vertices[1] are the strip's opposite corners as
                // GradientFillByAPI sets them, e.g. (0, 0) and (Width, 1) for a one-row strip.
                Rectangle area = System.Drawing.Rectangle.FromLTRB(vertices[0].x, vertices[0].y, vertices[1].x, vertices[1].y);
                // TRIVERTEX channels hold the 8-bit value in the high byte, so >> 8 gives back
                // 0–255; alpha is left out, so both colours come out opaque.
                Color from = Color.FromArgb(vertices[0].Red >> 8, vertices[0].Green >> 8, vertices[0].Blue >> 8);
                Color to = Color.FromArgb(vertices[1].Red >> 8, vertices[1].Green >> 8, vertices[1].Blue >> 8);
                // mode 0 maps to a horizontal brush; any other value gives a vertical one.
                using (var brush = new System.Drawing.Drawing2D.LinearGradientBrush(area, from, to, mode == 0U ? System.Drawing.Drawing2D.LinearGradientMode.Horizontal : System.Drawing.Drawing2D.LinearGradientMode.Vertical))
                {
                    gra.FillRectangle(brush, area);
                }
                return;
            }

            // The HDC is released before GDI+ draws on gra again or disposes it.
            IntPtr hdc = gra.GetHdc();
            GradientFillAPIWrapper.GradientFill(hdc, vertices, 2U, meshes, 1U, mode);
            gra.ReleaseHdc(hdc);
        }

        /// <summary>
        /// Builds the strip and decides how it is stepped. Linear directions shift the strip by one
        /// pixel per row or column. Leak directions shift a double-width strip left by row * width
        /// / height on each row, giving diagonal bands. Ellipse recurses into four quadrants.
        /// </summary>
        private static void GradientFillByAPI(Graphics g, Rectangle rect, Color startColor, Color endColor, int x, int y, FillDirection direction, bool quickRedraw, Rectangle redrawRect, Region clipRegion)
        {
            Bitmap strip = null;
            Graphics gra = null;
            if (rect.Height != 0 && rect.Width != 0)
            {
                if (direction == FillDirection.Ellipse)
                {
                    // For rect (0, 0, 10, 6) the quadrants are (0,0,5,3) LeakLeft, (5,0,5,3)
                    // LeakDown, (5,3,5,3) LeakUp and (0,3,5,3) LeakRight. Each orients its bands
                    // so the start colour sits toward the shared centre and the end colour toward
                    // the outer corners.
                    Rectangle src = rect;
                    src.Width = src.Width / 2;
                    src.Height = src.Height / 2;
                    GradientFillByAPI(g, src, startColor, endColor, 0, 0, FillDirection.LeakLeft, quickRedraw, redrawRect, clipRegion);
                    src.X += src.Width;
                    GradientFillByAPI(g, src, startColor, endColor, 0, 0, FillDirection.LeakDown, quickRedraw, redrawRect, clipRegion);
                    src.Y += src.Height;
                    GradientFillByAPI(g, src, startColor, endColor, 0, 0, FillDirection.LeakUp, quickRedraw, redrawRect, clipRegion);
                    src.X -= src.Width;
                    GradientFillByAPI(g, src, startColor, endColor, 0, 0, FillDirection.LeakRight, quickRedraw, redrawRect, clipRegion);
                    return;
                }
                if (direction == FillDirection.LeftToRight || direction == FillDirection.DiagonalBackward ||
                    direction == FillDirection.RightToLeft || direction == FillDirection.DiagonalForward)
                {
                    GradientFillAPIWrapper.TRIVERTEX[] vertices = new GradientFillAPIWrapper.TRIVERTEX[2];
                    vertices[0].SetValues(0, 0, startColor);
                    // Diagonal directions get a Width × 1 strip with colours across it, stamped
                    // once per row; the others get a 1 × Height strip with colours down it,
                    // stamped once per column.
                    if (direction == FillDirection.DiagonalBackward || direction == FillDirection.DiagonalForward)
                    {
                        vertices[1].SetValues(rect.Width, 1, endColor);
                    }
                    else
                    {
                        vertices[1].SetValues(1, rect.Height, endColor);
                    }
                    GradientFillAPIWrapper.GRADIENT_RECT[] meshes = new GradientFillAPIWrapper.GRADIENT_RECT[] { new GradientFillAPIWrapper.GRADIENT_RECT(0, 1) };
                    // The bitmap takes its size from the far vertex, so that vertex's coordinates
                    // double as the strip's width and height.
                    strip = new Bitmap(vertices[1].x, vertices[1].y);
                    gra = Graphics.FromImage(strip);

                    if (direction == FillDirection.DiagonalBackward || direction == FillDirection.DiagonalForward)
                    {
                        FillStrip(gra, vertices, meshes, 0U);
                    }
                    else
                    {
                        FillStrip(gra, vertices, meshes, 1U);
                    }
                }
                else
                {
                    // Leak strips are 2 * Width + 1 pixels long and one high. Each row is drawn
                    // further left, and the extra length keeps the full width covered: with rect
                    // 10 × 5 the ratio is 2, and the last row is drawn at left - 8 yet still
                    // reaches column left + 12.
                    GradientFillAPIWrapper.TRIVERTEX[] vertices = new GradientFillAPIWrapper.TRIVERTEX[2];
                    // LeakUp and LeakDown run from start to end colour along the strip; LeakLeft
                    // and LeakRight reverse the colours.
                    if (direction == FillDirection.LeakUp || direction == FillDirection.LeakDown)
                    {
                        vertices[0].SetValues(0, 0, startColor);
                        vertices[1].SetValues(rect.Width * 2 + 1, 1, endColor);
                    }
                    else
                    {
                        vertices[0].SetValues(0, 0, endColor);
                        vertices[1].SetValues(rect.Width * 2 + 1, 1, startColor);
                    }
                    GradientFillAPIWrapper.GRADIENT_RECT[] meshes = new GradientFillAPIWrapper.GRADIENT_RECT[] { new GradientFillAPIWrapper.GRADIENT_RECT(0, 1) };
                    strip = new Bitmap(vertices[1].x, vertices[1].y);
                    gra = Graphics.FromImage(strip);

                    FillStrip(gra, vertices, meshes, 0U);
                }
                // Horizontal shift per row for the Leak directions; rect.Height is non-zero here,
                // so the division is defined.
                double ratio = (double)rect.Width / (double)rect.Height;
                // Without quickRedraw these are simply rect's size; with it they are recomputed
                // below from the overlap.
                int height = quickRedraw ? (redrawRect.Bottom - redrawRect.Top + 1) : rect.Height;
                int width = quickRedraw ? (redrawRect.Right - redrawRect.Left + 1) : rect.Width;
                if (height > rect.Height)
                {
                    height = rect.Height;
                }
                if (width > rect.Width)
                {
                    width = rect.Width;
                }
                int left = rect.Left;
                int top = rect.Top;
                if (quickRedraw)
                {
                    // Overlap of redrawRect and rect with inclusive edges: rect (0,0,10,10) and
                    // redrawRect (5,5,20,20) give clipTop 5 and clipBottom 10, so height = 6 rows
                    // starting at row 5.
                    int clipTop = (redrawRect.Top > rect.Top) ? redrawRect.Top : rect.Top;
                    int clipBottom = (redrawRect.Bottom > rect.Bottom) ? rect.Bottom : redrawRect.Bottom;
                    int clipLeft = (redrawRect.Left > rect.Left) ? redrawRect.Left : rect.Left;
                    int clipRight = (redrawRect.Right > rect.Right) ? rect.Right : redrawRect.Right;
                    height = clipBottom - clipTop + 1;
                    width = clipRight - clipLeft + 1;
                    left = clipLeft;
                    top = clipTop;
                }
                // When the two rectangles do not overlap, height or width ends at zero or below,
                // and nothing is drawn.
                if ((height > 0) && (width > 0))
                {
                    // Every stamp is clipped to rect, intersected with clipRegion when one is
                    // given, because shifted and oversized strips extend past rect.
                    Region fillClip = new Region(rect);
                    if (clipRegion != null)
                    {
                        fillClip.Intersect(clipRegion);
                    }
                    g.Clip = fillClip;
                    // A row strip is drawn at left once for each of height rows; a column strip is
                    // drawn at top once for each of width columns.
                    if (direction == FillDirection.DiagonalBackward || direction == FillDirection.DiagonalForward)
                    {
                        for (int row = 0; row < height; row++)
                        {
                            if (strip != null && null != gra)
                            {
                                g.DrawImage(strip, left, top + row);
                            }                            
                        }
                    }
                    else if (direction == FillDirection.LeftToRight || direction == FillDirection.RightToLeft)
                    {
                        for (int column = 0; column < width; column++)
                        {
                            if (strip != null && null != gra)
                            {
                                g.DrawImage(strip, left + column, top);
                            }
                        }
                    }
                    else if (direction == FillDirection.LeakUp)
                    {
                        // LeakUp and LeakLeft walk rows downward from top, while LeakRight and
                        // LeakDown walk upward from the bottom row, mirroring the bands
                        // vertically. Row r is drawn r * ratio pixels left of left, truncated:
                        // ratio 2.5 gives offsets 0, 2, 5, 7.
                        for (int row = 0; row < height; row++)
                        {
                            if (strip != null && null != gra)
                            {
                                g.DrawImage(strip, left - (int)(row * ratio), top + row);
                            }                            
                        }
                    }
                    else if (direction == FillDirection.LeakRight)
                    {
                        for (int row = 0; row < height; row++)
                        {
                            if (strip != null && null != gra)
                            {
                                // Row 0 lands on the bottom row, top + height - 1.
                                g.DrawImage(strip, left - (int)(row * ratio), (top + height - 1) - row);
                            }
                        }
                    }
                    else if (direction == FillDirection.LeakLeft)
                    {
                        for (int row = 0; row < height; row++)
                        {
                            if (strip != null && null != gra)
                            {
                                g.DrawImage(strip, left - (int)(row * ratio), top + row);
                            }
                        }
                    }
                    else if (direction == FillDirection.LeakDown)
                    {
                        for (int row = 0; row < height; row++)
                        {
                            if (strip != null && null != gra)
                            {
                                g.DrawImage(strip, left - (int)(row * ratio), (top + height - 1) - row);
                            }                            
                        }
                    }
                    // Clears the clip entirely; any clip g had before the call is not restored.
                    g.ResetClip();
                }
                // The Graphics on the strip is disposed before the bitmap it draws into.
                if (gra != null)
                {
                    gra.Dispose();
                }
                if (strip != null)
                {
                    strip.Dispose();
                }
            }
        }

    }
}
