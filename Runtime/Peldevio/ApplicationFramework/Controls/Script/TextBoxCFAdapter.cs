/*
 * Exposes a TextBox to scripts through its text and focus events, re-raising the box's GotFocus
 * and LostFocus with this adapter as sender. Each event subscribes to the underlying box only when
 * its first script handler is added, and it unsubscribes once the last handler is removed, so an
 * idle adapter leaves no handler on the control. The ITextBoxAdapter members forward to the public
 * ones.
 */
using System;
using Peldevio.ApplicationFramework.Controls.Controls;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Controls.Script
{
    public class TextBoxCFAdapter : TextControlCFAdapter, ITextBoxAdapter
    {
        private event EventHandler m_GotFocus;
        private event EventHandler m_LostFocus;

        /// <summary>
        /// This is null when the adapted object is not a TextBox, and the focus event accessors
        /// dereference it, so a TextBox must be adapted before handlers are attached.
        /// </summary>
        private TextBox TextBox => AdaptedObject as TextBox;

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Always)]
        public virtual event EventHandler GotFocus
        {
            add
            {
                // Checked before adding, so the bridge to the control is attached once, on the
                // change from no handlers to one.
                if (m_GotFocus == null)
                {
                    TextBox.GotFocus += OnGotFocus;
                }

                m_GotFocus += value;
            }

            remove
            {
                if (value != null)
                {
                    m_GotFocus -= value;
                }

                // Evaluated even when value is null, so removing null while the list is empty
                // still detaches the bridge.
                if (m_GotFocus == null)
                {
                    TextBox.GotFocus -= OnGotFocus;
                }
            }
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Always)]
        public virtual event EventHandler LostFocus
        {
            add
            {
                if (m_LostFocus == null)
                {
                    TextBox.LostFocus += OnLostFocus;
                }

                m_LostFocus += value;
            }

            remove
            {
                if (value != null)
                {
                    m_LostFocus -= value;
                }

                if (m_LostFocus == null)
                {
                    TextBox.LostFocus -= OnLostFocus;
                }
            }
        }

        protected void FireGotFocus()
        {
            if (m_GotFocus != null)
            {
                m_GotFocus(this, EventArgs.Empty);
            }
        }

        protected void FireLostFocus()
        {
            if (m_LostFocus != null)
            {
                m_LostFocus(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Bridges the control's event to the adapter's handler list; the control's sender and args
        /// are replaced by this adapter and EventArgs.Empty.
        /// </summary>
        private void OnGotFocus(object sender, EventArgs e)
        {
            FireGotFocus();
        }

        private void OnLostFocus(object sender, EventArgs e)
        {
            FireLostFocus();
        }

        string ITextBoxAdapter.Text
        {
            get => Text;

            set => Text = value;
        }

        event EventHandler ITextBoxAdapter.GotFocus
        {
            add => GotFocus += value;

            remove => GotFocus -= value;
        }

        event EventHandler ITextBoxAdapter.LostFocus
        {
            add => LostFocus += value;

            remove => LostFocus -= value;
        }
    }
}
