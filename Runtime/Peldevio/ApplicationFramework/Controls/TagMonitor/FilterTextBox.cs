/*
 * Text box whose on-screen keyboard opens over its owning dialog. Unless this box is a key panel,
 * the dialog is first moved to leave room.
 */
using System.Drawing;
using Peldevio.ApplicationFramework.Common.Utilities;

namespace Peldevio.ApplicationFramework.Controls.TagMonitor
{
	public class FilterTextBox : Controls.TextBox
	{
		protected override void ShowKeyboard()
		{
			var keyboardHelper = KeyboardHelperFactory.KeyboardHelper;
			if (keyboardHelper != null)
			{
				// The owner must be a DialogForm; any other form type makes this cast throw.
				var dialogForm = (Controls.DialogForm)OwnerForm;
				if (!IsKeyPanel)
				{
					dialogForm.PlaceWithSpaceForKeyboard();
				}

				// Bounds are read after placement, so the keyboard uses the dialog's new position.
				var bounds = new Rectangle(dialogForm.Location.X, dialogForm.Location.Y,
					dialogForm.Width, dialogForm.Height);
				keyboardHelper.ShowFullKeyboard(bounds);
			}
		}
	}
}
