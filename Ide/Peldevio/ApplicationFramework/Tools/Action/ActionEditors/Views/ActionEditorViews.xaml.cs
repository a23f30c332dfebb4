using System.Windows;
using System.Windows.Controls;
using Peldevio.ApplicationFramework.Tools.Action.ActionEditors.ViewModels;

namespace Peldevio.ApplicationFramework.Tools.Action.ActionEditors.Views
{
    /// <summary>
    /// The data templates of the action editors whose Control is the view model itself
    /// (<see cref="ActionEditorViewModelBase.Control"/>). The action control merges them into its
    /// resources, so its content presenter shows each editor through the template of its type.
    /// The handlers pass what the user entered or chose to the editor's commands, which write it
    /// into the action.
    /// </summary>
    public partial class ActionEditorViews : ResourceDictionary
    {
        public ActionEditorViews()
        {
            InitializeComponent();
        }

        private void OnExecutableLostFocus(object sender, RoutedEventArgs e)
        {
            var textBox = (TextBox)sender;
            (textBox.DataContext as RunViewModel)?.ExecutableCommand.Execute(textBox.Text);
        }

        private void OnArgumentsLostFocus(object sender, RoutedEventArgs e)
        {
            var textBox = (TextBox)sender;
            (textBox.DataContext as RunViewModel)?.ArgumentsCommand.Execute(textBox.Text);
        }

        private void OnScriptModuleSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var comboBox = (ComboBox)sender;
            if (!IsChosenByUser(comboBox))
                return;

            (comboBox.DataContext as ExecuteScriptViewModel)?.SelectScriptModuleCommand.Execute(comboBox.SelectedItem);
        }

        private void OnScriptMethodSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var comboBox = (ComboBox)sender;
            if (!IsChosenByUser(comboBox))
                return;

            (comboBox.DataContext as ExecuteScriptViewModel)?.SelectScriptMethodCommand.Execute(comboBox.SelectedItem);
        }

        /// <summary>
        /// The selection the editor restored from the action (and the one the binding shows when the
        /// template is applied) is not a choice: running the command for it would open the parameters
        /// dialog while the editor loads.
        /// </summary>
        private static bool IsChosenByUser(ComboBox comboBox)
        {
            return comboBox.IsDropDownOpen || comboBox.IsKeyboardFocusWithin;
        }
    }
}
