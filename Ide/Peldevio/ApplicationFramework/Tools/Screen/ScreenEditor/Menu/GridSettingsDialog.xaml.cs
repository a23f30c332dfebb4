/*
 * Dialog that shows the screen editor's snap style, grid style and grid spacing, and writes the
 * edited values back to the shared IScreenEditorCommands. When the stack panel loads,
 * UpdateControls copies the current settings into the radio buttons, check box, combo box and text
 * box. Pressing OK first checks that the spacing is a positive integer. If it is not, an error
 * message box is shown, the text box gets focus and the dialog stays open. Otherwise
 * HandleOKButton applies the settings and the window closes. The message box service is fetched
 * from the service container on first use and then reused.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Tools.Screen.ScreenEditor.Menu
{
	/// <summary>
	/// Interaction logic for GridSettingsDialog.xaml
	/// </summary>
	public partial class GridSettingsDialog : Window
	{
		private readonly IScreenEditorCommands screenEditorCommands;
        private IMessageBoxServiceIde messageBox;

		#region Constructors
		public GridSettingsDialog()
		{
			InitializeComponent();
		}
		public GridSettingsDialog(IScreenEditorCommands screenEditorCommands)
		{
			this.screenEditorCommands = screenEditorCommands;
			InitializeComponent();
		}
		#endregion

		private void CancelButton_Click(object sender, RoutedEventArgs e)
		{
		}
		private void OKButton_Click(object sender, RoutedEventArgs e)
		{
			// A failed check returns here, so the window stays open and the user can correct the
			// spacing.
			if (!ValidateChildren())
			{
				return;
			}
		    HandleOKButton();
			Close();
		}
		private void HandleOKButton()
		{
			if (!ValidateChildren())
			{
				return;
			}
		    // IsChecked is nullable, so an indeterminate button counts as unchecked. If no radio
		    // button is checked, the snap style keeps its previous value.
		    if (m_NoSnapRadioButton.IsChecked == true)
			{
				screenEditorCommands.SnapStyle = SnapStyle.None;
			}
            else if (m_SnapToObjectsRadioButton.IsChecked == true)
		    {
                screenEditorCommands.SnapStyle = SnapStyle.Line;
		    }
            else if (m_SnapToGridRadioButton.IsChecked == true)
		    {
                screenEditorCommands.SnapStyle = SnapStyle.Grid;
		    }
            // If the grid is shown but the combo box holds neither item, the grid style is left
            // unchanged.
            if (m_ShowGridCheckBox.IsChecked == true)
			{
                if (m_GridStyleComboBox.SelectedItem == m_LinesComboBoxItem)
				{
					screenEditorCommands.GridStyle = GridStyle.Lines;
				}
                else if (m_GridStyleComboBox.SelectedItem == m_DotsComboBoxItem)
				{
					screenEditorCommands.GridStyle = GridStyle.Dots;
				}
			}
            else if (m_ShowGridCheckBox.IsChecked == false)
			{
				screenEditorCommands.GridStyle = GridStyle.None;
			}
			// The grid is square, so a spacing of 10 gives a GridSize of (10, 10). This text has
			// just been parsed by validation.
			int s = Convert.ToInt32(m_SpacingTextBox.Text);
			screenEditorCommands.GridSize = new Point(s, s);
		}
        private void StackPanel_Loaded(object sender, RoutedEventArgs e) 
		{
		    UpdateControls();
        }

		/// <summary>
		/// Only GridSize.X is displayed, because HandleOKButton writes the same value to both
		/// coordinates.
		/// </summary>
		private void UpdateControls()
		{
			switch (screenEditorCommands.SnapStyle)
			{
				case SnapStyle.None:
					m_NoSnapRadioButton.IsChecked = true;
					break;
				case SnapStyle.Line:
					m_SnapToObjectsRadioButton.IsChecked = true;
					break;
				case SnapStyle.Grid:
					m_SnapToGridRadioButton.IsChecked = true;
					break;
			}
			switch (screenEditorCommands.GridStyle)
			{
				case GridStyle.None:
					// A hidden grid leaves the combo box selection as it was.
					m_ShowGridCheckBox.IsChecked = false;
					break;
				case GridStyle.Dots:
					m_ShowGridCheckBox.IsChecked = true;
					m_GridStyleComboBox.SelectedItem = m_DotsComboBoxItem;
					break;
				case GridStyle.Lines:
					m_ShowGridCheckBox.IsChecked = true;
					m_GridStyleComboBox.SelectedItem = m_LinesComboBoxItem;
					break;
			}
			m_SpacingTextBox.Text = screenEditorCommands.GridSize.X.ToString();
		}

		private bool ValidateChildren()
		{
			return ValidateSpacingTextBox();
		}
        /// <summary>
        /// Text that Convert.ToInt32 rejects, such as "abc" or a number beyond the int range,
        /// throws and is caught. "0" or "-5" parse but fail the check. Both cases show the same
        /// message.
        /// </summary>
        private bool ValidateSpacingTextBox()
        {
            string problem = TextsIde.SpacingShouldBeAPositiveInteger;
            string title = TextsIde.Error;
            try
            {
                if (Convert.ToInt32(m_SpacingTextBox.Text) > 0)
                {
                    return true;
                }
                return ShowErrorDialog(problem, title, m_SpacingTextBox);
            }
            catch (Exception)
            {
                return ShowErrorDialog(problem, title, m_SpacingTextBox);
            }
        }
        /// <summary>
        /// The result is always false, so callers can return it directly as the validation outcome.
        /// </summary>
        private bool ShowErrorDialog(string problem, string title, TextBox textBox)
        {
            MessageBox.Show(problem, title, PeldevioMessageBoxButtons.OK,
                PeldevioMessageBoxIcon.Error, PeldevioMessageBoxDefaultButton.Button1, PeldevioDialogResult.OK);
            textBox.Focus();
            return false;
        }

        /// <summary>
        /// The service is looked up lazily and cached. If the lookup yields null, it is tried again
        /// on the next access.
        /// </summary>
        private IMessageBoxServiceIde MessageBox
        {
            get
            {
                if (messageBox == null)
                {
                    messageBox = Core.Api.Service.ServiceContainerCF.GetServiceSafe<IMessageBoxServiceIde>();
                }
                return messageBox;
            }
        }
	}
}
