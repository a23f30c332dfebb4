/*
 * Exposes a framework ListBox to scripts: its items, selected index and item, adding and removing
 * strings, and a SelectionChanged event. The AdaptedObject setter stores the list box, hooks its
 * SelectedIndexChanged event and then hands the value to the base adapter. From then on, each
 * member works on the stored list box. Each change of the selected index reaches script handlers
 * as SelectionChanged with empty arguments.
 */
using System;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Controls.Controls;
using System.ComponentModel;
using System.Windows.Forms;

namespace Peldevio.ApplicationFramework.Controls.Script
{
	public class ListBoxCFAdapter : WindowsControlCFAdapter, ISelectorAdapter
	{
        private Peldevio.ApplicationFramework.Controls.Controls.ListBox m_CfObj;

        public ListBoxCFAdapter() { }

        #region IObjectAdapter
        
        public override object AdaptedObject
        {
            // The getter returns base.AdaptedObject rather than the typed field that the setter
            // fills.
            get
            {
                return base.AdaptedObject;
            }
            set
            {
                // The value must be a non-null framework ListBox: the cast rejects other types,
                // and the next line dereferences the result.
                m_CfObj = (Peldevio.ApplicationFramework.Controls.Controls.ListBox)value;
                // Hooked before the base call, so selection changes are relayed from the moment
                // the object is set.
                m_CfObj.SelectedIndexChanged += new EventHandler(ControlRef_SelectedIndexChanged);
                base.AdaptedObject = value;
            }
        }
        #endregion

        #region IListAdapter
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public System.Windows.Forms.ListBox.ObjectCollection Items { get { return m_CfObj.Items; } }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public int SelectedIndex
        {
            get
            {
                return m_CfObj.SelectedIndex;
            }
            set
            {
                m_CfObj.SelectedIndex = value;
            }
        }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public object SelectedItem
        {
            get { return m_CfObj.SelectedItem; }
            set { m_CfObj.SelectedItem = value; }
        }
        #endregion

        #region Events

        #region SelectionChanged event

        /// <summary>
        /// Script handlers for SelectionChanged; null while none are attached.
        /// </summary>
        EventHandler m_SelectionChanged;

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public event EventHandler SelectionChanged
        {
            add { m_SelectionChanged += value; }
            remove { m_SelectionChanged -= value; }
        }

        protected virtual void FireSelectionChanged()
        {
            if (null != m_SelectionChanged)
                m_SelectionChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// The list box's sender and arguments are dropped, so scripts always see this adapter as
        /// the sender.
        /// </summary>
        void ControlRef_SelectedIndexChanged(object sender, EventArgs e)
        {
            FireSelectionChanged();
        }

        #endregion

        #endregion

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public bool AddString(int index, string stringToAdd)
        {
            // Index and string are passed on unchanged, and the list box's own result is returned.
            return m_CfObj.AddString(index, stringToAdd);
        }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public void RemoveString(int index, string stringToRemove)
        {
            m_CfObj.RemoveString(index, stringToRemove);
        }

        #region ISelectorAdapter Members

        /// <summary>
        /// Routed through the public event, so interface subscribers share the same handler list.
        /// </summary>
        event EventHandler ISelectorAdapter.SelectionChanged
        {
            add
            {
                SelectionChanged += value;
            }
            remove
            {
                SelectionChanged -= value;
            }
        }

        #endregion
	}
}
