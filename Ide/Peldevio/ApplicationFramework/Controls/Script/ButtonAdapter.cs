/*
 * Exposes a WPF-based Button to scripts as a one-time-bound adapter. The adapter forwards the
 * button's Click as its own Click event, with the adapter as sender. Preview mouse presses go into
 * the base mouse handling.
 */
using System;
using System.ComponentModel;
using Peldevio.ApplicationFramework.Controls;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Controls.Script
{
    public class ButtonAdapter : TextElementAdapter, IButtonAdapter, ITextControlAdapter, IColorControlAdapter
    {
        /// <summary>
        /// Set only by the AdaptedObject setter, and returned by the getter. It stays null until
        /// binding, so Name dereferences null before that.
        /// </summary>
        private Button m_Button;

        public ButtonAdapter()
        {
        }

        public override object AdaptedObject
        {
            get
            {
                return m_Button;
            }

            // The getter returns m_Button, so ThrowIfAdaptedObjectInitialized passes only on the
            // first assignment. A non-Button or null throws ArgumentException. Click is hooked
            // directly and stays hooked for the adapter's lifetime.
            set
            {
                ThrowIfAdaptedObjectInitialized();
                Button button = value as Button;
                if (button == null)
                {
                    throw new ArgumentException(string.Format(global::adf.bry(38867), value));
                }

                base.AdaptedObject = button;
                m_Button = button;
                m_Button.PreviewMouseDown += new System.Windows.Input.MouseButtonEventHandler(OnMouseDown);
                m_Button.Click += AdaptedObject_Click;
                m_Button.PreviewMouseUp += new System.Windows.Input.MouseButtonEventHandler(OnMouseUp);
            }
        }

        [EditorBrowsable(EditorBrowsableState.Always)]
        public override string Name
        {
            get
            {
                return m_Button.Name;
            }
        }

        /// <summary>
        /// Field-like event. FireClick raises it with EventArgs.Empty, so the routed click data
        /// does not reach scripts.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Always)]
        public event EventHandler Click;

        protected virtual void FireClick()
        {
            if (Click != null)
            {
                Click(this, System.EventArgs.Empty);
            }
        }

        private void AdaptedObject_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            FireClick();
        }

        /// <summary>
        /// Routes the interface event into the same Click delegate, so FireClick reaches both kinds
        /// of subscriber.
        /// </summary>
        event EventHandler IButtonAdapter.Click
        {
            add
            {
                Click += value;
            }

            remove
            {
                Click -= value;
            }
        }
    }
}
