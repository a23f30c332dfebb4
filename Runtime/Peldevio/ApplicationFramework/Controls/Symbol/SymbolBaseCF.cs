using System;
using System.ComponentModel;
using System.Drawing;
using Core.Component.Api.ComponentModel;
using Peldevio.ApplicationFramework.Attributes;
using Peldevio.ApplicationFramework.Common.Graphics.Logic;
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.Controls.Script;
using Peldevio.ApplicationFramework.Interfaces;
using System.Windows.Forms;
using Peldevio.ApplicationFramework.Common;
using Core.Api.Service;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Common.Graphics;
using Peldevio.ApplicationFramework.Controls.Controls;


namespace Peldevio.ApplicationFramework.Controls.Symbol
{
    /// <summary>
    /// displays a symbol.
    /// </summary>
    [ScriptAdapter(typeof(RenderableCFAdapter))]
    public abstract class SymbolBaseCF : BaseObject, ISupportInitialize
    {
        #region data members

        /// <summary>
        /// holds the shared variable <see cref="CurrentBitmap" />
        /// </summary>
        protected INativeBitmap m_NativeBitmap;

        /// <summary>
        /// holds the shared variable for <see cref="SymbolName" />
        /// </summary>
        protected string m_SymbolName;

        /// <summary>
        /// holds the shared variable <see cref="Transparent" />
        /// </summary>
        protected bool m_Transparent;

        /// <summary>
        /// holds the shared variable <see cref="Stretch" />
        /// </summary>
        protected bool m_Stretch;

        /// <summary>
        /// Holds the shared variable <see cref="BitmapEffect" />
        /// </summary>
        private BeveledBorders m_BitmapEffect;

        /// <summary>
        /// Holds the shared variable <see cref="IsInitialized" />
        /// </summary>
        private bool m_IsInitialized;

        private readonly ISymbolServiceCF m_SymbolService;

        private readonly ILazy<IDrawingServiceCF> m_DrawingServiceCF;
        #endregion

        /// <summary>
        /// creates the object
        /// </summary>
        protected SymbolBaseCF()
           : this(ServiceContainerCF.GetServiceSafe<ISymbolServiceCF>(), ServiceContainerCF.GetServiceLazy<IDrawingServiceCF>())
        {
        }

        /// <summary>
        /// creates the object
        /// </summary>
        protected SymbolBaseCF(ISymbolServiceCF symbolService, ILazy<IDrawingServiceCF> drawingServiceCF)
        {
            Assert.IsNotNull(drawingServiceCF, $"{symbolService} is null");
            
            m_Stretch = false;
            m_Transparent = false;

            m_SymbolService = symbolService;
            m_DrawingServiceCF = drawingServiceCF;
        }

        #region Properties

        /// <summary>
        /// gets or sets the symbol name
        /// </summary>
        public virtual string SymbolName
        {
            get
            {
                return m_SymbolName;
            }
            set
            {
                // this function is used by the IDE also
                m_SymbolName = value;
                if (!IsInitialized)
                {
                    Refresh();
                }
            }
        }



        /// <summary>
        /// <b>true</b> means the symbol will be displayed in a compact 
        /// fashion if possible (eg. DHTML, EVC). The transparency property is not supported though.<br/>
        /// If <b>false</b>, then the bitmap will be displayed normally.
        /// </summary>
        [PeldevioDefaultValue(false)]
        public virtual bool Transparent
        {
            get
            {
                return m_Transparent;
            }
            set
            {
                m_Transparent = value;
                if (!IsInitialized)
                {
                    Refresh();
                }
            }
        }

        /// <summary>
        /// flag to indicate if control should stretch image
        /// </summary>
        [PeldevioDefaultValue(false)]
        public bool Stretch
        {
            get
            {
                return m_Stretch;
            }

            set
            {
                if (value != m_Stretch)
                {
                    m_Stretch = value;
                    Refresh();
                }
            }
        }

        /// <summary>
        /// gets or sets the border of the control that is used as an effect
        /// </summary>
        [PeldevioDefaultValue(typeof(BitmapEffectCF), "0;0;None")]
        public BitmapEffectCF BitmapEffect
        {
            get
            {
                return CreateBitmapEffectObj().BitmapEffect;
            }
            set
            {
                if (m_BitmapEffect == null)
                {
                    m_BitmapEffect = new BeveledBorders();
                }
                CreateBitmapEffectObj().BitmapEffect = value;
            }
        }

        /// <summary>
        /// method must be called before accessing <see cref="m_BitmapEffect"/>
        /// </summary>
        /// <returns></returns>
        private BeveledBorders CreateBitmapEffectObj()
        {
            if (m_BitmapEffect == null)
            {
                m_BitmapEffect = new BeveledBorders();
            }

            return m_BitmapEffect;
        }

        protected virtual bool ShouldMakeSymbolTransparent { get { return Transparent; } }

        protected virtual bool IsSymbolTransparent { get { return SymbolService.IsTransparent(SymbolName); } }

        /// <summary>
        /// gets the flag <see cref="ISupportInitialize"/>
        /// </summary>
        protected bool IsInitialized
        {
            get { return m_IsInitialized; }
            private set { m_IsInitialized = value; }
        }

        protected ISymbolServiceCF SymbolService
        {
            get { return m_SymbolService; }
        }

        protected ILazy<IDrawingServiceCF> DrawingServiceCF
        {
            get { return m_DrawingServiceCF; }
        }

        #endregion Properties

        /// <summary>
        /// invalidates the control
        /// </summary>
        protected virtual void Refresh()
        {
            Invalidate();
        }

        /// <summary>
        /// this method is used by ScriptEngine. To draw change the <see cref="SymbolName"/> property.
        /// </summary>
        /// don't remove this property. ScriptEngine needs it.
        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
        public virtual INativeBitmap CurrentBitmap
        {
            get
            {
                if (m_NativeBitmap == null)
                {
                    m_NativeBitmap = SymbolService.GetSymbol(SymbolName);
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
            set
            {
                if (m_NativeBitmap != null)
                {
                    SymbolService.CloseSymbol(m_NativeBitmap);
                }

                m_NativeBitmap = value;
            }
        }

        /// <summary>
        /// gets the display image. normally this returns <see cref="ISymbolServiceCF.DefaultImage"/>
        /// </summary>
        /// <returns></returns>
        protected virtual INativeBitmap GetDefaultBitmap()
        {
            if (!String.IsNullOrEmpty(SymbolName))
            {
                return SymbolService.GetSymbol(SymbolName);
            }
            return SymbolService.DefaultImage;
        }

        /// <summary>
        /// gets the rectangle wehre the image is actually displayed
        /// </summary>
        protected virtual Rectangle ImageRectangle
        {
            get
            {
                INativeBitmap currentBitmap = CurrentBitmap;

                if (currentBitmap == null)
                {
                    return Rectangle;
                }

                // estimate the actual size of the Image so it can be centered if Stretch == false
                Size imageSize = Stretch ? new Size(Rectangle.Width, Rectangle.Height) : new Size(Math.Min(currentBitmap.Information.Width, Rectangle.Width), Math.Min(currentBitmap.Information.Height, Rectangle.Height));

                Rectangle rect = Rectangle;

                // calculate the final rectangle the image should be drawn into
                return new Rectangle(rect.X + (rect.Width - imageSize.Width) / 2, rect.Y + (rect.Height - imageSize.Height) / 2, imageSize.Width, imageSize.Height);
            }
        }

        /// <summary>
        /// Places the symbol inside the control that paints it (e.g. a button), without
        /// invalidating the form while it paints.
        /// </summary>
        public void SetBounds(Rectangle bounds)
        {
            m_Rectangle = bounds;
        }

        /// <summary>
        /// draws the control.
        /// </summary>
        /// <param name="g"></param>
        public override void OnPaint(OffscreenGraphics g)
        {
            if (!Visible) return;

            // square rect
            Rectangle rect = ImageRectangle;

            // switch to draw masked images
            if (m_BitmapEffect != null)
            {
                // draw the border effect and draw the image inside it
                int borderOverlap = 0;
                if (m_BitmapEffect != null)
                {
                    m_BitmapEffect.Draw(g, rect, Color.Gray);

                    borderOverlap = m_BitmapEffect.BitmapEffect.BevelWidth;

                    rect.X += borderOverlap;
                    rect.Y += borderOverlap;
                    rect.Width -= 2 * borderOverlap;
                    rect.Height -= 2 * borderOverlap;
                }
            }

            DrawImage(g.CurrentGraphics, rect);
        }

        /// <summary>
        /// Draws the symbol passed onto the graphics canvas passed.
        /// Will draw the image according to the stretch and transparent properties.
        /// </summary>
        /// <param name="graphics">The canvas to draw the symbol onto.</param>
        protected virtual void DrawImage(Graphics graphics, Rectangle destinationRectangle)
        {
            INativeBitmap native = CurrentBitmap;

            if (native == null)
                return;

            native.DrawImage(ShouldMakeSymbolTransparent, graphics, destinationRectangle, SymbolService, DrawingServiceCF.Value);
        }



        #region ISupportInitialize Members

        protected virtual void BeginInit()
        {
            IsInitialized = true;
        }

        protected virtual void EndInit()
        {
            IsInitialized = false;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing"><b>True</b> if managed resources should be disposed, otherwise <b>false</b>.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && SymbolService != null)
            {
                SymbolService.CloseSymbol(m_NativeBitmap);
            }

            base.Dispose(disposing);
        }

        protected override bool ShouldBeep
        {
            get { return HasInteractionActions; }
        }

        void ISupportInitialize.BeginInit()
        {
            BeginInit();
        }

        void ISupportInitialize.EndInit()
        {
            EndInit();
        }
        #endregion
    }
}
