using System;
using System.Collections.Generic;
using System.Drawing;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Common.Timers;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Controls.Symbol
{
    /// <summary>
    /// A specialized SymbolBaseCF Control to display animated images - animations are only shown when this item is active
    /// </summary>
    public sealed class AnimatedPictureCF : PictureCF
    {
        /// <summary>
        /// The minimal frame interval in milliseconds
        /// </summary>
        const int FrameIntervalLimit = 20;

        /// <summary>
        /// The timer that drives the framerate of the symbols
        /// </summary>
        private readonly IPeldevioTimer m_FrameTimer;

        /// <summary>
        /// The current framenumber
        /// </summary>
        private int m_FrameNr;

        /// <summary>
        /// A boolean indicating if Animation is enabled or not enabled
        /// </summary>
        private bool m_IsAnimationEnabled;

        /// <summary>
        /// Gets ot sets the Animation state
        /// </summary>
        public bool IsAnimationEnabled
        {
            get { return m_IsAnimationEnabled; }
            set { m_IsAnimationEnabled = value; }
        }

        /// <summary>
        /// Constructor with dependency injection
        /// </summary>
        public AnimatedPictureCF()
            : this(ServiceContainerCF.GetServiceSafe<ISymbolServiceCF>(), ServiceContainerCF.GetServiceLazy<IDrawingServiceCF>(), new Timer())

        {
        }

        internal AnimatedPictureCF(ISymbolServiceCF symbolService, Core.Api.Utilities.ILazy<IDrawingServiceCF> drawingServiceCF, IPeldevioTimer timer)
            : base(symbolService, drawingServiceCF)

        {
            m_FrameTimer = timer;
            m_FrameTimer.Tick += new EventHandler(OnFrameDue);
        }

        /// <summary>
        /// Starts the timer when animation is activated
        /// </summary>
        public override void OnActivated()
        {
            base.OnActivated();
            if (m_FrameTimer != null)
                m_FrameTimer.Enabled = true;
        }

        /// <summary>
        /// Stops the timer when animation is deactivated
        /// </summary>
        public override void OnDeactivated()
        {
            base.OnDeactivated();
            if (m_FrameTimer != null)
                m_FrameTimer.Enabled = false;
        }


        /// <summary>
        /// Handles the Tick event from the timer object.  Updates the frame number, recalculates the animation timing, and invalidates the control.
        /// </summary>
        /// <param name="sender">The originator of the event</param>
        /// <param name="e">The event parameters</param>
        private void OnFrameDue(object sender, EventArgs e)
        {
            int intervalMilliseconds = 0;

            // if animation disabled don't do anything
            if (IsAnimationEnabled == false)
                return;

            // Update frame number.
            if (m_FrameNr >= CurrentBitmap.Information.Frames.Count - 1)
                m_FrameNr = 0;
            else
                m_FrameNr++;

            // Update animation clock.
            try
            {
                // Cache the delay here because of a bug in the compact framework
                // Accessing the delay in the comparison fails sometimes with a NullReferenceException 
                // worked fine on windows mobile 5 but seems to fail on some compact 7 devices (but not always)
                TimeSpan delay = AnimationDuration;

                intervalMilliseconds = Convert.ToInt32(delay.TotalMilliseconds);
                m_FrameTimer.Interval = Math.Max(FrameIntervalLimit, intervalMilliseconds);
            }
            catch (OverflowException)
            {
                m_FrameTimer.Interval = Int32.MaxValue;
            }

            // trigger redraw
            Invalidate();
        }

        /// <summary>
        /// Sets up the frame timer.
        /// </summary>
        private void SetupTimer()
        {
            m_FrameTimer.Interval = AnimationDuration.Milliseconds;
            m_FrameTimer.Enabled = true;
        }



        /// <summary>
        /// Draws the symbol passed onto the graphics canvas passed.
        /// Will draw the image according to the stretch and transparent properties.
        /// </summary>
        /// <param name="graphics">The canvas to draw the symbol onto.</param>
        /// <param name="destinationRectangle">The rectangle</param>
        protected override void DrawImage(Graphics graphics, Rectangle destinationRectangle)
        {
            if (!m_FrameTimer.Enabled)
            {
                SetupTimer();
            }

            INativeBitmap native = CurrentBitmap;

            // Source rectangle to display from.
            Rectangle sourceRectangle = new Rectangle(m_FrameNr * native.Information.Width, 0, native.Information.Width, native.Information.Height);

            if (ShouldMakeSymbolTransparent)
            {
                DrawingServiceCF.Value.DrawImageTransparentFirstPixelColor(graphics, native, destinationRectangle, sourceRectangle);
            }
            else if (IsSymbolTransparent)
            {
                DrawingServiceCF.Value.DrawImageTransparent(graphics, native, destinationRectangle, sourceRectangle, Color.Fuchsia);
            }
            else
            {
                DrawingServiceCF.Value.DrawImage(graphics, native, destinationRectangle, sourceRectangle);
            }
        }

        /// <summary>
        /// Returns the delay of the current animation frame.
        /// </summary>
        private TimeSpan AnimationDuration
        {
            get
            {
                IList<ISymbolFrameInfo> FrameInfos = CurrentBitmap.Information.Frames;

                if (m_FrameNr < 0)
                {
                    return TimeSpan.MaxValue;
                }
                else if (m_FrameNr > FrameInfos.Count - 1)
                {
                    return TimeSpan.MaxValue;
                }
                else
                {
                    return (FrameInfos[m_FrameNr].Delay);
                }
            }
        }

        /// <summary>
        /// Override of CurrentBitmap getter to updat the current animation frame
        /// </summary>
        public override INativeBitmap CurrentBitmap
        {
            get
            {
                if (m_NativeBitmap == null)
                {
                    m_NativeBitmap = SymbolService.GetAnimationSymbol(SymbolName);
                }


                if (m_NativeBitmap != null)
                {
                    return m_NativeBitmap;
                }
                else
                {
                    return GetDefaultBitmap();
                }

            }
        }

        protected override bool IsSymbolTransparent
        {
            get
            {
                return SymbolService.IsAnimationTransparent(SymbolName);
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing"><b>True</b> if managed resources should be disposed, otherwise <b>false</b>.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                m_FrameTimer.Dispose();
            }

            base.Dispose(disposing);
        }
    }
}
