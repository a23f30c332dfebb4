/*
 * Exposes the text and foreground brush of whatever object is adapted, for objects that implement
 * ITextItem or IFontInfo, and routes the ITextControlAdapter members to the public virtual
 * properties.
 */
using Peldevio.ApplicationFramework.Common.Graphics.Logic;
using Peldevio.ApplicationFramework.Interfaces;
using Core.Controls.Api.Attributes;
using Peldevio.ApplicationFramework.Attributes;
using Peldevio.ApplicationFramework.Controls.Logic;
using System.ComponentModel;

namespace Peldevio.ApplicationFramework.Controls.Script
{
    public class TextElementAdapter : ColorElementAdapter, ITextControlAdapter
    {
        #region Properties

        private ITextItem ITextItemObject
        {
            get
            {
                return this.AdaptedObject as ITextItem;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Always)]
        public virtual string Text
        {
            get
            {
                // An adapted object that is not an ITextItem reads as null text, and the setter
                // below ignores writes to it instead of throwing.
                var textItem = this.ITextItemObject;
                if (textItem == null)
                {
                    return null;
                }

                return textItem.Text;
            }
            set
            {
                if (this.ITextItemObject != null)
                {
                    this.ITextItemObject.Text = value;
                }
            }
        }

        /// <summary>
        /// Reading and writing go through BrushHelper with IFontInfo as the type argument; the
        /// attribute ties this property to the name Foreground.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Always)]
        [AdaptedProperty("Foreground")]
        public virtual BrushCF FontColor
        {
            get
            {
                return BrushHelper.GetBrush<IFontInfo>(this.AdaptedObject);
            }
            set
            {
                BrushHelper.ApplyBrush<IFontInfo>(this.AdaptedObject, value);
            }
        }

        #endregion

        #region ITextControlAdapter Members

        string ITextControlAdapter.Text
        {
            get
            {
                return this.Text;
            }
            set
            {
                this.Text = value;
            }
        }

        IBrushCF ITextControlAdapter.FontColor
        {
            get
            {
                return this.FontColor;
            }
            set
            {
                // An IBrushCF that is not a BrushCF is turned into null by the as cast before it
                // reaches the setter.
                this.FontColor = value as BrushCF;
            }
        }

        #endregion
    }
}
