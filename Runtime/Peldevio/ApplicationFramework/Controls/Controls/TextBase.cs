/*
 * Holds the text, colors, border, bevel and background settings of a text control built on
 * FontObject, and draws fill, border and bevel through OffscreenGraphics using those settings.
 * Most public setters call Invalidate so the next paint shows the change, and Background and
 * BorderBrush also signal that background rendering is affected. BeginInit and EndInit bracket
 * bulk setup, and EndInit re-assigns Text for multi-line controls once setup ends. Dispose
 * detaches a PropertyChanged handler from the background brush.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using Resco.Controls.CommonControls;
using Peldevio.ApplicationFramework.Attributes;
using Peldevio.ApplicationFramework.Common.Graphics.Logic;
using Peldevio.ApplicationFramework.Controls.Script;
using Peldevio.ApplicationFramework.Interfaces;
using Core.Component.Api.ComponentModel;

namespace Peldevio.ApplicationFramework.Controls.Controls
{
    [ScriptAdapter(typeof(TextControlCFAdapter))]
    public class TextBase : FontObject 
    {
        private string _text;
        private BrushCF _background;
        private ThicknessCF _borderThickness;
        private bool _disposed;
        private BeveledBorders _beveledBorders;
        private bool _wordWrap;
        private bool _multiLine;
        private Color _foreground = Color.Black;
        private Color _disableColor;
        private Color _borderColor;
        private bool _isInitializing;

        public TextBase()
        {
            Foreground = Color.Black;
            Background = BrushCF.Empty;
            BitmapEffect = BitmapEffectCF.Empty;
            BorderThickness = ThicknessCF.Empty;
            DisableColor = Color.DimGray;
            BorderColor = Color.Empty;

            _text = string.Empty;
        }

        [PeldevioDefaultValue(typeof(BitmapEffectCF), "0;0;None")]
        public BitmapEffectCF BitmapEffect
        {
            get { return BeveledBorders.BitmapEffect; } //don't use lazy initialization here
            set
            {
                // Only a non-null value forces the bevel holder to exist here, so assigning null
                // on a fresh control still reaches BeveledBorders, which creates it lazily.
                if ( value != null &&  _beveledBorders == null )
                    _beveledBorders = new BeveledBorders();

                BeveledBorders.BitmapEffect = value;
            }
        }

        public BeveledBorders BeveledBorders
        {
            get
            {
                if (_beveledBorders == null)
                    _beveledBorders = new BeveledBorders();
                return _beveledBorders;
            }
        }

        [PeldevioDefaultValue(false)]
        public bool WordWrap
        {
            get
            {
                return _wordWrap;
            }
            set
            {
                // The setter invalidates even when the value is unchanged; wrapping takes effect
                // through the StringFormat override below.
                _wordWrap = value;
                Invalidate();
            }
        }

        protected override System.Drawing.StringFormat StringFormat
        {
            get
            {
                var sf = base.StringFormat;
                // The base format always carries NoWrap; it is cleared only when wrapping is on.
                if( WordWrap )
                    sf.FormatFlags &= ~StringFormatFlags.NoWrap;
                return sf;
            }
        }

        [PeldevioDefaultValue(false)]
        public bool MultiLine
        {
            get
            {
                return _multiLine;
            }
            set
            {
                // Stored and invalidated unconditionally; RemoveLineBreaks takes this flag as its
                // multiLine argument to decide whether line breaks survive.
                _multiLine = value;
                Invalidate();
            }
        }

        public virtual Color Foreground
        {
            get { return _foreground; }
            set
            {
                //Strip opacity
                _foreground =
                    Color.FromArgb(
                        value.R,
                        value.G,
                        value.B);

                Invalidate();
            }
        }

        public bool ShouldSerializeForeground()
        {
            var c = Foreground;
            // Because the setter forces alpha to 255, this is false only for opaque black, the
            // value ResetForeground restores.
            if( c.A == byte.MaxValue &&
                c.R == 0 &&
                c.G == 0 &&
                c.B == 0 )
                return false;
            return true;
        }

        public void ResetForeground()
        {
            Foreground = Color.Black;
        }

        [PeldevioDefaultValue(typeof(BrushCF), ";;None")]
        public virtual BrushCF BorderBrush
        {
            // A new brush is built from BorderColor on every read, so changes made to the returned
            // brush are not kept.
            get { return new BrushCF(BorderColor); }
            set
            {
                // A null brush leaves BorderColor as it was, but background rendering is still
                // flagged and the control repainted.
                if ( value != null )
                    BorderColor = value.StartColor;

                OnAffectsBackgroundRendering();
                Invalidate();
            }
        }

        protected virtual Color DisableColor
        {
            get { return _disableColor; }
            private set { _disableColor = value; }
        }
        protected virtual Color BorderColor
        {
            get { return _borderColor; }
            private set { _borderColor = value; }
        }

        [Core.Component.Api.ComponentModel.PeldevioDefaultValue(typeof(ThicknessCF), "0;0;0;0")]
        public virtual ThicknessCF BorderThickness
        {
            get
            {
                // Lazily replaces a missing thickness, so assigning null makes the next read
                // return a fresh ThicknessCF.
                if (_borderThickness == null)
                    _borderThickness = new ThicknessCF();
                return _borderThickness;
            }
            set { _borderThickness = value; Invalidate(); }
            
        }

        protected void DrawBevel(OffscreenGraphics offscreenGraphics)
        {
            // Reads the field directly, so the bevel holder must already exist; the constructor's
            // BitmapEffect assignment is what creates it when BitmapEffectCF.Empty is not null.
            // Top thickness alone sets the bevel's border width.
            _beveledBorders.Draw(
                offscreenGraphics,
                Rectangle,
                Background.StartColor,
                BorderColor,
                (int) BorderThickness.Top );
        }

        protected void DrawBorder(OffscreenGraphics offscreenGraphics)
        {
            // The bevel width is passed along so the border can account for the space the bevel
            // occupies.
            offscreenGraphics.DrawBorder(Rectangle,
                  BorderColor, BorderThickness, BeveledBorders.BitmapEffect.BevelWidth);           
        }


        protected void DrawFill(OffscreenGraphics offscreenGraphics)
        {
            offscreenGraphics.DrawFill(Rectangle, Background, BorderThickness, BitmapEffect.BevelWidth);
        }

        [PeldevioLocalizable(true)]
        public virtual string Text
        {
            get
            {
                return _text;
            }

            set
            {
                // Equal text is ignored, so assigning the same string neither stores nor repaints.
                if (_text != value)
                {
                    _text = value;
                    Invalidate();
                }
            }
        }

        [PeldevioDefaultValue(typeof(BrushCF), ";;None")]
        public virtual BrushCF Background
        {
            get
            {
                return _background;
            }

            set
            {
                // The same brush instance is ignored; only reference identity is checked, not
                // equal colors.
                if (ReferenceEquals(_background, value))
                    return;

                // Null is normalized to BrushCF.Empty, so after the constructor runs the getter
                // does not return null.
                if (value == null)
                    value = BrushCF.Empty;

                _background = value;
                OnAffectsBackgroundRendering();
                Invalidate();
            }
        }
        private void Background_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            Invalidate();
        }

        public static string RemoveLineBreaks(bool multiLine, string text)
        {
            // Null and empty input both return string.Empty.
            if (string.IsNullOrEmpty(text))
                return string.Empty;

            if (multiLine)
                return text;

            //need to remove linebreaks
            if (text.IndexOfAny(new[] { '\n', '\r' }) != -1)
            {
                //replace \n with spaces
                text = text.Replace("\n", " ");

                //then strip \r
                text = text.Replace("\r", string.Empty);
            }
            return text;
        }
        protected virtual Rectangle GetContentRectangle(OffscreenGraphics offscreenGraphics)
        {
            // Builds the outer rectangle from Left, Top, Width and Height, then lets the graphics
            // object account for border thickness and bevel width.
            return  offscreenGraphics.GetContentRectangle(new Rectangle(Left, Top, Width, Height),
                                                   BorderThickness, BeveledBorders.BitmapEffect.BevelWidth);
             
        }

        protected override void BeginInit()
        {
            IsInitializing = true;
            base.BeginInit();
        }

        protected override void EndInit()
        {
            // The flag is cleared before Text is re-assigned, so the Text setter runs outside
            // initialization.
            IsInitializing = false;

            if (MultiLine)
            {
                //needed to re-calculate text buffer, 
                Text = Text;
            }

            // Runs after this class's own work, so the base sees the flag already cleared.
            base.EndInit();
        }

        protected virtual bool IsInitializing
        {
            get { return _isInitializing; }
            private set { _isInitializing = value; }   
        }

        protected override void Dispose(bool disposing)
        {
            // The guard makes handler removal run once, while base.Dispose is still called on
            // every invocation.
            if (!_disposed)
            {
                if (disposing)
                {
                    if (this._background != null)
                        ((INotifyPropertyChanged)this._background).PropertyChanged -= Background_PropertyChanged;
                }
                _disposed = true;
            }

            base.Dispose(disposing);
        }
    }
}
