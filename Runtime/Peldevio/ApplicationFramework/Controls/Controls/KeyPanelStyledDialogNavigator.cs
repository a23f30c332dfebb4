/*
 * Handles keypad navigation inside a dialog form, among the `IKeyPanelEditControl` controls that
 * the navigation strategy supplies. Enter switches a navigator-wide edit mode on and off.
 * `InitControls` starts every edit control outside edit mode. If nothing is selected,
 * `SelectFirstObjectOnScreen` picks the top-most, then left-most, selectable control. `KeyPressed`
 * sends keys down one of two paths depending on `InEditMode`. `SelectObject` accepts only edit
 * controls and clears edit mode whenever the selection moves to a different object.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Peldevio.ApplicationFramework.Interfaces.Events;
using Peldevio.ApplicationFramework.Interfaces.KeyPanel;

namespace Peldevio.ApplicationFramework.Controls.Controls
{
    // This is the navigator used in dialogs for their internal navigation.
    public sealed class KeyPanelStyledDialogNavigator : KeyPanelNavigatorBase
    {
        public KeyPanelStyledDialogNavigator(Form form, TerminalNavigationStrategy navigationStrategy)
            : base(form, navigationStrategy, null)
        {
        }

        protected override void InitControls()
        {
            // Ensures that all the controls start out in non edit mode.
            foreach(var control in NavigationStrategy.Controls)
            {
                // Anything from the strategy that is not an edit control is skipped. For each edit
                // control, the edit control is created before its mode is cleared.
                var keyPanelControl = control as IKeyPanelEditControl;
                if(keyPanelControl == null)
                {
                    continue;
                }
                keyPanelControl.EnsureEditControlExists();
                keyPanelControl.InEditMode = false;
            }

            // Base initialisation runs only after every edit control is out of edit mode.
            base.InitControls();
        }

        protected override void SelectFirstObjectOnScreen()
        {
            // An existing selection is kept, so a first object is picked only when nothing is
            // selected yet.
            var bestFit = SelectedObject;

            if(bestFit != null)
            {
                return;
            }

            DisableEditModeOnControls();

            IComponent component = null;

            // Both minimums start at `int.MaxValue`, so the first selectable control always wins
            // at first. Example: controls at (top, left) (10,50), (10,20) and (5,90) give (5,90),
            // because a smaller top wins whatever its left is. On equal tops the smaller left
            // wins, and on an exact tie the earlier control stays.
            int minY = int.MaxValue;
            int minX = int.MaxValue;

            // Loop over all top left corner of the controls, and find the top most left control
            foreach(var control in NavigationStrategy.Controls)
            {
                var keyPanelEditControl = control as IKeyPanelEditControl;
                if(keyPanelEditControl == null)
                {
                    continue;
                }
                if(!keyPanelEditControl.IsSelectable)
                {
                    continue;
                }

                int top = PropertyHelper.Top(control);
                int left = PropertyHelper.Left(control);

                if(top < minY)
                {
                    component = control;
                    minY = top;
                    minX = left;
                }
                else if(top == minY)
                {
                    if(left < minX)
                    {
                        component = control;
                        minX = left;
                    }
                }
            }

            // If no selectable edit control exists, the selection is left empty.
            if(component != null)
            {
                SelectObject(component);
            }
        }

        protected override void OnObjectGotFocus(object sender, EventArgs e)
        {
            // In case edit mode is active also the object has to be set to edit mode
            if(InEditMode)
            {
                SetEditModeOnSelectedObject(true);
            }
        }

        protected override bool KeyPressed(TerminalKeyEventArgs e)
        {
            // Returns true when the key is consumed. In edit mode the decision is handed entirely
            // to `KeyPressedEditMode`.
            if(InEditMode)
            {
                return KeyPressedEditMode(e);
            }
            IComponent next = null;
            switch(e.KeyCode)
            {
                case Keys.Enter:
                    HandleEnter();
                    return true;
                case Keys.PageUp:
                    SelectPreviousObject();
                    return true;
                case Keys.PageDown:
                    SelectNextObject();
                    return true;
                case Keys.Up:
                case Keys.Down:
                case Keys.Right:
                case Keys.Left:
                    // The strategy gives the neighbour in the arrow's direction. A null neighbour
                    // leaves the selection where it is.
                    next = NavigationStrategy.GetNextControl(SelectedObject, e.KeyCode);
                    break;
                // Home and F23 are consumed without any action, since `next` stays null.
                case Keys.Home:
                case Keys.F23:
                    break;
                default:
                    // Any other key goes to `SetEditModeOnKeyDown` and is reported as not handled.
                    SetEditModeOnKeyDown(e, false);
                    return false;
            }

            if(next != null)
            {
                SelectObject(next);
            }

            return true;
        }

        private bool KeyPressedEditMode(TerminalKeyEventArgs e)
        {
            // In edit mode, arrows and paging keys return false and are not consumed here.
            switch(e.KeyCode)
            {
                case Keys.Back:
                    return HandleBackKey();
                case Keys.Enter:
                    HandleEnter();
                    return true;
                case Keys.Home:
                case Keys.F23:
                    return true;
                default:
                    return false;
            }
        }

        private bool HandleBackKey()
        {
            var keyPanelEditControl = SelectedEditControl;

            // With no selected edit control, Back is reported as not handled.
            if(keyPanelEditControl == null)
            {
                return false;
            }

            return keyPanelEditControl.Toggle();
        }

        private void HandleEnter()
        {
            // On a selection that is not editable, Enter fires mouse events on the base object
            // instead of switching edit mode.
            if(!SelectedEditControlIsEditable())
            {
                FireMouseEventsOnBaseObject();
                return;
            }

            InEditMode = !InEditMode;

            // When leaving edit mode, every control is cleared before the selected object gets the
            // new state.
            if(!InEditMode)
            {
                DisableEditModeOnControls();
            }
            SetEditModeOnSelectedObject(InEditMode);
        }

        protected override bool SelectObject(IComponent component)
        {
            var newcontrol = component as IKeyPanelEditControl;
            // A component that is not an edit control is rejected with false, leaving the
            // selection unchanged.
            if(newcontrol == null)
            {
                return false;
            }

            // Re-selecting the current object keeps its edit mode. Moving to a different object
            // first clears edit mode on all controls.
            if(component != SelectedObject)
            {
                DisableEditModeOnControls();
            }
            newcontrol.Select();
            base.SelectObject(component);
            return true;
        }
    }
}
