/*
 * Exposes a TextBase description to scripts as a color control, keeping a typed reference of its
 * own while also handing the same object to the base adapter. Text, font and color properties read
 * and write the description directly, and the color control's Fill, Outline and OutlineThickness
 * are redirected to the description's Background, BorderBrush and BorderThickness.
 * GetAdaptedProperty applies the same renaming to property names, so a caller asking about Fill is
 * pointed to Background.
 */
using Peldevio.ApplicationFramework.Attributes;
using Peldevio.ApplicationFramework.Common.Graphics.Logic;
using Peldevio.ApplicationFramework.Controls.Controls;
using Peldevio.ApplicationFramework.Interfaces;
using System.ComponentModel;

namespace Peldevio.ApplicationFramework.Controls.Script
{
    public class TextControlCFAdapter : ColorControlCFAdapter, ITextControlAdapter
    {
        private TextBase adaptedDescription = null;
        public override object AdaptedObject
        {
            get { return adaptedDescription; }
            set
            {
                // The cast throws if value is not a TextBase, and because it runs before the base
                // setter, the base adapter is left untouched in that case.
                adaptedDescription = (TextBase)value;
                base.AdaptedObject = value;
            }
        }
        [EditorBrowsable(EditorBrowsableState.Always)]
        public virtual string Text
        {
            get { return adaptedDescription.Text; }
            set { adaptedDescription.Text = value; }
        }

        /// <summary>
        /// Explicit interface members forward to the virtual public properties, so a subclass
        /// override also applies when called through ITextControlAdapter.
        /// </summary>
        string ITextControlAdapter.Text
        {
            get { return Text; }
            set { Text = value; }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public virtual string FontFamily
        {
            get { return adaptedDescription.FontFamily; }
            set { adaptedDescription.FontFamily = value;}
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public virtual int FontSizePixels
        {
            get { return adaptedDescription.FontSizePixels; }
            set { adaptedDescription.FontSizePixels = value; }
        }

        [EditorBrowsable(EditorBrowsableState.Always)]
        public override BrushCF Fill
        {
            get { return adaptedDescription.Background; }
            set { adaptedDescription.Background = value; }
        }

        [EditorBrowsable(EditorBrowsableState.Always)]
        public override BrushCF Outline
        {
            get { return adaptedDescription.BorderBrush; }
            set { adaptedDescription.BorderBrush = value; }
        }

        [EditorBrowsable(EditorBrowsableState.Always)]
        public override double OutlineThickness
        {
            // Only the Top side is reported, and the setter truncates, so 2.7 is stored as a
            // thickness of 2.
            get { return adaptedDescription.BorderThickness.Top; }
            set { adaptedDescription.BorderThickness = new ThicknessCF((int)value); }
        }

        [AdaptedPropertyAttribute("Foreground")]
        public virtual BrushCF FontColor
        {
            // A new BrushCF is built from the foreground on every read, and the setter keeps only
            // StartColor, so no other brush data is stored.
            get { return new BrushCF(adaptedDescription.Foreground); }
            set { adaptedDescription.Foreground = value.StartColor; }
        }

        IBrushCF ITextControlAdapter.FontColor
        {
            get { return FontColor; }
            set { FontColor = value as BrushCF; }
        }

        const string BackgroundPropertyName = "Background";

        const string BorderBrushPropertyName = "BorderBrush";

        const string BorderThicknessPropertyName = "BorderThickness";

        public override string GetAdaptedProperty(string propertyName)
        {
            while (propertyName == "Fill")
            {
                return "Background";
            }
            while (propertyName == "Outline")
            {
                return "BorderBrush";
            }
            while (propertyName == "OutlineThickness")
            {
                return "BorderThickness";
            }
            return base.GetAdaptedProperty(propertyName);
        }
    }
}
