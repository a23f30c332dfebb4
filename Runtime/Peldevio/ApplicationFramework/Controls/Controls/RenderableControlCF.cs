/*
 * Base for controls whose face is a bitmap symbol. The symbol is fetched from
 * IRenderableControlService under the key "ScreenOwnerName.Name" and drawn through an
 * IDrawingServiceCF. Painting draws the background first, then the subclass's DrawIndicator, then
 * the base paint. When RequiresTransparency is set, the bitmap is drawn with Fuchsia passed as the
 * transparent color. The corner helpers copy only the pieces of the bitmap that overlap a clip
 * rectangle. The numeric Value raises PropertyChanged only on a real change and updates
 * KeyPanelEditValue with it.
 */
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Attributes;
using Peldevio.ApplicationFramework.Common.Graphics;
using Peldevio.ApplicationFramework.Common.Graphics.Logic;
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.Controls.Script;
using Peldevio.ApplicationFramework.Interfaces;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Core.Api.Service;

namespace Peldevio.ApplicationFramework.Controls.Controls
{
    [ScriptAdapterAttribute(typeof(RenderableCFAdapter))]
    public abstract class RenderableControlCF : BaseObject, INotifyPropertyChanged, ISupportsTransparency
    {
        protected ThicknessCF m_IndicatorMargin;

        private PropertyChangedEventHandler propertyChanged;

        /// <summary>
        /// Read through Value at every draw call. The private constructor asserts that this is not
        /// null.
        /// </summary>
        private readonly ILazy<IDrawingServiceCF> drawingService;

        private IRenderableControlService renderableControlService;
        /// <summary>
        /// Cached symbol bitmap. It is loaded on the first read of RenderableBackground and closed
        /// through the service when it is replaced or when the control is disposed.
        /// </summary>
        private INativeBitmap renderableBackground;
        protected double m_Value;
        private BrushCF background;
        private double editValueCF;
        private bool requiresTransparency;

        private bool forceTransparency;

        /// <summary>
        /// Takes the drawing service from the global service container and passes it to the private
        /// constructor, which asserts it is not null.
        /// </summary>
        public RenderableControlCF()
            : this(ServiceContainerCF.GetServiceLazy<IDrawingServiceCF>())
        {
        }

        RenderableControlCF(ILazy<IDrawingServiceCF> drawingService)
        {
            Assert.IsNotNull(drawingService, "The value cannot be null");

            this.drawingService = drawingService;
        }

        public virtual BrushCF Background
        {
            get
            {
                // This getter never returns null. A missing brush, including one cleared by
                // setting null, is replaced by a new white brush on the next read.
                if (null == background)
                    background = new BrushCF(Color.White);

                return background;
            }
            set { background = value; }
        }

        public virtual ThicknessCF IndicatorMargin
        {
            get { return m_IndicatorMargin; }
            set { m_IndicatorMargin = value; }
        }

        public override void OnPaint(OffscreenGraphics g)
        {
            if (!Visible)
                return;

            DrawBackground(g);
            DrawIndicator(g);
            base.OnPaint(g);
        }

        public override void DrawBackground(OffscreenGraphics g)
        {
            // RequiresTransparency selects the transparent draw call, which is given Fuchsia as
            // its transparent color. Otherwise the bitmap is drawn plainly into Rectangle.
            if (!RequiresTransparency)
                drawingService.Value.DrawImage(g.CurrentGraphics, RenderableBackground, Rectangle);
            else
                drawingService.Value.DrawImageTransparent(g.CurrentGraphics, RenderableBackground, Rectangle, Color.Fuchsia);
        }

        internal virtual INativeBitmap RenderableBackground
        {
            get
            {
                if (null == renderableBackground)
                {
                    // For example, a control named Gauge1 on screen Main is looked up as
                    // "Main.Gauge1". A null result is not cached, so the lookup repeats on each
                    // read until it returns a symbol.
                    string symbolName = string.Format("{0}.{1}", ScreenOwnerName, Name);
                    renderableBackground = RenderableControlService.GetSymbol(symbolName);
                }

                return renderableBackground;
            }

            set
            {
                // The previous symbol is closed before the field is overwritten. Assigning null
                // therefore causes a fresh lookup on the next read.
                if (null != renderableBackground)
                    RenderableControlService.CloseSymbol(renderableBackground);

                renderableBackground = value;
            }
        }

        protected abstract void DrawIndicator(OffscreenGraphics g);

        /// <summary>
        /// Redraws four radius-by-radius squares, one at each corner, always with transparency.
        /// Source offsets are relative to the bitmap, while destinations are absolute. For example,
        /// with Rectangle (10,20,100,40) and radius 8, the bottom-right corner copies source
        /// (92,32) to destination (102,52).
        /// </summary>
        protected void DrawTransparentCorners(OffscreenGraphics g, int transparentCornerRadius, Rectangle clipRectangle)
        {
            DrawBackgroundInRenderableControl(g, clipRectangle,
                                              true,
                                              0,
                                              0,
                                              Rectangle.X,
                                              Rectangle.Y,
                                              transparentCornerRadius,
                                              transparentCornerRadius);

            DrawBackgroundInRenderableControl(g, clipRectangle,
                                              true,
                                              Rectangle.Width - transparentCornerRadius,
                                              0,
                                              Rectangle.X + Rectangle.Width - transparentCornerRadius,
                                              Rectangle.Y,
                                              transparentCornerRadius,
                                              transparentCornerRadius);

            DrawBackgroundInRenderableControl(g, clipRectangle,
                                              true,
                                              Rectangle.Width - transparentCornerRadius,
                                              Rectangle.Height - transparentCornerRadius,
                                              Rectangle.X + Rectangle.Width - transparentCornerRadius,
                                              Rectangle.Y + Rectangle.Height - transparentCornerRadius,
                                              transparentCornerRadius,
                                              transparentCornerRadius);

            DrawBackgroundInRenderableControl(g, clipRectangle,
                                             true,
                                             0,
                                             Rectangle.Height - transparentCornerRadius,
                                             Rectangle.X,
                                             Rectangle.Y + Rectangle.Height - transparentCornerRadius,
                                             transparentCornerRadius,
                                             transparentCornerRadius);
        }

        protected void DrawBackgroundInRenderableControl(OffscreenGraphics g, Rectangle clipRectangle, bool transparent,
                                                         int sourceX, int sourceY, int destinationX, int destinationY,
                                                         int width, int height)
        {
            int left = destinationX;
            int top = destinationY;
            int w = width;
            int h = height;
            var dstRectangle = new Rectangle(left, top, w, h);

            // Nothing is drawn unless the destination overlaps the clip rectangle. The source and
            // destination share width and height, so no scaling is requested.
            if (dstRectangle.IntersectsWith(clipRectangle))
            {
                var srcRectangle = new Rectangle(sourceX, sourceY, width, height);

                if (!transparent)
                    drawingService.Value.DrawImage(g.CurrentGraphics, RenderableBackground, dstRectangle, srcRectangle);
                else
                    drawingService.Value.DrawImageTransparent(g.CurrentGraphics, RenderableBackground, dstRectangle, srcRectangle, Color.Fuchsia);
            }
        }

        protected virtual void FirePropertyChanged(string propertyName)
        {
            if (propertyChanged != null)
                propertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

		public virtual double Value
        {
            get
            {
                return m_Value;
            }

            set
            {
                // Equal values are ignored, so setting the same number raises no PropertyChanged.
                // Otherwise the edit value is updated first, then the field, and the event fires
                // last.
                if (m_Value != value)
                {
                    KeyPanelEditValue = value;
                    m_Value = value;
                    FirePropertyChanged("Value");
                }
            }
        }

        /// <summary>
        /// Set together with Value, but a subclass can also write it on its own, so the two values
        /// can differ.
        /// </summary>
        protected double KeyPanelEditValue
        {
            get { return editValueCF; }

            set { editValueCF = value; }
        }

        protected override object OptimizedValue
        {
            get { return Value; }
            set { Value = Convert.ToDouble(value); }
        }

        public virtual bool RequiresTransparency
        {
            get { return requiresTransparency; }
            set { requiresTransparency = value; }
        }

        public virtual bool ForceTransparency
        {
            get { return forceTransparency; }
            set { forceTransparency = value; }
        }

		/// <summary>
		/// Subscriptions made through INotifyPropertyChanged are routed to this event, so a
		/// subclass that overrides it also receives them.
		/// </summary>
		protected virtual event PropertyChangedEventHandler PropertyChanged
		{
			add 
			{
				propertyChanged += value;	
			}
			remove 
			{
				propertyChanged -= value;
			}
		}

        protected override void Dispose(bool disposing)
        {
            // Closes the symbol and disposes the background brush before calling the base Dispose,
            // whatever the disposing flag is.
            if (null != renderableBackground)
                RenderableControlService.CloseSymbol(renderableBackground);
            if (background != null)
            {
                background.DisposeDisposable();
                background = null;
            }
            base.Dispose(disposing);
        }

        protected IRenderableControlService RenderableControlService
        {
            get 
            {
                // Only a non-null result is cached. A null return leads to another container
                // lookup on the next access.
                if (renderableControlService == null)
                    renderableControlService = ServiceContainerCF.GetServiceSafe<IRenderableControlService>();

                return renderableControlService;
            }
        }

		#region INotifyPropertyChanged Members

		event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
		{
			add
			{
				PropertyChanged += value;
			}
			remove
			{
				PropertyChanged -= value;
			}
		}

		#endregion
	}
}
