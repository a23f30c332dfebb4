/*
 * Load dialog: the typed name is looked up among the RecipeField entries bound to the list box,
 * and on an exact match that field is selected and the dialog closes with OK. The Load button and
 * the Enter key both run the same check, and an empty or unknown name shows a translated error
 * instead.
 */
using Peldevio.ApplicationFramework.Common.MultiLanguage;
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Peldevio.ApplicationFramework.Tools.Recipe
{
    public class RecipeLoadDialog : RecipeDialogBase
    {
        private IContainer components;

        public RecipeLoadDialog()
        {
            Header = Resources.Texts.TextsCF.LoadRecipe.GetTranslation();
            LeftButton.Text = Resources.Texts.TextsCF.Load.GetTranslation();

            NameTextBox.KeyDown += new KeyEventHandler(NameTextBox_KeyDown);
            LeftButton.Click += new EventHandler(LeftButton_Click);
            // Unlike the save dialog, this one turns the base class's keyboard flag off.
            m_ShowKeyboard = false;
        }

        private void LoadRecipe()
        {
            System.Collections.IList recipeList = RecipeTouchListBox.DataSource as System.Collections.IList;

            foreach (RecipeField recipeField in recipeList)
            {
                // The comparison is exact and case-sensitive, so a name typed in different casing
                // counts as not found.
                if (recipeField.FieldName != NameTextBox.Text)
                {
                    continue;
                }

                SelectedField = recipeField;
                Close();
                DialogResult = DialogResult.OK;
                return;
            }

            // Reached only when no entry matched; the typed name leads the error text.
            ShowErrorDialog(NameTextBox.Text);
        }

        private void ProcessLoadOperation()
        {
            if (String.IsNullOrEmpty(NameTextBox.Text))
            {
                ShowErrorDialog(String.Empty);
                return;
            }

            LoadRecipe();
        }

        protected override void ShowErrorDialog(string recipeName)
        {
            // Built as the name, a space, the translated not-found text, a period, a space and the
            // translated advice; with an empty name the text starts with a space.
            string errorText =
                String.Format(
                    @"{0}" + @" " + Resources.Texts.TextsCF.RecipeNotFound.GetTranslation() +
                    @"." + @" " + Resources.Texts.TextsCF.PleaseVerifyCorrectRecipename.GetTranslation(),
                    recipeName);
            base.ShowErrorDialog(errorText);
        }

        private void LeftButton_Click(object sender, EventArgs e)
        {
            ProcessLoadOperation();
        }

        private void NameTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                ProcessLoadOperation();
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
