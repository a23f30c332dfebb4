using System;
using System.Drawing;
using System.Drawing.Design;
using Peldevio.ApplicationFramework.Common.Graphics.Logic;
using Peldevio.ApplicationFramework.Common.Utilities;
using Core.Utilities.Assertion;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Interfaces;
using Core.Api.Utilities;
using Keys = System.Windows.Forms.Keys;

namespace Peldevio.ApplicationFramework.Controls.Controls
{
    /// <summary>
    /// Represents the Peldevio <see cref="IRenderableControl"/> control that displays a <see cref="String"/>.
    /// </summary>
    public abstract class TextRenderableControlCF : MultiTextBaseCF, IRenderableControl, ISupportsTransparency
    {
        #region Private/Protected Members
        /// <summary>
        /// Indicator.
        /// </summary>
        protected ThicknessCF m_IndicatorMargin;

        /// <summary>
        /// Background image source for NULL control.
        /// </summary>
        protected INativeBitmap m_RenderableBackground;

        /// <summary>
        /// Drawing service
        /// </summary>
        private readonly ILazy<IDrawingServiceCF> m_DrawingService;

        private IRenderableControlService m_RenderableControlService;
        private bool m_RequiresTransparency;
        private bool m_ForceTransparency;
        #endregion

        #region Methods

        /// <summary>
        /// Draws the target indicator.
        /// </summary>
        /// <param name="g">The off screen graphics to draw.</param>
        protected abstract void DrawIndicator(OffscreenGraphics g);

        #region Constructor and Initialization

        /// <summary>
        /// Initializes a new instance of the <see cref="TextRenderableControlCF"/> class.
        /// </summary>
        public TextRenderableControlCF()
            : this(ServiceContainerCF.GetServiceLazy<IDrawingServiceCF>())
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="TextRenderableControlCF"/> class.
        /// </summary>
        /// <param name="drawingService">The drawing service.</param>
        private TextRenderableControlCF(ILazy<IDrawingServiceCF> drawingService)
        {
            // The lazy wrapper itself must exist; the drawing service inside it is only resolved
            // when painting first needs it.
            Assert.IsNotNull(drawingService, "The value cannot be null");
            m_DrawingService = drawingService;
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Gets and sets the margins of the target indicator rectangle.
        /// </summary>
        /// <value>The margins.</value>
        public ThicknessCF IndicatorMargin
        {
            get { return m_IndicatorMargin; }
            set { m_IndicatorMargin = value; }
        }

        /// <summary>
        /// Draw the control to a specified graphics context.
        /// </summary>
        /// <param name="g">The off screen graphics to draw.</param>
        public override void OnPaint(OffscreenGraphics g)
        {
            if (Visible == false)
                return;

            // Background first, then indicator, then base painting, so each layer is drawn over
            // the one before it.
            DrawBackground(g);

            // Draw Indicator
            DrawIndicator(g);

            base.OnPaint(g);
        }

        /// <summary>
        /// Draws the background.
        /// </summary>
        /// <param name="g">The graphics.</param>
        public override void DrawBackground(OffscreenGraphics g)
        {
            // In transparent mode fuchsia pixels in the background symbol are treated as
            // transparent and are not drawn.
            if (RequiresTransparency)
                m_DrawingService.Value.DrawImageTransparent(g.CurrentGraphics, RenderableBackground, Rectangle, Color.Fuchsia);
            else
                m_DrawingService.Value.DrawImage(g.CurrentGraphics, RenderableBackground, Rectangle);
        }
        #endregion
        
		#region IRenderableControl Members
		/// <summary>
		/// Gets the IRenderableControl rendering background.
		/// </summary>
		protected virtual INativeBitmap RenderableBackground
		{
			get
			{
				// The symbol is looked up once, keyed by screen owner and control name, and
				// cached. A null result is not cached, so the lookup repeats on the next access.
				if (m_RenderableBackground == null)
				{
					//added to avoid presenting a symbol for an unclosed screen.
					string handle = string.Format("{0}.{1}", ScreenOwnerName, Name);
					m_RenderableBackground = RenderableControlService.GetSymbol(handle);
				}
				return m_RenderableBackground;
			}
		}

		/// <summary>
		/// Closes the background symbol and disposes the control.
		/// </summary>
		/// <param name="disposing">True when called from Dispose.</param>
		protected override void Dispose(bool disposing)
		{
			// Only a symbol that was actually fetched is closed; a control never painted makes no
			// call to the service here.
			if (m_RenderableBackground != null)
				RenderableControlService.CloseSymbol(m_RenderableBackground);

			base.Dispose(disposing);
		}

		/// <summary>
		/// Gets the IRenderableControl Service.
		/// </summary>
		protected IRenderableControlService RenderableControlService
		{
			get
		{
				// The service is resolved on first use and cached. GetServiceSafe is used so a
				// missing service does not fail at lookup time.
				if (m_RenderableControlService == null)
					m_RenderableControlService = ServiceContainerCF.GetServiceSafe<IRenderableControlService>();
				return m_RenderableControlService;
			}
		}

		/// <summary>
		/// Gets whether this control requires transparency.
		/// </summary>
        public virtual bool RequiresTransparency
        {
            get
            {
                return m_RequiresTransparency;
            }
            set
            {
                m_RequiresTransparency = value;
            }
        }

        /// <summary>
        /// Stored for derived classes and callers; nothing in this class reads it.
        /// </summary>
        public virtual bool ForceTransparency
        {
            get 
            { 
                return m_ForceTransparency; 
            }
            set 
            { 
                m_ForceTransparency = value;
            }
        }
		/// <summary>
		/// Gets the IRenderableControl rendering background.
		/// </summary>
		INativeBitmap IRenderableControl.RenderableBackground
		{
            get 
            {
                return RenderableBackground;
            }
        }
		#endregion
		#endregion
    }
}
