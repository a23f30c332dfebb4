using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Threading;
using System.Windows.Forms;

using Peldevio.ApplicationFramework.Common.Runtime;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Controls.Controls
{
    /// <summary>
    /// Serves functions concerning waiting actions (like an hourglass in windows)
    /// </summary>
    public class HourglassService : IHourglassService
    {
        /// <summary>
        /// Guards doPaints only; the other state fields are written by callers and read by the
        /// hourglass thread without taking this lock.
        /// </summary>
        private readonly object doLockObj = new object();

        private int milisecondsDelayForHourglass;

        private bool hourglassIsPainted;

        private Bitmap hourglassSurface;
        private Size hourglassSize;
        private Graphics hourglassGraphics;
        private bool doPaints;
        private Rectangle hourglassRect;

        private readonly Thread hourglassThread;
        private readonly ManualResetEvent waitEventHourglass;
        private Point? centerPosition;

        [System.Runtime.InteropServices.DllImport("coredll.dll")]
        public static extern IntPtr GetDC(IntPtr hWnd);

        [System.Runtime.InteropServices.DllImport("coredll.dll")]
        public static extern IntPtr ReleaseDC(IntPtr hWnd, IntPtr hDC);

        /// <summary>
        /// Base constructor of the class
        /// </summary>
        public HourglassService()
        {
            // Starts true so the first ShowHourglassThreadImp call computes the rectangle and the
            // 500 ms delay.
            hourglassIsPainted = true;
            PaintHourGlass = false;
            // Off Windows CE neither the thread nor the wait event is created, so every path that
            // touches them must check SupportingHourglass first.
            if (SupportingHourglass())
            {
                hourglassThread = new Thread(ShowHourglassThread) { Name = "HourglassThread", IsBackground = true };
                hourglassThread.Start();
                // The event is created after the thread has started. The thread reaches it only
                // after loading the bitmap and creating a Graphics, so creating it here before the
                // thread uses it is a matter of timing.
                waitEventHourglass = new ManualResetEvent(false);
            }
        }

        #region Private methods
        /// <summary>
        /// Stores the point that later hourglasses are centred on. Setting hourglassIsPainted makes
        /// ShowHourglassThreadImp recompute the rectangle around it straight away.
        /// </summary>
        private void SetCenterPosImp(Point pos)
        {
            centerPosition = pos;
            hourglassIsPainted = true;
            if (SupportingHourglass())
            {
                ShowHourglassThreadImp();
            }
        }

        private Point GetCenterPos()
        {
            if (centerPosition.HasValue)
            {
                return centerPosition.Value;
            }
            // With no position set, the hourglass is centred on the primary screen. For a 240x320
            // screen that is (120, 160).
            return new Point(System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width / 2, System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height / 2);
        }

            /// <summary>
            /// Loads the bitmap on first access and records its size. If the file is missing it
            /// loads again on every access, and hourglassSize stays empty.
            /// </summary>
            private Bitmap HourglassSurface
        {
            get
            {
                if (hourglassSurface == null)
                {
                    hourglassSurface = LoadHourglassBitmap();
                    if (hourglassSurface != null)
                    {
                        hourglassSize = new Size(hourglassSurface.Width, hourglassSurface.Height);
                    }
                }
                return hourglassSurface;
            }
        }

        /// <summary>
        /// True if called on a windows mobile platform (at this moment only CE is used)
        /// </summary>
        private static bool IsWindowsMobile
        {
            get { return Environment.OSVersion.Platform == PlatformID.WinCE; }
        }

        private bool PaintHourGlass
        {
            get
            {
                lock (doLockObj)
                {
                    return doPaints;
                }
            }
            set
            {
                lock (doLockObj)
                {
                    doPaints = value;
                }
            }
        }

        /// <summary>
        /// Get the current rectangle standing for the frame of the hourglasssurface
        /// </summary>
        private Rectangle HourglassRect
        {
            get { return hourglassRect; }
        }

        private bool SupportingHourglass()
        {
            return IsWindowsMobile;
        }


        /// <summary>
        /// Copies the caller's priority onto the hourglass thread so it is neither starved by nor
        /// ahead of the busy caller, then wakes the loop.
        /// </summary>
        private void ShowHourglass()
        {
            if (SupportingHourglass() == false)
            {
                return;
            }

            hourglassThread.Priority = Thread.CurrentThread.Priority;

            // The flag is set before the event so the loop sees it as soon as it wakes.
            // PaintHourglassImp draws nothing unless it is true.
            PaintHourGlass = true; //Helps to paint the hourglass without wait event resource!
            waitEventHourglass.Set();
        }

        private void ShowHourglassNoDelay(int x, int y)
        {
            if (SupportingHourglass() == false)
            {
                return;
            }

            // The rectangle is computed here because the loop paints whatever is in hourglassRect.
            // The zero delay paints without waiting.
            hourglassRect = GetHourGlassRect(x, y); //Needed for storing the rectangle!
            milisecondsDelayForHourglass = 0;
            // Makes the next ShowHourglassThreadImp, run after this paint, restore the centred
            // rectangle and the 500 ms delay.
            hourglassIsPainted = true;
            ShowHourglass();
        }


        /// <summary>
        /// If the hourglasssurface exists it will return a reference to it
        /// </summary>
        /// <returns>If the hourglasssurface exists it will return a reference to it.
        /// Otherwise null is returned.</returns>
        private Bitmap LoadHourglassBitmap()
        {
            if (!IsWindowsMobile)
            {
                return null;
            }
            string executablePath = GlobalsBase.ExecutablePath;

            string file = System.IO.Path.GetFileName(executablePath);
            // Removes the file name from the executable path to get its folder, so hourglass.bmp
            // is looked up next to the executable.
            string filename = System.IO.Path.Combine(executablePath.Remove(executablePath.IndexOf(file), file.Length), "hourglass.bmp");
            if (System.IO.File.Exists(filename))
            {
                return new Bitmap(filename);
            }
            return null;
        }

        private void PaintHourglassImp()
        {
            if (PaintHourGlass == false)
            {
                return;
            }

            // A null window handle gives the DC of the whole screen, so the image is drawn over
            // every window. The DC must be released even though the Graphics is disposed.
            IntPtr hDC = GetDC(IntPtr.Zero); //device context of the whole display-> desktop
            using (Graphics g = Graphics.FromHdc(hDC))
            {
                using (ImageAttributes imgAttr = new ImageAttributes())
                {
                    // The top-left pixel is used as the transparency colour, so the bitmap's
                    // background must be drawn in that colour.
                    Color trans = HourglassSurface.GetPixel(0, 0);

                    // Set transparent key.
                    imgAttr.SetColorKey(trans, trans);

                    Rectangle destRect = new Rectangle(hourglassRect.X, hourglassRect.Y, HourglassSurface.Width, HourglassSurface.Height);

                    // Draw image with no background color.
                    g.DrawImage(HourglassSurface, destRect, 0, 0, HourglassSurface.Width, HourglassSurface.Height, GraphicsUnit.Pixel, imgAttr);

                    // Remove the transparent key again.
                    imgAttr.ClearColorKey();
                }
            }
            ReleaseDC(IntPtr.Zero, hDC);
            // Clearing the flag means one wake-up paints only once. A new ShowHourglass is needed
            // to paint again.
            PaintHourGlass = false;

        }

        /// <summary>
        /// Construction a rectangle with help of a referring point and the size of the hourglass bitmap. The point refers to the center point of the bitmap.
        /// </summary>
        /// <param name="x">x coordinate of center point -> response</param>
        /// <param name="y">y coordinate of center point -> response</param>
        /// <returns>The rectangle for the hourglass image.</returns>
        private Rectangle GetHourGlassRect(int x, int y)
        {
            // Turns the centre point into the top-left corner. For a 32x32 bitmap centred on
            // (120,160) the rectangle starts at (104,144).
            x = x - hourglassSize.Width / 2;
            y = y - hourglassSize.Height / 2;
            return new Rectangle(x, y, hourglassSize.Width, hourglassSize.Height);
        }


        /// <summary>
        /// Resets priority and, after a paint or a new centre, sets the default rectangle and the
        /// 500 ms delay for the next wake-up.
        /// </summary>
        private void ShowHourglassThreadImp()
        {
            hourglassThread.Priority = ThreadPriority.Normal;

            if (hourglassIsPainted)
            {
                Point mousePos = GetCenterPos();
                milisecondsDelayForHourglass = 500;
                hourglassRect = GetHourGlassRect(mousePos.X, mousePos.Y);
                hourglassIsPainted = false;
            }
        }

        /// <summary>
        /// Thread entry. Without the bitmap, hourglassGraphics stays null and the thread ends, so
        /// later Set calls have no effect.
        /// </summary>
        private void ShowHourglassThread()
        {
            if (HourglassSurface != null)
            {
                hourglassGraphics = Graphics.FromImage(HourglassSurface);
                ShowHourglassThreadImp();
            }

            if (hourglassGraphics == null)
            {
                return;
            }

            RunHourglassLoop();
        }

        private void RunHourglassLoop()
        {
            // Loops until ApplicationCE.CloseThreads is seen after a wake-up. Resetting the event
            // before sleeping lets a Set during the delay trigger another pass.
            while (waitEventHourglass.WaitOne())
            {
                if (ApplicationCE.CloseThreads)
                {
                    break;
                }

                waitEventHourglass.Reset();
                // The delay lets short operations finish before the hourglass is drawn. The paint
                // only happens if PaintHourGlass is still true after the sleep.
                Thread.Sleep(milisecondsDelayForHourglass);
                PaintHourglassImp();
                ShowHourglassThreadImp();
            }
        }
        #endregion

        #region Public methods. Will be called be arbitrary Threads (e.g via IHourglass interface!
        bool IHourglassService.PaintHourGlass
        {
            get { return PaintHourGlass; }
            set { PaintHourGlass = value; }
        }

        /// <summary>
        /// Get the current rectangle standing for the frame of the hourglasssurface
        /// </summary>
        System.Drawing.Rectangle IHourglassService.HourglassRect
        {
            get { return HourglassRect; }
        }

        bool IHourglassService.SupportingHourglass()
        {
            return SupportingHourglass();
        }

        void IHourglassService.ShowHourglass()
        {
            ShowHourglass();
        }

        void IHourglassService.ShowHourglassNoDelay(int x, int y)
        {
            ShowHourglassNoDelay(x, y);
        }

        void IHourglassService.SetCenterPos(Point pos)
        {
            SetCenterPosImp(pos);
        }

        #endregion
    }
}
