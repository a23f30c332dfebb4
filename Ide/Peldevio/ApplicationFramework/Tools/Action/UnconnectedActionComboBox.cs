/*
 * Action combo box that only records the chosen action. It does not apply the action on selection,
 * it stores the selected item as an IActionInfo, and IsMultiAction is always false for this type.
 */
using System.Windows;
using Peldevio.ApplicationFramework.Controls.Action;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.Action
{
    public class UnconnectedActionComboBox : ActionComboBox
    {
        #region Fields

        private IActionInfo actionInfo;
        #endregion

        #region Public Properties
        public IActionInfo ActionInfo
        {
            get { return this.actionInfo; }
            private set { this.actionInfo = value; }
        }

        #endregion

        #region Constructors

        static UnconnectedActionComboBox()
        {
			var metadata = new FrameworkPropertyMetadata(false);
			// The new metadata has no callback yet, so this coerce callback is the only one.
			// Together with the false default, it keeps IsMultiAction false whatever value is set.
			metadata.CoerceValueCallback = metadata.CoerceValueCallback + CoerceIsMultiAction;
			IsMultiActionProperty.OverrideMetadata(typeof(UnconnectedActionComboBox), metadata);
		}

        public UnconnectedActionComboBox()
        {
            this.ApplyActionOnSelection = false;
        }
        #endregion

        #region Public Methods

        public override IActionEditor SelectAction()
        {
			// An item that is not an IActionInfo stores null. The null return means that no action
			// editor is produced.
			this.ActionInfo = this.SelectedItem as IActionInfo;
			return null;
        }

        #endregion

        #region Private Methods

        private static object CoerceIsMultiAction(System.Windows.DependencyObject d, object baseValue)
        {
            return false;
        }

        #endregion
    }
}
