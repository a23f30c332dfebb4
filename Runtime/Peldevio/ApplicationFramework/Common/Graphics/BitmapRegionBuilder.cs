/*
 * Builds a GDI window region from a bitmap by treating pixels of one RGB colour as holes, then
 * attaches it to a window. Both builders lock the bitmap as 24bpp, copy its bytes into a managed
 * array and collect one-row-high rectangles of matching pixels. BuildRegion then starts from the
 * full bitmap rectangle and subtracts each rectangle through the INativeAPI service.
 * BuildRegionFromBitmap subtracts every matching run in a row, while BuildRegionFromBasicBitmap
 * subtracts only the runs that touch the left or right edge of each row.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Common.Graphics
{
    /// <summary>
    /// 비트맵 리전의 핸들을 생성하기 위해 비트맵 객체에서 사각 타일 형태로 리전을 분석하고 생성하는 클래스입니다.
    /// </summary>
    public class BitmapRegionBuilder
    {
        /// <summary>
        /// Resolved once in the constructor; every region create, combine, delete and attach call
        /// goes through this service.
        /// </summary>
        readonly INativeAPI nativeAPI;

        public BitmapRegionBuilder()
        {
            nativeAPI = Core.Api.Service.ServiceContainerCF.GetService<INativeAPI>();
            // Construction fails outright when no INativeAPI is registered, so an instance always
            // holds a usable service.
            if (nativeAPI == null)
                throw new Exception(ResourcesCF.Resources.CommonCF.GetString("NotFindServiceError"));
        }

        /// <summary>
        /// 이 함수는 리전을 인터페이스 윈도우와 연결합니다. 리전의 좌표는 클라이언트 좌표 기준입니다.
        /// </summary>
        /// <param name="windowHandle">연결하고자 하는 인터페이스의 윈도우 핸들</param>
        /// <param name="region">연결하고자 하는 리전 핸들</param>
        /// <param name="redraw">인터페이스를 다시 그릴 지 여부</param>
        public void ApplyRegion(IntPtr windowHandle, IntPtr region, bool redraw)
        {
            nativeAPI.SetWindowRgn(windowHandle, region, redraw);
        }

        /// <summary>
        /// 이 함수는 비트맵 객체에 대한 리전을 행 단위로 분석하여 인터페이스 윈도우와 연결합니다.
        /// 색상 비교는 ARGB에서 A를 제외한 R, G, B 값으로 합니다.
        /// </summary>
        /// <param name="windowHandle">분석된 리전과 연결하고자 하는 인터페이스의 윈도우 핸들</param>
        /// <param name="bitmap">리전을 가지고 있는 .NET 비트맵 인스턴스</param>
        /// <param name="transparent">리전에 포함시키고 싶지 않은 색</param>
        /// <param name="redraw">인터페이스를 다시 그릴 지 여부</param>
        public void ApplyRegionFast(IntPtr windowHandle, Bitmap bitmap, Color transparent, bool redraw)
        {
            IntPtr hRegion = BuildRegionFromBasicBitmap(bitmap, transparent);
            // A zero handle means no region was built, so the window keeps its current shape.
            if (hRegion == IntPtr.Zero)
                return;
            ApplyRegion(windowHandle, hRegion, redraw);
        }

        /// <summary>
        /// 이 함수는 비트맵 객체에 대한 리전을 분석하여 인터페이스 윈도우와 연결합니다.
        /// </summary>
        /// <param name="windowHandle">분석된 리전과 연결하고자 하는 인터페이스의 윈도우 핸들</param>
        /// <param name="bitmap">리전을 가지고 있는 .NET 비트맵 인스턴스</param>
        /// <param name="transparent">리전에 포함시키고 싶지 않은 색</param>
        /// <param name="redraw">인터페이스를 다시 그릴 지 여부</param>
        public void ApplyRegion(IntPtr windowHandle, Bitmap bitmap, Color transparent, bool redraw)
        {
            IntPtr hRegion = BuildRegionFromBitmap(bitmap, transparent);
            if (hRegion == IntPtr.Zero)
                return;
            ApplyRegion(windowHandle, hRegion, redraw);
        }

        /// <summary>
        /// 이 함수는 리전에서 여러개의 사각 타일 형태의 리전을 제외하여 인터페이스 윈도우와 연결합니다.
        /// </summary>
        /// <param name="windowHandle">분석된 리전과 연결하고자 하는 인터페이스의 윈도우 핸들</param>
        /// <param name="rectangles">리전에서 제외할 타일 형태의 사각 리서트들</param>
        /// <param name="mainRectangle">리전의 최종 크기</param>
        /// <param name="redraw">인터페이스를 다시 그릴 지 여부</param>
        public void ApplyRegion(IntPtr windowHandle, List<Rectangle> rectangles, Rectangle mainRectangle, bool redraw)
        {
            // Unlike the bitmap overloads, this passes the handle on without a zero check.
            IntPtr hRegion = BuildRegion(rectangles, mainRectangle);
            ApplyRegion(windowHandle, hRegion, redraw);
        }

        /// <summary>
        /// 동일한 색 데이터간의 픽셀 갯수를 카운트하여 비트맵 객체의 리전 핸들을 생성합니다.
        /// </summary>
        /// <param name="bitmap">리전을 가지고 있는 .NET 비트맵 인스턴스</param>
        /// <param name="transparent">리전에 포함시키고 싶지 않은 색</param>
        /// <returns>생성된 리전의 핸들</returns>
        public IntPtr BuildRegionFromBitmap(Bitmap bitmap, Color transparent)
        {
            BitmapData data = default(BitmapData);
            int height = 0;
            int width = 0;
            int stride = 0;
            int size = 0;
            byte[] rgbValues = null;
            int? prevBeginIndex = null;
            List<Rectangle> rectangles = null;
            // The whole bitmap is locked, and the same bounds become the starting region that
            // holes are cut from.
            Rectangle mainRectangle = new Rectangle(0, 0, bitmap.Width, bitmap.Height);
            Rectangle rectangle = Rectangle.Empty;

            int i;
            int j;
            int beginIndex;
            Color pixelColor;

            unsafe
            {
                // Requesting Format24bppRgb converts any source format to three bytes per pixel in
                // B, G, R order, so alpha never reaches the comparison.
                data = bitmap.LockBits(mainRectangle, ImageLockMode.ReadOnly, PixelFormat.Format24bppRgb);
                IntPtr pNative = data.Scan0;
                height = bitmap.Height;
                width = bitmap.Width;
                stride = data.Stride;
                size = stride * height;
                rgbValues = new byte[size];
                // The copy includes the padding at the end of each row, which is why rows are
                // addressed with stride rather than width * 3.
                Marshal.Copy(pNative, rgbValues, 0, size);
            }

            rectangles = new List<Rectangle>();

            for (i = 0; i < height; i++)
            {
                for (j = 0; j < stride - 3; j += 3)
                {
                    beginIndex = i * stride + j;
                    // The bytes are stored blue-first, so offset +2 is red and offset +0 is blue.
                    pixelColor = Color.FromArgb(rgbValues[beginIndex + 2], rgbValues[beginIndex + 1], rgbValues[beginIndex]);
                    if (IsSameColor(transparent, pixelColor))
                    {
                        if (rectangle == Rectangle.Empty)
                        {
                            // The pixel column comes from the byte offset divided by bytes per
                            // pixel; for width 10 and stride 32, stride / width is 3, so j = 6
                            // gives x = 2.
                            rectangle = new Rectangle(j / (stride / width), i, 1, 1);
                            prevBeginIndex = beginIndex;
                        }
                        else if (prevBeginIndex.HasValue && prevBeginIndex.Value == beginIndex - 3)
                        {
                            // A matching pixel exactly three bytes after the previous one extends
                            // the current run; Width is recomputed from the start column rather
                            // than incremented.
                            rectangle.Width = j / (stride / width) - rectangle.X + 1;
                            prevBeginIndex = beginIndex;
                        }
                        else
                        {
                            // A match that is not adjacent closes the open run and starts a new
                            // one at this pixel.
                            rectangles.Add(rectangle);
                            rectangle = new Rectangle(j / (stride / width), i, 1, 1);
                            prevBeginIndex = beginIndex;
                        }
                    }
                    else
                    {
                        // A non-matching pixel ends any open run; a started rectangle has width 1,
                        // so it never equals Rectangle.Empty.
                        if (rectangle != Rectangle.Empty)
                        {
                            rectangles.Add(rectangle);
                            rectangle = Rectangle.Empty;
                        }
                    }
                }
            }

            // A run still open when the scan ends is flushed here.
            if (rectangle != Rectangle.Empty)
                rectangles.Add(rectangle);

            bitmap.UnlockBits(data);

            return BuildRegion(rectangles, new Rectangle(0, 0, width, height));
        }

        /// <summary>
        /// Transparent pixels in the middle of a row, with opaque pixels on both sides, stay in the
        /// region; only runs that reach a row's edges are cut away.
        /// </summary>
        public IntPtr BuildRegionFromBasicBitmap(Bitmap bitmap, Color transparent)
        {
            BitmapData data = default(BitmapData);
            int height = 0;
            int width = 0;
            int stride = 0;
            int size = 0;
            byte[] rgbValues = null;
            List<Rectangle> rectangles = null;
            Rectangle mainRectangle = new Rectangle(0, 0, bitmap.Width, bitmap.Height);
            int i;
            unsafe
            {
                rectangles = new List<Rectangle>();
                data = bitmap.LockBits(mainRectangle, ImageLockMode.ReadOnly, PixelFormat.Format24bppRgb);
                IntPtr pNative = data.Scan0;
                height = bitmap.Height;
                width = bitmap.Width;
                stride = data.Stride;
                size = stride * height;
                rgbValues = new byte[size];
                Marshal.Copy(pNative, rgbValues, 0, size);
                for (i = 0; i < height; i++)
                {
                    rectangles.AddRange(BuildRectangles(stride, rgbValues, transparent, width, i));
                }
                bitmap.UnlockBits(data);
            }
            return BuildRegion(rectangles, new Rectangle(0, 0, width, height));
        }

        /// <summary>
        /// Only R, G and B are compared, so the alpha of the transparent colour is ignored.
        /// </summary>
        private static bool IsSameColor(Color transparent, Color pixelColor)
        {
            return pixelColor.R == transparent.R && pixelColor.G == transparent.G && pixelColor.B == transparent.B;
        }

        /// <summary>
        /// Returns at most two rectangles for one row: the matching run that starts at the left
        /// edge and the one that ends at the right edge.
        /// </summary>
        private List<Rectangle> BuildRectangles(int stride, byte[] rgbValues, Color transparent, int width, int row)
        {
            Color pixelColor;
            int j;
            int x;
            List<Rectangle> rectangles = new List<Rectangle>();
            int? prevBeginIndex = null;
            Rectangle rectangle = Rectangle.Empty;
            for (j = 0; j < stride - 3; j += 3)
            {
                int beginIndex = row * stride + j;
                pixelColor = Color.FromArgb(rgbValues[beginIndex + 2], rgbValues[beginIndex + 1], rgbValues[beginIndex]);
                if (IsSameColor(transparent, pixelColor))
                {
                    if (rectangle == Rectangle.Empty)
                    {
                        rectangle = new Rectangle(j / (stride / width), row, 1, 1);
                        prevBeginIndex = beginIndex;
                    }
                    else if (prevBeginIndex.HasValue && prevBeginIndex.Value == beginIndex - 3)
                    {
                        rectangle.Width = j / (stride / width) - rectangle.X + 1;
                        prevBeginIndex = beginIndex;
                    }
                    else
                    {
                        rectangles.Add(rectangle);
                        rectangle = new Rectangle(j / (stride / width), row, 1, 1);
                        prevBeginIndex = beginIndex;
                    }
                }
                else
                {
                    if (rectangle != Rectangle.Empty)
                    {
                        rectangles.Add(rectangle);
                        rectangle = Rectangle.Empty;
                    }
                    // The left scan stops at the first opaque pixel, so only a run that begins at
                    // column 0 is collected.
                    break;
                }
            }


            if (rectangle != Rectangle.Empty)
            {
                rectangles.Add(rectangle);
                rectangle = Rectangle.Empty;
            }
            // This is the count of padding bytes at the row's end; for width 10 and stride 32,
            // remain is 2, so the right scan starts at j = 30.
            int remain = stride % width;
            for (j = stride - remain; j >= 2; j -= 3)
            {
                int beginIndex = row * stride + j - 1;
                // beginIndex points at the red byte of the pixel that ends at j; with j = 30 it is
                // byte 29, and bytes 27 to 29 hold pixel 9.
                pixelColor = Color.FromArgb(rgbValues[beginIndex], rgbValues[beginIndex - 1], rgbValues[beginIndex - 2]);
                if (IsSameColor(transparent, pixelColor))
                {
                    // Converts the byte end back to a column; j = 30 gives 30 / (30 / 10) - 1 = 9,
                    // and j = 27 gives 8.
                    x = j / ((stride - remain) / width) - 1;
                    if (rectangle == Rectangle.Empty)
                    {
                        rectangle = new Rectangle(x, row, 1, 1);
                        prevBeginIndex = beginIndex;
                        continue;
                    }

                    // Moving leftward, the next adjacent pixel sits three bytes earlier, so the
                    // run grows by shifting X left and increasing Width.
                    if (prevBeginIndex != null && prevBeginIndex.Value == beginIndex + 3)
                    {
                        rectangle.X = x;
                        rectangle.Width++;
                        prevBeginIndex = beginIndex;
                        continue;
                    }

                    rectangles.Add(rectangle);
                    rectangle = new Rectangle(x, row, 1, 1);
                    prevBeginIndex = beginIndex;
                    continue;
                }

                // The first non-matching pixel ends the right scan; a fully transparent row
                // produces overlapping left and right runs, which subtract to the same result.
                if (rectangle == Rectangle.Empty)
                    break;

                rectangles.Add(rectangle);
                rectangle = Rectangle.Empty;
                break;
            }


            if (rectangle != Rectangle.Empty)
            {
                rectangles.Add(rectangle);
                rectangle = Rectangle.Empty;
            }
            return rectangles;
        }


        /// <summary>
        /// 리전에서 타일 형태의 리전을 제외하여 하나의 리전을 생성합니다.
        /// </summary>
        /// <param name="rectangles">리전에서 제외할 타일 형태의 사각 리서트들</param>
        /// <param name="mainRectangle">리전의 최종 크기</param>
        /// <returns>생성된 리전의 핸들</returns>
        protected virtual IntPtr BuildRegion(List<Rectangle> rectangles, Rectangle mainRectangle)
        {
            // Returns zero so callers that check for IntPtr.Zero skip attaching a region.
            if (nativeAPI == null)
                return IntPtr.Zero;

            // The region starts as the full bitmap rectangle, and each collected rectangle is
            // removed from it.
            IntPtr hRegion = nativeAPI.CreateRectRgn(mainRectangle.Left, mainRectangle.Top, mainRectangle.Right, mainRectangle.Bottom);
            foreach (Rectangle rectangle in rectangles)
            {
                IntPtr hTempRegion = nativeAPI.CreateRectRgn(rectangle.Left, rectangle.Top, rectangle.Right, rectangle.Bottom);
                // If the starting region could not be created, the first rectangle becomes the
                // base instead of being subtracted.
                if (hRegion == IntPtr.Zero)
                {
                    hRegion = hTempRegion;
                    continue;
                }
                IntPtr hDestRegion = nativeAPI.CreateRectRgn(0, 0, 0, 0);
                // RGN_DIFF writes hRegion minus hTempRegion into hDestRegion, which must already
                // exist as a region, so an empty one is created first.
                nativeAPI.CombineRgn(hDestRegion, hRegion, hTempRegion, CombineRgnStyles.RGN_DIFF);
                // Both source regions are deleted once combined; only hDestRegion carries over to
                // the next step.
                nativeAPI.DeleteObject(hRegion);
                nativeAPI.DeleteObject(hTempRegion);
                hRegion = hDestRegion;
            }

            // The caller receives the only remaining handle; the other handles created in the loop
            // have already been deleted.
            return hRegion;
        }
    }
}
