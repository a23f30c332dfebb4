using System.ComponentModel;
using WindowsForms = System.Windows.Forms;
using Peldevio.ApplicationFramework.Controls.WindowsControls;
using WindowsControls = System.Windows.Controls;
using WindowsData = System.Windows.Data;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Controls.Script
{
    /// <summary>
    /// This class adapts a ListBox object for use with the Peldevio InSight scripting system.
    /// </summary>
    public class ListBoxAdapter : SelectorAdapter
    {

        #region Properties

        /// <summary>
        /// Resolved from AdaptedObject on every access; it is null when the adapted object is not
        /// this ListBox type, and the methods below then throw NullReferenceException.
        /// </summary>
        private ListBox m_ListBox
        {
            get
            {
                return AdaptedObject as ListBox;
            }
        }

        /// <summary>
		/// Adds a string to the ListBox
		/// </summary>
        /// <param name="index">The index to add the string at.</param>
        /// <param name="stringToAdd">The string to add.</param>
        /// <returns>Returns if the string was added</returns>
        [EditorBrowsable(EditorBrowsableState.Always)]
        public bool AddString(int index, string stringToAdd)
        {
            // Adding and removing are delegated to the ListBox type from the WindowsControls
            // namespace, not to the WPF list box, so their rules on index and duplicates apply
            // there.
            return m_ListBox.AddString(index, stringToAdd);
        }

        /// <summary>
		/// Removes a string from the ListBox
		/// </summary>
        /// <param name="index">The index to remove the string from.</param>
        /// <param name="stringToRemove">The string to remove.</param>
        [EditorBrowsable(EditorBrowsableState.Always)]
        public void RemoveString(int index, string stringToRemove)
        {
            m_ListBox.RemoveString(index, stringToRemove);
        }
        #endregion Properties
    }
}
