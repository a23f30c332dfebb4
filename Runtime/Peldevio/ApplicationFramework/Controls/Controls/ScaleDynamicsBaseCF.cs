/*
 * Base for scale-style renderable controls that keeps font and color settings as plain properties
 * and turns them into drawing objects only when initialization ends. The constructor sets a white
 * foreground, 11-pixel Tahoma, not bold or italic, with the scale shown. The public setters other
 * than ScaleColor store the value and raise a property change by name. EndInit, reached through
 * ISupportInitialize, builds the Font and the two SolidBrush objects from the stored settings, so
 * derived drawing code should use them only after initialization has ended. Dispose releases the
 * brushes and clears the font before calling the base class.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using Core.Component.Api.ComponentModel;
using Peldevio.ApplicationFramework.Common.Graphics.Logic;
using Peldevio.ApplicationFramework.Controls.Controls;

namespace Peldevio.ApplicationFramework.Controls.Controls
{
    public abstract class ScaleDynamicsBaseCF : RenderableControlCF, ISupportInitialize
    {
        /// <summary>
        /// The defaults match the PeldevioDefaultValue attributes on FontFamily, Bold, Italic and
        /// ScaleVisible. ScaleColor gets no default here, so it must be assigned before EndInit
        /// reads its StartColor.
        /// </summary>
        public ScaleDynamicsBaseCF()
        {
            Foreground = new BrushCF(Color.White, Color.White, Interfaces.FillDirection.Horizontal);
            FontSizePixels = 11;
            Bold = false;
            Italic = false;
            FontFamily = "Tahoma";
            scaleVisible = true;
        }

        /// <summary>
        /// Built only in EndInit from FontFamily, FontSizePixels, Bold and Italic; changing those
        /// later does not rebuild it.
        /// </summary>
        protected Font Font
        {
            get { return font; }
            set { font = value; }
        }

        /// <summary>
        /// Gets or sets the name of the font that is displayed within the control.
        /// </summary>
        [PeldevioDefaultValue("Tahoma")]
        public string FontFamily
        {
            get
            {
                return fontFamily;
            }
            set
            {
                fontFamily = value;
                FirePropertyChanged("FontFamily");
            }
        }

        public int FontSizePixels
        {
            get
            {
                return fontSizePixels;
            }
            set
            {
                fontSizePixels = value;
                FirePropertyChanged("FontSizePixels");
            }
        }

        /// <summary>
        /// Gets or sets the brush for the foreground of the bar.
        /// </summary>
        protected SolidBrush ForegroundBrush
        {
            // Created in EndInit from the start color of Foreground only, so a second color in the
            // BrushCF has no effect on it.
            get { return uniForegroundBrush; }
            set { uniForegroundBrush = value; }
        }

        /// <summary>
        /// Gets or sets the brush for the foreground (inferior area) of the bar.
        /// </summary>
        public virtual BrushCF Foreground
        {
            // Replacing the brush does not rebuild ForegroundBrush; that happens only in EndInit.
            set
            {
                foreground = value;
                FirePropertyChanged("Foreground");
            }
            get
            {
                return foreground;
            }
        }

        /// <summary>
        /// Gets or sets the brush for the color of the scale.
        /// </summary>
        protected SolidBrush ScaleColorBrush
        {
            get { return uniScaleColorBrush; }
            set { uniScaleColorBrush = value; }
        }

        /// <summary>
        /// Gets or sets the color of the scale.
        /// </summary>
        public BrushCF ScaleColor
        {
            set
            {
                // Assigning the same instance returns early, and no property change is raised for
                // this setting.
                if (scaleColor == value)
                    return;

                scaleColor = value;
            }
            get
            {
                return scaleColor;
            }
        }

        /// <summary>
        /// Gets or sets whether typeface is bold.
        /// </summary>
        [PeldevioDefaultValue(false)]
        public bool Bold
        {
            get
            {
                return bold;
            }
            set
            {
                bold = value;
                FirePropertyChanged("Bold");
            }
        }

        /// <summary>
        /// Gets or sets whether typeface is italic.
        /// </summary>
        [PeldevioDefaultValue(false)]
        public bool Italic
        {
            get { return italic; }
            set
            {
                italic = value;
                FirePropertyChanged("Italic");
            }
        }

        /// <summary>
        /// Gets or sets whether scale line(s) will be displayed
        /// </summary>
        [PeldevioDefaultValue(true)]
        public bool ScaleVisible
        {
            get
            {
                return scaleVisible;
            }
            set
            {
                scaleVisible = value;
                FirePropertyChanged("ScaleVisible");
            }
        }

        protected virtual void BeginInit()
        {
        }

        protected virtual void EndInit()
        {
            // updateIndicatorValue is a readonly field set to false at its declaration, so false
            // is always passed here.
            Font = TextMeasurementHelper.GetFont(FontFamily, FontSizePixels, bold, italic, updateIndicatorValue);

            ForegroundBrush = new SolidBrush(Foreground.StartColor);
            // ScaleColor must be non-null at this point, or reading StartColor throws.
            ScaleColorBrush = new SolidBrush(ScaleColor.StartColor);
        }

        protected override void Dispose(bool disposing)
        {
            // The font is only dropped, while the brushes below are released through
            // DisposeDisposable and then set to null, so a repeated call skips them. Setting
            // Foreground to null also raises its property change during disposal.
            Font = null;

            if (Foreground != null)
            {
                Foreground.DisposeDisposable();
                Foreground = null;
            }

            if (ForegroundBrush != null)
            {
                ForegroundBrush.DisposeDisposable();
                ForegroundBrush = null;
            }

            if (ScaleColorBrush != null)
            {
                ScaleColorBrush.DisposeDisposable();
                ScaleColorBrush = null;
            }

            if (ScaleColor != null)
            {
                ScaleColor.DisposeDisposable();
                ScaleColor = null;
            }

            base.Dispose(disposing);
        }
        Font font;
        String fontFamily;
        int fontSizePixels;
        SolidBrush uniForegroundBrush;
        BrushCF foreground;
        SolidBrush uniScaleColorBrush;
        BrushCF scaleColor;
        bool bold = false;
        bool italic = false;
        bool scaleVisible;
        private readonly bool updateIndicatorValue = false;

        /// <summary>
        /// The explicit interface members forward to the protected virtual methods, so derived
        /// classes can override the init steps.
        /// </summary>
        void ISupportInitialize.BeginInit()
        {
            BeginInit();
        }

        void ISupportInitialize.EndInit()
        {
            EndInit();
        }
    }
}
