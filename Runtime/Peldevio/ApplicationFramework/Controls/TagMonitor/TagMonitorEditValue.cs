/*
 * Provides an in-place text editor that is laid over one grid cell of a tag monitor and routes
 * typed input through a shared AlphaNumericLogic. Edit must be called to position the box, copy
 * the logic's current text in and start an edit session. Enter commits through EndEdit and Escape
 * discards through CancelEdit, and both hide the box. For other keys the KeyDown handler asks the
 * logic and stores the answer in keyHandled, which the KeyPress handler that follows then reads.
 */
using System;
using System.Windows.Forms;
using Peldevio.ApplicationFramework.Controls;
using Resco.Controls.SmartGrid;
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.Controls.Controls;
using Peldevio.ApplicationFramework.Controls.Logic;
using Peldevio.ApplicationFramework.Common.Graphics.Logic;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Controls.TagMonitor
{
	public sealed class TagMonitorEditValue : Controls.TextBox
	{
		private readonly TagMonitor tagMonitor;
		private readonly AlphaNumericLogic alphaNumericLogic;
		private bool keyHandled;

		public TagMonitorEditValue(TagMonitor tagMonitor, AlphaNumericLogic alphaNumericLogic, Controls.Form ownerForm)
		{
			Assert.IsNotNull(tagMonitor);
			Assert.IsNotNull(alphaNumericLogic);
			Assert.IsNotNull(ownerForm);

			this.tagMonitor = tagMonitor;

			this.alphaNumericLogic = alphaNumericLogic;
			this.alphaNumericLogic.InputValueChanged += new EventHandler<Core.Api.DataSource.ValueChangedEventArgs>(OnAlphaNumericLogicInputValueChanged);
			this.OwnerForm = ownerForm;

			// Numeric mode is fixed here from the display format the logic already has, so that
			// format must be set before this constructor runs.
			if (this.alphaNumericLogic.DisplayFormat != AnalogNumericDisplayFormat.String)
				this.IsNumeric = true;
		}

		public void Edit(Cell cell)
		{
			Assert.IsNotNull(cell);

			// Cell coordinates are relative to the grid, so the monitor's own location is added to
			// place the box over the cell on the owner form.
			Left = tagMonitor.Location.X + cell.X;
			Top = tagMonitor.Location.Y + cell.Y;
			Height = cell.Height;
			Width = cell.Width;
			BorderThickness = new ThicknessCF(cell.BorderWidth, cell.BorderWidth, cell.BorderWidth, cell.BorderWidth);
			EnsureEditTextBoxCreatedAndUpdated();
			Text = alphaNumericLogic.Text;
			alphaNumericLogic.StartEdit();
			// Index 0 puts the editing box in front of its siblings, so the grid does not cover
			// it.
			OwnerForm.Controls.SetChildIndex(EditingTextBox, 0);
		}

		protected override void HandleCharacterInput(FilterCharacterEventArgs e)
		{
			// Control characters such as backspace always pass, and every other character is
			// accepted or rejected by the logic.
			if (Char.IsControl((char)e.CharacterCode))
				e.Cancel = false;
			else
				e.Cancel = !alphaNumericLogic.IsCharacterAllowed();
		}

		protected override void HandleOnTextBoxKeyDown(KeyEventArgs e)
		{			
			Keys keyValue = e.KeyCode;
			// Enter and Escape set keyHandled so the KeyPress that follows is swallowed too.
			if (keyValue == Keys.Enter)
			{
				alphaNumericLogic.EndEdit();
				Hide(false);
				keyHandled = true;
				e.Handled = true;
			}
			else if (keyValue == Keys.Escape)
			{
				alphaNumericLogic.CancelEdit();
				Hide(false);
				keyHandled = true;
				e.Handled = true;
			}
			else 
				keyHandled = alphaNumericLogic.KeyHandled(e.KeyValue);
		}

		protected override void HandleOnKeyPress(KeyPressEventArgs e)
		{
			e.Handled = keyHandled;
		}

		private void OnAlphaNumericLogicInputValueChanged(object sender, Core.Api.DataSource.ValueChangedEventArgs e)
		{
			FirePropertyChanged("");
		}

		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
			// Detaching is needed because the logic outlives this box; a new delegate with the
			// same target and method removes the earlier subscription.
			alphaNumericLogic.InputValueChanged -= new EventHandler<Core.Api.DataSource.ValueChangedEventArgs>(OnAlphaNumericLogicInputValueChanged);
		}
	}
}
