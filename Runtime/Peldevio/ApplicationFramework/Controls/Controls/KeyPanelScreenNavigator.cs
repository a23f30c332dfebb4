/*
 * Handles key-panel navigation over the objects on a form. It tracks one selected object, which is
 * either a drawn BaseObject or a WinForms Control. It computes a frame rectangle around that
 * object and draws it, and it turns terminal keys into selection moves, edit-mode toggles and
 * alarm acknowledgement. A user change from the security service, and every fifth tick of the base
 * invalidation timer, both run UpdateSelection, which drops a selection the navigation strategy no
 * longer accepts. The navigator's InEditMode and the selected edit control's InEditMode are set
 * together by the Enter, PageUp, Home, Escape and digit handlers.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Core.Api.Service;
using log4net;
using Peldevio.ApplicationFramework.Controls.Alarm;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Events;
using Peldevio.ApplicationFramework.Interfaces.KeyPanel;

namespace Peldevio.ApplicationFramework.Controls.Controls
{
	public sealed class KeyPanelScreenNavigator : KeyPanelNavigatorBase
	{
		#region Fields (1) 

		/// <summary>
		/// Counts invalidation timer ticks between selection checks; it cycles 0 to 4 and is reset
		/// when it reaches 5.
		/// </summary>
		private int invalidationRectTimeout = 0;

		#endregion Fields 

		#region Constructors (1) 

		public KeyPanelScreenNavigator(Form form,
            TerminalNavigationStrategy navigationStrategy,
            Control outsideScreenFocusableControl,
            Action<Rectangle> invalidateRect)
            : base(form, navigationStrategy, outsideScreenFocusableControl)
		{
			// Repaint callback supplied by the owner; UpdateSelection calls it with the old frame
			// area when a selection is hidden.
			InvalidateRect = invalidateRect;
		}

		#endregion Constructors 

		#region Methods 

        protected override void Init(Form form)
        {
            // If no security service is registered, no handler is attached and user changes never
            // trigger a selection check.
            var ss = ServiceContainerCF.GetServiceSafe<ISecurityServiceCF>();
            if (ss != null)
                ss.CurrentUserChanged += OnCurrentUserChanged;
        }

        protected override void Uninit()
        {
            base.Uninit();

            var ss = ServiceContainerCF.GetServiceSafe<ISecurityServiceCF>();
            if (ss != null)
                ss.CurrentUserChanged -= OnCurrentUserChanged;
        }

        void OnCurrentUserChanged(object sender, Peldevio.ApplicationFramework.Interfaces.Events.CurrentUserChangedEventArgs e)
        {
            UpdateSelection();
        }

        protected override void OnInvalidationTimerTick(object sender, EventArgs e)
        {
            base.OnInvalidationTimerTick(sender, e);

            // The base tick runs on every tick, but the pre-increment makes the check run on ticks
            // 5, 10, 15 and so on, after which the counter restarts at 0.
            if(++invalidationRectTimeout >= 5)
            {
                invalidationRectTimeout = 0;
                UpdateSelection();
            }
        }

        private void UpdateSelection()
        {
			if (HasKeyboardInputFocus)
			{
				if (SelectedObject == null)
					return;

				// The old frame must be invalidated before SelectFirstObjectOnScreen replaces
				// SelectedObject, because SelectedObjectRect is computed from the current
				// selection.
				if (!NavigationStrategy.IsSelectable(SelectedObject))
				{
					SelectionRectVisible = false;
					InvalidateRect(SelectedObjectRect);
					SelectFirstObjectOnScreen();
				}
				return;
			}

            // Without keyboard focus, only the remembered previous selection is cleared if it is
            // no longer selectable.
            if (PreviousSelectedObject != null && !NavigationStrategy.IsSelectable(PreviousSelectedObject))
                PreviousSelectedObject = null;
        }

		protected override void SelectFirstObjectOnScreen()
		{
            // A null start with Keys.Right asks the strategy for the first object; the result may
            // be null.
            SelectedObject = NavigationStrategy.GetNextControl(null, Keys.Right);
			OutsideScreenFocusableControl.Focus();
		}

		protected override Rectangle SelectedObjectRect
		{
			get
			{
				Rectangle rect = Rectangle.Empty;
				if (SelectedObject == null)
					return rect;

				BaseObject baseObject = SelectedObject as BaseObject;
				if (baseObject != null)
				{
					rect = baseObject.Rectangle;
				}
                else if (SelectedObject is Control)
                {
                    Control control = (Control) SelectedObject;
                    rect = control.Bounds;
                }
                else
                {
                    return rect;
                }
				// The frame is drawn outside the object. For example, with CursorWidth 2, a 100x20
				// rectangle at (10,10) becomes 106x26 at (7,7).
				rect.Inflate(CursorWidth + 1, CursorWidth + 1);
				return rect;
			}
		}

		protected override void DrawSelectionRect(Graphics graphics)
		{
			if (SelectedObject == null)
				return;

			var selectedBaseObject = SelectedObject as IKeyPanelEditControl;
			// The frame is also drawn while hidden if the selected edit control reports itself as
			// both selectable and selected.
			bool selectedBaseObjectSelected = selectedBaseObject != null
				&& selectedBaseObject.IsSelectable && selectedBaseObject.IsSelected;

			if (SelectionRectVisible || selectedBaseObjectSelected)
				base.DrawSelectionRect(graphics);
		}

		protected override void KillKeyboardInputFocus()
		{
			// The viewer is captured before the base call so that an alarm viewer being edited can
			// be reselected afterwards.
			var alarmViewer = SelectedAlarmViewer;
			bool isAlarmViewer = alarmViewer != null && InEditMode;
			
            base.KillKeyboardInputFocus();
			
            if (isAlarmViewer)
				SelectedObject = alarmViewer;
		}

		protected override void OnObjectGotFocus(object sender, EventArgs e)
		{
		}

		protected override bool KeyPressed(TerminalKeyEventArgs e)
		{
            if (SelectedObject == null)
                return false;

			// Enter is resolved by HandleTextBox; if edit mode ended, focus returns to the control
			// outside the screen.
			if (e.KeyCode == Keys.Enter)
			{
				bool handled = HandleTextBox(e);
				if (!InEditMode)
					OutsideScreenFocusableControl.Focus();
				return handled;
			}

			// While a real control holds focus, keys pass through unhandled. The exception is
			// PageUp or Home in edit mode with an edit control, which cancels the edit.
			if (SelectedControl != null && SelectedControl.Focused)
			{
				if (InEditMode && (e.KeyCode == Keys.PageUp || e.KeyCode == Keys.Home) && SelectedEditControl != null)
				{
					MoveToPreviousEditControl();
					return true;
				}
				return false;
			}

			switch (e.KeyCode)
			{
				case Keys.Right:
				case Keys.Down:
				case Keys.Left:
				case Keys.Up:
					// A selected edit control gets the arrow first. Otherwise, outside edit mode,
					// the strategy picks the neighbour, and a null result keeps the current
					// selection.
					if (SelectedEditControl != null && SelectedEditControl.IsSelected && SelectedEditControl.HandleKeyEvent(e))
						return true;
					if (!InEditMode)
					{
						var ctrl = NavigationStrategy.GetNextControl(SelectedObject, e.KeyCode);
						if (ctrl != null)
							SelectObject(ctrl);
					}
					break;

				case Keys.PageUp:
					if (InEditMode && SelectedEditControl != null)
					{
						MoveToPreviousEditControl();
						return true;
					}

                    if (SelectedEditControl != null && SelectedEditControl.InEditMode)
                        SelectedEditControl.InEditMode = false;
					break;

				case Keys.F24:
					if (SelectedAlarmViewer != null)
					{
						SelectedAlarmViewer.AcknowledgeSelected();
						return true;
					}
					break;

				case Keys.Home:
				case Keys.Escape:
					if (InEditMode)
					{
						if (SelectedEditControl != null && SelectedEditControl.IsEditable)
						{
							if (SelectedEditControl.InEditMode)
							{
								MoveToPreviousEditControl();
								return true;
							}
						}
					}
					break;

				default:
					// A digit pressed on an unfocused TextBox starts edit mode and forwards the
					// same key to it.
					if (!InEditMode && IsNumericKey(e) && SelectedTextBox != null && !SelectedTextBox.Focused)
					{
						InEditMode = true;
						SelectedEditControl.InEditMode = true;
						SendKeyEvent(e);
					}
					break;
			}
			return false;
		}

		private void MoveToPreviousEditControl()
		{
			// Cancels the edit, clears both edit-mode flags and moves focus off the screen.
			SelectedEditControl.KeyPanelCancelEdit();
			InEditMode = false;
			SelectedEditControl.InEditMode = false;
			OutsideScreenFocusableControl.Focus();
		}

		private bool HandleTextBox(TerminalKeyEventArgs e)
		{
			var alarmViewer = SelectedAlarmViewer;

            if (alarmViewer != null)
            {
				// For an alarm viewer, Enter flips its Input flag and edit mode mirrors it; for
				// example, Input false makes both true.
				InEditMode = !SelectedAlarmViewer.Input;
				SelectedAlarmViewer.Input = InEditMode;
				return true;
			}

			// Enter toggles edit mode. If Toggle returns true, the control consumed the press and
			// edit mode ends. Non-editable controls force edit mode off.
			InEditMode = !InEditMode;
			if (SelectedEditControl != null)
			{
				if (SelectedEditControl.Toggle())
				{
					InEditMode = false;
					return true;
				}

				if (SelectedEditControl.IsEditable)
					SelectedEditControl.InEditMode = InEditMode;
				else
					InEditMode = false;

				if (SelectedEditControl == null)
				{
					InEditMode = false;
					return true;
				}

				if (SelectedEditControl.HandleKeyEvent(e))
					return true;

				if (SelectedEditControl.IsEditable)
					return true;
			}

			// Reached when there is no edit control, or when the control neither handled the key
			// nor is editable.
			FireMouseEventsOnBaseObject();
			return false;
		}

		//Helpers (3) 

		private Control SelectedControl
		{
			get
			{
				return SelectedObject as Control;
			}
		}

		private TextBox SelectedTextBox
		{
			get
			{
				return SelectedObject as TextBox;
			}
		}

		private AlarmViewer SelectedAlarmViewer
		{
			get
			{
				return SelectedObject as AlarmViewer;
			}
		}
		#endregion Methods 
	}
}
