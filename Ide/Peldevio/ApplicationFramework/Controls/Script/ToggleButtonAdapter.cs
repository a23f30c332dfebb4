/*
 * Adapts a WPF ToggleButton, keeping its own reference to it beside the base class's copy. It
 * relays the button's Click as a plain Click event from the adapter, and exposes IsChecked as a
 * bool and the foreground brush as FontColor.
 */
using Peldevio.ApplicationFramework.Common.Graphics.Logic;
using Peldevio.ApplicationFramework.Controls.Logic;
using Peldevio.ApplicationFramework.Interfaces;
using Core.Controls.Api.Attributes;
using Peldevio.ApplicationFramework.Attributes;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls.Primitives;

namespace Peldevio.ApplicationFramework.Controls.Script
{
    public class ToggleButtonAdapter : WindowsContentControlAdapter, IToggleButtonAdapter
    {
        #region Methods

        void button_Click(object sender, RoutedEventArgs e)
        {
            this.FireClick();
        }

        /// <summary>
        /// Raised with the adapter as sender and empty arguments, not the WPF routed arguments;
        /// subclasses may override it.
        /// </summary>
        protected virtual void FireClick()
        {
            if (this.Click != null)
            {
                this.Click(this, EventArgs.Empty);
            }
        }

        #endregion

        #region Attributes

        /// <summary>
        /// Set only by the AdaptedObject setter; Checked and the getter read it directly.
        /// </summary>
        private ToggleButton button;

        #endregion

        #region Constructor

        public ToggleButtonAdapter()
        {

        }

        #endregion

        #region Events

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

        #region Properties

        public override object AdaptedObject
        {
            get
            {
                return this.button;
            }
            set
            {
                // The direct cast throws InvalidCastException for any other type, before Click is
                // subscribed or the base class stores the value.
                this.button = (ToggleButton)value;
                this.button.Click += this.button_Click;
                base.AdaptedObject = value;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Always)]
        public bool Checked
        {
            get
            {
                // IsChecked is nullable for the indeterminate state; null reads as false, so an
                // indeterminate button reports Checked false, and the setter writes only true or
                // false.
                return this.button.IsChecked.GetValueOrDefault();
            }
            set
            {
                this.button.IsChecked = value;
            }
        }

        #endregion

        #region Event

        [EditorBrowsable(EditorBrowsableState.Always)]
        public event EventHandler Click;

        event EventHandler IToggleButtonAdapter.Click
        {
            add
            {
                this.Click += value;
            }
            remove
            {
                this.Click -= value;
            }
        }

        #endregion
    }
}
