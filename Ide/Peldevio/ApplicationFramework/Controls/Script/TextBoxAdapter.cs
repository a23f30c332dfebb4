/*
 * Wraps the framework TextBox behind ITextBoxAdapter, adding focus events to the text and colour
 * members inherited from TextElementAdapter. Setting AdaptedObject checks the type, stores the box
 * through the base class and hooks its preview mouse events. GotFocus and LostFocus stay attached
 * to the box's WPF events only while they have subscribers. The explicit interface members forward
 * to the virtual public ones.
 */
using System;
using Peldevio.ApplicationFramework.Interfaces;
using System.Windows.Controls;
using System.Windows;
using System.ComponentModel;

namespace Peldevio.ApplicationFramework.Controls.Script
{
    public class TextBoxAdapter : TextElementAdapter, ITextBoxAdapter
    {

        #region Properties

        private Peldevio.ApplicationFramework.Controls.TextBox TextBox
        {
            get
            {
                return AdaptedObject as Peldevio.ApplicationFramework.Controls.TextBox;
            }
        }

        public override object AdaptedObject
        {
            set
            {
                this.ThrowIfAdaptedObjectInitialized();

                // A wrong type, including null, throws ArgumentException before anything is stored
                // or subscribed.
                var textBox = value as Peldevio.ApplicationFramework.Controls.TextBox;
                if (textBox == null)
                    throw new ArgumentException(string.Format("Expected value of type '{0}', got '{1}'", typeof(Peldevio.ApplicationFramework.Controls.TextBox).Name, value));

                base.AdaptedObject = textBox;

                // Handlers are attached only after the base setter has stored the box, because the
                // TextBox property reads it back from AdaptedObject.
                this.TextBox.PreviewMouseUp += OnMouseUp;
                this.TextBox.PreviewMouseDown += OnMouseDown;
            }
        }

        #endregion

        #region ITextBoxAdapter Members

        /// <summary>
        /// Backing delegates; null means there are no subscribers, and it also means the box's WPF
        /// handler is detached.
        /// </summary>
        private event EventHandler gotFocus;

        private event EventHandler lostFocus;

        #endregion

        #region Methods

        protected void FireGotFocus()
        {
            if (this.gotFocus != null)
            {
                this.gotFocus(this, EventArgs.Empty);
            }
        }

        protected void FireLostFocus()
        {
            if (this.lostFocus != null)
            {
                this.lostFocus(this, EventArgs.Empty);
            }
        }

        void textBox_GotFocus(object sender, RoutedEventArgs e)
        {
            this.FireGotFocus();
        }

        void textBox_LostFocus(object sender, RoutedEventArgs e)
        {
            this.FireLostFocus();
        }

        [EditorBrowsable(EditorBrowsableState.Always)]
        public virtual event EventHandler GotFocus
        {
            add
            {
                // Only the first subscriber hooks the box, so two added handlers still share one
                // WPF subscription. The adapted object must already be set, or TextBox is null
                // here.
                if (this.gotFocus == null)
                {
                    this.TextBox.GotFocus += textBox_GotFocus;
                }

                this.gotFocus += value;
            }
            remove
            {
                this.gotFocus -= value;
                // Detaches from the box once the last handler is gone; removing one of two
                // handlers keeps the WPF subscription.
                if (this.gotFocus == null)
                {
                   this.TextBox.GotFocus -= textBox_GotFocus;
                }
            }
        }

        [EditorBrowsable(EditorBrowsableState.Always)]
        public virtual event EventHandler LostFocus
        {
            add
            {
                if (this.lostFocus == null)
                {
                   this.TextBox.LostFocus += textBox_LostFocus;
               }
                this.lostFocus += value;
            }
            remove
            {
                this.lostFocus -= value;
                if (this.lostFocus == null)
                {
                    this.TextBox.LostFocus -= textBox_LostFocus;
                }
            }
        }

        string ITextBoxAdapter.Text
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

        /// <summary>
        /// Goes through the virtual GotFocus so that a subclass override also sees interface
        /// subscriptions.
        /// </summary>
        event EventHandler ITextBoxAdapter.GotFocus
        {
            add
            {
                this.GotFocus += value;
            }
            remove
            {
                this.GotFocus -= value;
            }
        }

        event EventHandler ITextBoxAdapter.LostFocus
        {
            add
            {
                this.LostFocus += value;
            }

            remove
            {
                this.LostFocus -= value;
            }
        }

        #endregion
    }
}
