/*
 * Adds the script-visible string operations and the Text property of a ComboBox on top of the
 * selector adapter. Each member forwards to the control unchanged.
 */
using System.ComponentModel;
using Peldevio.ApplicationFramework.Common.TypeConverters;
using Peldevio.ApplicationFramework.Controls.WindowsControls;
using Peldevio.ApplicationFramework.Controls.Controls;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Controls.Script
{
    public class ComboBoxAdapter : SelectorAdapter
    {
        /// <summary>
        /// Null when the bound object is not a ComboBox or nothing is bound yet, and every member
        /// below then dereferences null.
        /// </summary>
        private ComboBox adaptedObject
        {
            get
            {
                return AdaptedObject as ComboBox;
            }
        }

        /// <summary>
        /// Returns the control's own bool result unchanged. How index and string are interpreted is
        /// up to the ComboBox.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Always)]
        public bool AddString(int index, string stringToAdd)
        {
            return adaptedObject.AddString(index, stringToAdd);
        }

        [EditorBrowsable(EditorBrowsableState.Always)]
        public void RemoveString(int index, string stringToRemove)
        {
            adaptedObject.RemoveString(index, stringToRemove);
        }

        [EditorBrowsable(EditorBrowsableState.Always)]
        public string Text
        {
            get
            {
                return adaptedObject.Text;
            }

            set
            {
                adaptedObject.Text = value;
            }
        }
    }
}
