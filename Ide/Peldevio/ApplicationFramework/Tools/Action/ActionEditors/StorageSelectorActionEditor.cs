/*
 * Builds a WPF editor that holds one left-aligned checkbox in a vertical panel and keeps it in
 * sync with the first parameter of the edited action. When an action is assigned, the editor first
 * makes sure a boolean parameter exists, creating one set to true if the list is empty. It then
 * copies that parameter's value into the checkbox, turning a null value into false in both places.
 * Each click writes the checkbox state straight back to that first parameter, so the parameter
 * list must already hold an entry before any click.
 */
using Core.Api.Actions.Interfaces;

using Peldevio.ApplicationFramework.Controls.Action;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;
using System;
using System.Windows;
using System.Windows.Controls;

namespace Peldevio.ApplicationFramework.Tools.Action.ActionEditors
{
    /// <summary>
    /// Represents an action editor for the storage selector checkboxes
    /// </summary>
    public class StorageSelectorActionEditor : ActionEditor
    {
        /// <summary>
        /// Created once in Init and reused for every action assigned later, so only its IsChecked
        /// state changes between actions.
        /// </summary>
        private CheckBox bitCheckbox;
        private StackPanel mainPanel;

        /// <summary>
        /// Initializes a new instance of the <see cref="StorageSelectorActionEditor" /> class.
        /// </summary>
        public StorageSelectorActionEditor()
        {
            Init();
        }

        /// <inheritdoc cref="ActionEditor.Action" />
        protected override Core.Api.Actions.Interfaces.IAction Action
        {
            get => base.Action;
            // The base action must be stored before UpdateControls runs, because UpdateControls
            // reads the parameter list of the newly assigned action and may add to it.
            set
            {
                base.Action = value;
                UpdateControls();
            }
        }

        /// <inheritdoc cref="ActionEditor.Control" />
        public override object Control => mainPanel;

        /// <inheritdoc cref="ActionEditor.Height" />
        protected override int Height => 61;

        private void Init()
        {
            bitCheckbox = new CheckBox { Margin = new Thickness(2, 44, 2, 2), Content = TextsIde.StorageSelector_CheckboxCaption, HorizontalAlignment = HorizontalAlignment.Left };
            mainPanel = new StackPanel { Orientation = Orientation.Vertical };

            mainPanel.Children.Add(bitCheckbox);

            bitCheckbox.Click += OnBitCheckboxClicked;
        }

        private void OnBitCheckboxClicked(object sender, RoutedEventArgs e)
        {
            var checkbox = (CheckBox)sender;

            // The checkbox is two-state by default, so a click stores true or false as a boxed
            // bool? rather than null.
            Action.ActionMethodInfo.ActionParameterInfo[0].Value = checkbox.IsChecked;
        }

        private void UpdateControls()
        {
            ensureInitialParameterStateExists();
            updateCheckbox();
        }

        private void ensureInitialParameterStateExists()
        {
            // Only an empty list gets the default entry; an existing first parameter is kept
            // whatever its name or type, and its value must still cast to bool? in updateCheckbox.
            if (Action.ActionMethodInfo.ActionParameterInfo.Count == 0)
            {
                var bitParameter = new ActionParameterInfo { ParameterName = Properties.Resources.StorageSelectorActionEditorBit, ParameterType = typeof(bool), Value = true };

                Action.ActionMethodInfo.ActionParameterInfo.Add(bitParameter);
            }
        }

        private void updateCheckbox()
        {
            // Use the Boolean nullable type to avoid setting the IsChecked to an indeterminate.
            var bitValue = (bool?)Action.ActionMethodInfo.ActionParameterInfo[0].Value;

            // A stored null becomes false and is written back to the parameter, so the action and
            // the checkbox agree, e.g. null leaves both at false.
            if (!bitValue.HasValue)
            {
                Action.ActionMethodInfo.ActionParameterInfo[0].Value = false;
                bitCheckbox.IsChecked = false;
                return;
            }

            bitCheckbox.IsChecked = bitValue;
        }

        /// <inheritdoc cref="ActionEditor.Dispose" />
        protected override void Dispose()
        {
            base.Dispose();
        }
    }
}
