/*
 * Save dialog: any non-empty typed name becomes a new RecipeField that the caller reads from
 * SelectedField after OK. The Save button and the Enter key share one path, and an empty name
 * shows a translated error and keeps the dialog open.
 */
using Peldevio.ApplicationFramework.Common.MultiLanguage;
using Peldevio.ApplicationFramework.Controls.Controls;
using System;
using System.ComponentModel;
using System.Resources;
using System.Windows.Forms;

namespace Peldevio.ApplicationFramework.Tools.Recipe
{
    public class RecipeSaveDialog : RecipeDialogBase
    {
        private IContainer components;

        public RecipeSaveDialog()
        {
            Header = Resources.Texts.TextsCF.SaveRecipe.GetTranslation();
            LeftButton.Text = Resources.Texts.TextsCF.Save.GetTranslation();

            NameTextBox.KeyDown += new KeyEventHandler(ProcessKeyDown);
            LeftButton.Click += new EventHandler(LeftButton_Click);
        }

        /// <summary>
        /// Only emptiness is checked; names made only of spaces pass.
        /// </summary>
        private bool ProcessSaveNameValidation()
        {
            if (String.IsNullOrEmpty(NameTextBox.Text))
            {
                ShowErrorDialog(String.Empty);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Shows a message only for an empty argument; any other value shows nothing.
        /// </summary>
        protected override void ShowErrorDialog(string controlName)
        {
            if (String.IsNullOrEmpty(controlName))
            {
                base.ShowErrorDialog(Resources.Texts.TextsCF.RecipeNameEmptyErrorText.GetTranslation());
            }
        }

        private void SaveNameConfirm()
        {
            if (!ProcessSaveNameValidation())
            {
                return;
            }

            // The name is not checked against the bound list, so an existing recipe name is
            // accepted as is.
            SelectedField = new RecipeField(string.Empty, NameTextBox.Text);

            Close();
            DialogResult = DialogResult.OK;
        }

        private void LeftButton_Click(object sender, EventArgs e)
        {
            SaveNameConfirm();
        }

        private void ProcessKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                SaveNameConfirm();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
    }
}
