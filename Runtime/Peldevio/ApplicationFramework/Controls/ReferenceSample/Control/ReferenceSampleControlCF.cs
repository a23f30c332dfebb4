/*
 * Provides a read-only text box that draws its Value object's string on top of the normal text box
 * painting. The string sits right-aligned on the top line without wrapping, in the foreground
 * colour. A CustomValue set on the control is copied into Text as its ToString result. The
 * designer serialises the sub-item list by content and hides Value. The sub-item and list types
 * give that list a bindable element with a display name.
 */
namespace Peldevio.ApplicationFramework.Controls.ReferenceSample.Control
{
    using Core.Component.Api.ComponentModel;
    using Peldevio.ApplicationFramework.Common.Data;
    using Peldevio.ApplicationFramework.Controls.Controls;
    using System.ComponentModel;
    using System.Drawing;

    public class ReferenceSampleControlCF : TextBox
    {
        /// <summary>
        /// Far alignment with NoWrap keeps the Value text against the right edge of the content
        /// rectangle on one line, and Near keeps it at the top.
        /// </summary>
        private readonly StringFormat formatFlags;

        private ReferenceSampleCustomValueCF customValue;

        private ReferenceSampleControlSubItemsList ownedList;

        private object value;

        public ReferenceSampleControlCF()
        {
            this.ReadOnly = true;
            this.TextVerticalAlignment = "Top";
            this.Foreground = Color.White;
            this.formatFlags = new StringFormat(StringFormatFlags.NoWrap);
            this.formatFlags.Alignment = StringAlignment.Far;
            this.formatFlags.LineAlignment = StringAlignment.Near;
            this.ownedList = new ReferenceSampleControlSubItemsList();
        }

        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Content)]
        public ReferenceSampleControlSubItemsList MyOwnedList
        {
            get
            {
                return this.ownedList;
            }
            set
            {
                this.ownedList = value;
            }
        }

        /// <summary>
        /// Unlike the Value setter, this path also invalidates, so a value arriving through it
        /// repaints at once.
        /// </summary>
        protected override object OptimizedValue
        {
            get
            {
                return this.Value;
            }
            set
            {
                this.Value = value;
                base.Invalidate();
            }
        }

        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
        public object Value
        {
            get
            {
                return this.value;
            }
            set
            {
                this.value = value;
            }
        }

        /// <summary>
        /// Setting the same reference again does nothing. Setting null keeps the current Text, and
        /// a new non-null value replaces Text with its ToString result.
        /// </summary>
        public ReferenceSampleCustomValueCF CustomValue
        {
            get
            {
                return this.customValue;
            }
            set
            {
                if ((object)this.customValue == (object)value)
                {
                    return;
                }
                this.customValue = value;
                if (this.customValue != null)
                {
                    this.Text = this.customValue.ToString();
                }
            }
        }

        /// <summary>
        /// The Value string is drawn after the base paint, so it lies on top of whatever the base
        /// text box drew; a null Value adds nothing.
        /// </summary>
        public override void OnPaint(OffscreenGraphics offscreenGraphics)
        {
            base.OnPaint(offscreenGraphics);
            if (this.Value != null)
            {
                offscreenGraphics.DrawString(this.Value.ToString(), this.Font, offscreenGraphics.CreateSolidBrush(this.Foreground), this.GetContentRectangle(offscreenGraphics), this.formatFlags);
            }
        }
    }

    [ComponentSerializationWithoutSite]
    public class ReferenceSampleControlSubItem : BindableObject
    {
        private string displayName;

        public string DisplayName
        {
            get
            {
                return this.displayName;
            }
            set
            {
                this.displayName = value;
            }
        }

        public ReferenceSampleControlSubItem()
        {
        }
    }

    public class ReferenceSampleControlSubItemsList : BindingList<ReferenceSampleControlSubItem>
    {
        public ReferenceSampleControlSubItemsList()
        {
        }
    }
}
