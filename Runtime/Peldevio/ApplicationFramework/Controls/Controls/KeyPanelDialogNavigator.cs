using System;
using System.Windows.Forms;
using System.ComponentModel;

namespace Peldevio.ApplicationFramework.Controls.Controls
{
	/// <summary>
	/// Class used for keyboard navigation around form dialog.
	/// </summary>
	public sealed class KeyPanelDialogNavigator : KeyPanelNavigatorBase
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="KeyPanelDialogNavigator"/> class.
		/// </summary>
        /// <param name="form">The form to navigate.</param>
		/// <param name="navigationStrategy">The navigation strategy to obey.</param>
		public KeyPanelDialogNavigator(Form form, TerminalNavigationStrategy navigationStrategy)
			: base(form, navigationStrategy, null)
		{ }

		/// <summary>
		/// Selects the current object.
		/// </summary>
		/// <param name="control">Control to select.</param>
		/// <returns>Always true.</returns>
		protected override bool SelectObject(IComponent control)
		{
			Control previousControl = SelectedObject as Control;
			// The change test must come before the base call, which updates SelectedObject.
			bool selectionChanged = control != SelectedObject;
            base.SelectObject(control);
			if (selectionChanged)
			{
				// Focus and edit mode are reset only when the selection moves; reselecting the
				// same control keeps an ongoing edit.
				SetControlFocus(previousControl, false);
				InEditMode = false;
			}

			return true;
		}

		/// <summary>
		/// Called when key was pressed.
		/// </summary>
		/// <param name="e">The <see cref="Peldevio.ApplicationFramework.Interfaces.Events.TerminalKeyEventArgs"/> instance containing the event data.</param>
		/// <returns>True if the key pressed event was handled.</returns>
		protected override bool KeyPressed(Peldevio.ApplicationFramework.Interfaces.Events.TerminalKeyEventArgs e)
		{
            System.ComponentModel.IComponent control = null;
			switch (e.KeyCode)
			{
				case Keys.Down:
				case Keys.Up:
				case Keys.Right:
				case Keys.Left:
					// While editing, arrow keys belong to the focused control, for example to move
					// the caret in a text box.
					if(InEditMode)
						return false;
					control = NavigationStrategy.GetNextControl(SelectedObject, e.KeyCode);
					break;
				case Keys.PageUp:
					SelectPreviousObject();
					return true;
				case Keys.PageDown:
					SelectNextObject();
					return true;
				case Keys.Home:
					return true;
				case Keys.F23:
					return true;
				case Keys.Enter:
					return HandleKeyEvent(e);
				// Any key that is not a navigation key starts editing the selected control, so
				// typing goes straight into it.
				default:
		            // handle special keys
		            if (!InEditMode && !IsNavigationKey(e))
		            {
		                InEditMode = true;
		                SetControlFocus();
		            }
					break;
			}

            if (control != null)
                SelectObject(control);
			return false;
		}

        /// <summary>
        /// Determine if this key is used for navigation and should not enter edit mode.
        /// </summary>
        /// <param name="e">Keyboard event.</param>
        /// <returns>True if it is a navigation key.</returns>
		private bool IsNavigationKey(Peldevio.ApplicationFramework.Interfaces.Events.TerminalKeyEventArgs e)
		{
		    switch (e.KeyCode)
			{
				case Keys.Tab:
				case Keys.ShiftKey:
				case Keys.PageUp:
				case Keys.PageDown:
				case Keys.Up:
				case Keys.Left:
                case Keys.Right:
				case Keys.Down:
					return true;
				default:
					return false;
			}
		}

        /// <summary>
        /// Handle the dialog specific events.
        /// </summary>
        /// <param name="e">The <see cref="Peldevio.ApplicationFramework.Interfaces.Events.TerminalKeyEventArgs"/> instance containing the event data.</param>
        /// <returns>True if the key is handled</returns>
		private bool HandleKeyEvent(Peldevio.ApplicationFramework.Interfaces.Events.TerminalKeyEventArgs e)
		{
			if(SelectedObject is System.Windows.Forms.CheckBox t)
			{
				t.Checked = !t.Checked;
				return true;
			}
			if(SelectedObject is System.Windows.Forms.RadioButton radio)
			{
				radio.Checked = !radio.Checked;
				return true;
			}
			if(SelectedObject is System.Windows.Forms.ComboBox combo)
			{
				// Edit mode follows the actual drop-down state, so Enter always toggles between
				// open and closed even if the list was opened or closed another way.
				InEditMode = ComboBox.IsComboBoxDroppedDown(combo);
				InEditMode = !InEditMode;
				ComboBox.SetComboBoxDroppedDown(combo, InEditMode);
				SetControlFocus(combo, InEditMode);
				return true;
			}
			if(SelectedObject is System.Windows.Forms.TextBox text)
			{
				InEditMode = !InEditMode;
				SetControlFocus(text, InEditMode);
				if(InEditMode)
					text.SelectAll();
				return true;
			}
            
            if (SelectedObject is System.Windows.Forms.Button button)
            {
                // A button that already has focus gets Enter directly, so returning false leaves
                // the key to normal form handling.
                if (button.Focused)
                    return false;
                // Removing before adding keeps at most one KeyUp subscription if Enter is pressed
                // again before the key is released.
                button.KeyUp -= new KeyEventHandler(button_KeyUp);
                button.KeyUp += new KeyEventHandler(button_KeyUp);
                SetControlFocus(button, true);
                SendKeyEvent(e);
                return true;
            }

			// Other control types simply toggle between edit mode with focus and navigation mode
			// without.
			InEditMode = !InEditMode;
			SetControlFocus();
			return false;
		}

		/// <summary>
		/// Runs once per press: the handler unsubscribes itself, then a 50 ms timer moves focus
		/// away after the key release so later keys go back to navigation.
		/// </summary>
		private void button_KeyUp(object sender, KeyEventArgs e)
		{
            var control = sender as Control;
			if(control != null)
				control.KeyUp -= new KeyEventHandler(button_KeyUp);
			else
				return;
			System.Windows.Forms.Timer t = new System.Windows.Forms.Timer();
			t.Tick += new EventHandler(delegate
				{
					t.Enabled = false;
					SetControlFocus(control, false);
					t.Dispose();
				});
			t.Interval = 50;
			t.Enabled = true;
			
		}
		
		private void SetControlFocus()
		{
			SetControlFocus(SelectedObject as Control, InEditMode);
		}

		/// <summary>
		/// Unless focus is requested and the control is not null, focus goes to
		/// OutsideScreenFocusableControl, so the dialog control loses keyboard focus while
		/// navigation keys stay with the navigator.
		/// </summary>
		private void SetControlFocus(Control c, bool focus)
		{
			for(;focus;)
			{
				if(c == null)
					break;
				c.Focus();
				return;
			}
			OutsideScreenFocusableControl.Focus();
		}
	}
}
