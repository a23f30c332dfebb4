/*
 * Adapts a ComboBox for scripts. Setting the adapted object stores it typed and subscribes to its
 * SelectedIndexChanged, which is re-raised as SelectionChanged with the adapter as sender and
 * empty arguments. Item access, selection, and string insertion or removal go directly to the
 * control.
 */
using System;
using System.ComponentModel;
using Peldevio.ApplicationFramework.Controls.Controls;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Controls.Script
{
    public class ComboBoxCFAdapter : WindowsControlCFAdapter, ISelectorAdapter
    {
        private ComboBox m_comboBoxCF;
        public override object AdaptedObject
        {
            get 
            {
                // Returns the base's stored reference rather than the typed field; both hold the
                // same object after a successful set.
                return base.AdaptedObject;
            }
            set
            {
                m_comboBoxCF = (ComboBox)value;
                // Subscribed on every assignment with no matching removal, so repeated assignment
                // of one control raises SelectionChanged once per assignment.
                m_comboBoxCF.SelectedIndexChanged += OnSelectedIndexChanged;
                base.AdaptedObject = value;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public System.Windows.Forms.ComboBox.ObjectCollection Items
        {
            get { return m_comboBoxCF.Items; }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public int SelectedIndex
        {
            // Casting to ListControl binds to the SelectedIndex declared there, not to any
            // same-named member the ComboBox type itself declares.
            get { return ((System.Windows.Forms.ListControl)m_comboBoxCF).SelectedIndex; }
            set { ((System.Windows.Forms.ListControl)m_comboBoxCF).SelectedIndex = value; }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public object SelectedItem
        {
            get { return m_comboBoxCF.SelectedItem; }
            set { m_comboBoxCF.SelectedItem = value; }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public event EventHandler SelectionChanged;
        protected virtual void FireSelectionChanged()
        {
            if (SelectionChanged != null)
            {
                SelectionChanged(this, EventArgs.Empty);
            }
        }

        private void OnSelectedIndexChanged(object sender, EventArgs e)
        {
            FireSelectionChanged();
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool AddString(int index, string stringToAdd)
        {
            // Returns the control's own result unchanged.
            return m_comboBoxCF.AddString(index, stringToAdd);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public void RemoveString(int index, string stringToRemove)
        {
            m_comboBoxCF.RemoveString(index, stringToRemove);
        }

        #region ISelectorAdapter Members
        event EventHandler ISelectorAdapter.SelectionChanged
        {
            add { SelectionChanged += value; }
            remove { SelectionChanged -= value; }
        }
        #endregion
    }
}
