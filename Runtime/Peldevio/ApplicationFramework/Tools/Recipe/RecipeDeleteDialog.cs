using System;
using System.ComponentModel;
using System.Windows.Forms;
using Peldevio.ApplicationFramework.Common.MultiLanguage;
using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Tools.Recipe
{
	public class RecipeDeleteDialog : RecipeDialogBase
	{
		#region private member
		IContainer _components = null; 
		#endregion

		#region constructor
		public RecipeDeleteDialog()
		{
			Header = TextsCF.DeleteRecipe.GetTranslation();
			LeftButton.Text = TextsCF.DeleteR.GetTranslation();
			
			LeftButton.Click += LeftButton_Click;
			NameTextBox.KeyDown += NameTextBox_KeyDown;
		} 
		#endregion

		#region private member
		/// <summary>
		/// Verifies the entered name against the selected recipe and closes the dialog when they match.
		/// </summary>
		private void RunDeleteRecipe()
		{
			if (RecipeTouchListBox.SelectedItem == null)
			{
				SelectedField = null;
				ShowErrorDialog(string.Empty);
				return;
			}

			var recipeField = RecipeTouchListBox.SelectedItem as RecipeField;

			if (String.Compare(NameTextBox.Text, recipeField.FieldName) != 0)
			{
				ShowErrorDialog(NameTextBox.Text);
				return;
			}

			SelectedField = recipeField;
			DialogResult = DialogResult.OK;
			Close();
		}

		/// <summary>
		/// Shows the error dialog.
		/// </summary>
		/// <param name="recipeName">Name of the recipe.</param>
		protected override void ShowErrorDialog(string recipeName)
		{
			var message = string.Format("***" + TextsCF.RecipeNotFound.GetTranslation() + "***" +
						  Environment.NewLine +
						  TextsCF.PleaseVerifyCorrectRecipename.GetTranslation(), recipeName);

			base.ShowErrorDialog(message);
		} 
		#endregion

		#region event handler
		/// <summary>
		/// Handles the Click event of the LeftButton control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		private void LeftButton_Click(object sender, EventArgs e)
		{
			RunDeleteRecipe();
		}

		/// <summary>
		/// Handles the KeyDown event of the NameTextBox control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.Windows.Forms.KeyEventArgs"/> instance containing the event data.</param>
		private void NameTextBox_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Enter)
			{
				RunDeleteRecipe();
			}
		}
		#endregion

		#region override
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (_components != null)
				{
					_components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		#endregion
	}
}
