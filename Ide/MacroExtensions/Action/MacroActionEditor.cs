/*
 * Provides the editor control for macro actions: a vertical panel with a screen picker and, for
 * button-event actions, a button picker whose choices are written into the action's parameter
 * list. Setting Action pads that list and then pushes the stored screen and button names back into
 * the two combo boxes. User changes flow the other way: they write slot 0 (screen) or slot 1
 * (button) and rebuild the button list. Picking a button, or double-clicking the button picker,
 * can open a macro editor dialog with a generated template. Screen tree handlers are attached in
 * the constructor and removed in Dispose.
 */
using MacroExtensions.Resources;
using Peldevio.ApplicationFramework.Tools;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Core.Api.Actions.Interfaces;

namespace MacroExtensions.Action
{
	/// <summary>
	/// The controls are built once in the constructor. The Action setter is the point where the
	/// displayed state is rebuilt from the action's parameters.
	/// </summary>
	public class MacroActionEditor : Peldevio.ApplicationFramework.Tools.Action.ActionEditors.ActionEditor
	{
        private Peldevio.ApplicationFramework.Controls.ScreenBrowseControl.ScreenBrowserComboBox? _screenCombobox;
        private Peldevio.ApplicationFramework.Controls.ImageTextComboBox? _buttonCombobox;
        /// <summary>
        /// Backing list for the button picker, holding one entry per Button element on the selected
        /// screen, or nothing when no screen info is available.
        /// </summary>
        private System.ComponentModel.BindingList<Peldevio.ApplicationFramework.Controls.ImageTextStructureInfo>? _imageTextStructureInfos;
        /// <summary>
        /// Resolved on first access to Value, so no service is needed until a project or macro call
        /// actually happens.
        /// </summary>
        private readonly Core.Api.Utilities.ILazy<Peldevio.ApplicationFramework.Interfaces.IProjectManager> _projectManager;
        private readonly Core.Api.Utilities.ILazy<MacroExtensions.Interfaces.IMacroDriverSuppport> _macroDriverSuppport;
        private System.Windows.Controls.StackPanel? _stackPanelMain;

        /// <summary>
        /// The parameterless constructor takes both services lazily from the service container. The
        /// other constructor lets callers pass them in.
        /// </summary>
        public MacroActionEditor() : this(Core.Api.Service.ServiceContainerCF.GetServiceLazy<Peldevio.ApplicationFramework.Interfaces.IProjectManager>(), Core.Api.Service.ServiceContainerCF.GetServiceLazy<MacroExtensions.Interfaces.IMacroDriverSuppport>())
        {
        }

        public MacroActionEditor(Core.Api.Utilities.ILazy<Peldevio.ApplicationFramework.Interfaces.IProjectManager> projectManager, Core.Api.Utilities.ILazy<MacroExtensions.Interfaces.IMacroDriverSuppport> macroDriverSuppport)
        {
            _projectManager = projectManager;
            _macroDriverSuppport = macroDriverSuppport;

            // Controls must exist before any refresh. Handlers are attached only if a project is
            // open at this point; otherwise Dispose has nothing to remove.
            InitContainers();
            BindProjectManager();
        }

        protected override IAction Action
        {
            get => base.Action;
            // The base property is assigned first so that RefreshControls reads the new action and
            // not the previous one.
            set
            {
                base.Action = value;
                RefreshControls();
            }
        }

        /// <summary>
        /// Non-null once the constructor has run InitContainers.
        /// </summary>
        public override object Control => _stackPanelMain!;

        protected override int Height => 19;

        /// <summary>
        /// True when the action name matches either of two string-table entries. This decides
        /// whether a second parameter slot is created and whether the button picker is shown.
        /// </summary>
        private bool IsButtonEvent => this.Action.Name == StringTable.GetString(30399) || this.Action.Name == StringTable.GetString(30415);

        private void InitContainers()
        {
            _screenCombobox = new Peldevio.ApplicationFramework.Controls.ScreenBrowseControl.ScreenBrowserComboBox();
            _screenCombobox.LoadNoneScreen = false;
            _screenCombobox.SelectionChangedByUser += ScreenCombobox_SelectionChangedByUser;
            // Both pickers share one double-click handler, which filters on the sender type.
            _screenCombobox.PreviewMouseDoubleClick += ComboBox_PreviewMouseDoubleClick;

            _stackPanelMain = new System.Windows.Controls.StackPanel();
            _stackPanelMain.Orientation = System.Windows.Controls.Orientation.Vertical;
            _ = _stackPanelMain.Children.Add(_screenCombobox);

            _imageTextStructureInfos = new System.ComponentModel.BindingList<Peldevio.ApplicationFramework.Controls.ImageTextStructureInfo>();
            _buttonCombobox = new Peldevio.ApplicationFramework.Controls.ImageTextComboBox();
            _buttonCombobox.ItemStyle = Peldevio.ApplicationFramework.Controls.ItemStyles.Text;
            _buttonCombobox.UnselectedText = "";
            _buttonCombobox.ItemsSource = _imageTextStructureInfos!;
            _buttonCombobox.PreviewMouseDoubleClick += ComboBox_PreviewMouseDoubleClick;
            _buttonCombobox.SelectionChanged += ButtonCombobox_SelectionChanged;
            // Starts hidden; only RefreshButtonComboboxItemsSource makes it visible, and only for
            // button events.
            _buttonCombobox.Visibility = System.Windows.Visibility.Hidden;
            _ = _stackPanelMain.Children.Add(_buttonCombobox);
        }

        private void RefreshControls()
        {
            // Guarantees slot 0 exists before the index-0 read below.
            FormatActionParameters();

            _screenCombobox!.SelectedScreenName = (string)Action.ActionMethodInfo.ActionParameterInfo[0].Value;

            if (_screenCombobox.SelectedScreenName == string.Empty)
            {
                // The fallback only changes what is shown; slot 0 stays empty until the user picks
                // a screen.
                _screenCombobox.SelectedScreenName = "WorkScreen1";
            }

            // Items must be loaded first, because the selection step searches the picker's current
            // items by name.
            RefreshButtonComboboxItemsSource();
            RefreshButtonComboboxSelectedItem();
        }

        private void BindProjectManager()
        {
            if (_projectManager.Value.Project == null)
            {
                return;
            }

            if (_projectManager.Value.Project!.GetChild("Screens") is Peldevio.ApplicationFramework.Interfaces.IProjectTreeItem item)
            {
                // One handler serves rename, create and remove events alike.
                item.ItemRenaming += Screen_ItemChanged;
                item.ItemCreated += Screen_ItemChanged;
                item.ItemRemoved += Screen_ItemChanged;
            }
        }

        private void UnbindProjectManager()
        {
            if (_projectManager.Value.Project == null)
            {
                return;
            }

            // This looks up the "Screens" child, so the handlers attached in BindProjectManager
            // are removed through this call.
            if (_projectManager.Value.Project!.GetChild("Screens") is Peldevio.ApplicationFramework.Interfaces.IProjectTreeItem item)
            {
                item.ItemRenaming -= Screen_ItemChanged;
                item.ItemCreated -= Screen_ItemChanged;
                item.ItemRemoved -= Screen_ItemChanged;
            }
        }

        private void FormatActionParameters()
        {
            // Padding happens only on an empty list. For example, a new button-event action gets
            // two empty string slots. A list that already has one entry is left as it is.
            if (this.Action.ActionMethodInfo.ActionParameterInfo.Count == 0)
            {
                this.Action.ActionMethodInfo.ActionParameterInfo.Add(new Peldevio.ApplicationFramework.Tools.Action.ActionParameterInfo()
                {
                    ParameterName = string.Empty,
                    ParameterType = typeof(string),
                    Value = string.Empty
                });

                if (IsButtonEvent)
                {
                    this.Action.ActionMethodInfo.ActionParameterInfo.Add(new Peldevio.ApplicationFramework.Tools.Action.ActionParameterInfo()
                    {
                        ParameterName = string.Empty,
                        ParameterType = typeof(string),
                        Value = string.Empty
                    });
                }
            }
        }

        protected override void Dispose()
        {
            // The tree handlers are removed before base disposal, so a disposed editor no longer
            // reacts to screen changes.
            UnbindProjectManager();
            base.Dispose();
        }

        private void ComboBox_PreviewMouseDoubleClick(object sender, System.Windows.RoutedEventArgs e)
        {
            // Acts only when the control is an ImageTextComboBox, the action is a button event,
            // and slot 1 already holds a button name.
            if (IsButtonEvent && sender is Peldevio.ApplicationFramework.Controls.ImageTextComboBox
                && !string.IsNullOrEmpty((string)Action.ActionMethodInfo.ActionParameterInfo[1].Value))
            {
                SetMacroBodyIfEmpty();
            }
        }

        private void ScreenCombobox_SelectionChangedByUser(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Raised only for user changes. A missing screen info leaves the parameters untouched.
            if (_screenCombobox!.SelectedScreenInfo is not Peldevio.ApplicationFramework.Controls.ScreenBrowseControl.ScreenInfo screenInfo)
            {
                return;
            }

            Action.ActionMethodInfo.ActionParameterInfo[0].ParameterName = "ScreenName";
            Action.ActionMethodInfo.ActionParameterInfo[0].ParameterType = typeof(string);
            Action.ActionMethodInfo.ActionParameterInfo[0].Value = screenInfo.Name;

            if (IsButtonEvent)
            {
                // The stored button belonged to the previous screen, so it is cleared before the
                // new screen's buttons are loaded.
                Action.ActionMethodInfo.ActionParameterInfo[1].Value = string.Empty;
            }

            RefreshButtonComboboxItemsSource();
            RefreshButtonComboboxSelectedItem();
        }

        private void Screen_ItemChanged(object? sender, System.EventArgs e)
        {
            // Reacts only to a group item named "MacroExtensions" and reselects the screen named
            // by ActionObjectName.
            if (sender is Peldevio.ApplicationFramework.Tools.ProjectManager.GroupProjectItem { Name: "MacroExtensions" })
            {
                _screenCombobox!.SelectedScreenName = this.ActionObjectName;
            }
        }

        private void ButtonCombobox_SelectionChanged(object sender, System.EventArgs e)
        {
            // Without a second slot, nothing is written, but the selection is still resynced
            // below.
            if (Action.ActionMethodInfo.ActionParameterInfo.Count > 1)
            {
                if (_buttonCombobox!.SelectedValue is not Peldevio.ApplicationFramework.Controls.ImageTextStructureInfo selectedItem)
                {
                    return;
                }

                Action.ActionMethodInfo.ActionParameterInfo[1].ParameterName = "ButtonName";
                Action.ActionMethodInfo.ActionParameterInfo[1].ParameterType = typeof(string);
                Action.ActionMethodInfo.ActionParameterInfo[1].Value = selectedItem.Name;
            }

            // Re-applies the stored name so that the shown selection matches slot 1.
            RefreshButtonComboboxSelectedItem();

            if (IsButtonEvent)
            {
                SetMacroBodyIfEmpty();
            }
        }

        private void RefreshButtonComboboxItemsSource()
        {
            IAction action = this.Action;

            if (action == null)
            {
                return;
            }

            if (!IsButtonEvent)
            {
                _buttonCombobox!.Visibility = System.Windows.Visibility.Hidden;
                return;
            }

            _buttonCombobox!.Visibility = System.Windows.Visibility.Visible;
            // Set while the list is cleared and refilled so the rebuild does not re-enter
            // ButtonCombobox_SelectionChanged and overwrite slot 1. Both exit paths below reset
            // it.
            _buttonCombobox.SuppressSelectionChangedEvent = true;
            _imageTextStructureInfos!.Clear();
            var selectedScreenInfo = _screenCombobox!.SelectedScreenInfo;

            if (selectedScreenInfo is null)
            {
                _buttonCombobox.SuppressSelectionChangedEvent = false;
                return;
            }

            // Projects each Button element on the selected screen into an entry carrying only its
            // name.
            _imageTextStructureInfos.AddRange(selectedScreenInfo.GetElementNamesOnScreen<Peldevio.ApplicationFramework.Controls.Button, Peldevio.ApplicationFramework.Controls.ImageTextStructureInfo>(button => new Peldevio.ApplicationFramework.Controls.ImageTextStructureInfo(button.Name)));

            _buttonCombobox.SuppressSelectionChangedEvent = false;
            return;
        }

        private void RefreshButtonComboboxSelectedItem()
        {
            _buttonCombobox!.SuppressSelectionChangedEvent = true;

            // Yields null when there is no second slot. Non-string values are turned into text
            // through ToString.
            var buttonValue = Action.ActionMethodInfo.ActionParameterInfo.Count > 1 ? Action.ActionMethodInfo.ActionParameterInfo[1].Value : null;

            string buttonName = buttonValue switch
            {
                null => string.Empty,
                string name => name,
                _ => buttonValue.ToString()
            };

            // For example, an empty slot 1 clears the selection (index -1), while "Start" is
            // looked up among the current items.
            if (Action.ActionMethodInfo.ActionParameterInfo.Count <= 1 || buttonName == string.Empty)
            {
                _buttonCombobox.SelectedIndex = -1;
            }
            else
            {
                SelectButtonByName((string)Action.ActionMethodInfo.ActionParameterInfo[1].Value);
            }

            _buttonCombobox.SuppressSelectionChangedEvent = false;
        }

        /// <summary>
        /// Linear search that keeps the position in a counter. If no name matches, the current
        /// selection is left unchanged.
        /// </summary>
        private void SelectButtonByName(string buttonName)
        {
            int itemsCount = 0;
            foreach (Peldevio.ApplicationFramework.Controls.ImageTextStructureInfo item in _buttonCombobox!.Items)
            {
                if (item.Name == buttonName)
                {
                    _buttonCombobox.SelectedIndex = itemsCount;
                    break;
                }
                itemsCount++;
            }
        }

        private void SetMacroBodyIfEmpty()
        {
            // Runs only when the action has an object name. Each callee checks a different action
            // name, so at most one of them builds a template.
            if (this.Action.ActionMethodInfo.ObjectName != string.Empty)
            {
                SetMacroBodyIfEmptyMethod();
                SetMacroBodyIfEmptyButton();
            }
        }

        private void SetMacroBodyIfEmptyMethod()
        {
            if (this.Action.Name == "CallSubroutine")
            {
                // Doubled braces are literal braces for string.Format. {0} is the project folder,
                // {1} is the screen name from slot 0, and {2} is the button name from slot 1. For
                // example, folder Proj, screen Main and button Start give "#
                // Proj\MacroExtensions\Main.cs", a doc line "/// Start" and a method "void
                // Main()".
                var macroBodyText = string.Format(@"
void main()
{{
# {0}\MacroExtensions\{1}.cs


}}

/// {2}
/// <returns></returns>
void {1}()
{{

}}",
                    _projectManager.Value.Project.FolderPath, Action.ActionMethodInfo.ActionParameterInfo[0].Value,
                    Action.ActionMethodInfo.ActionParameterInfo[1].Value);

                ShowMacroWarningAndOpenEditorForm(macroBodyText);
            }
        }

        private void SetMacroBodyIfEmptyButton()
        {
            if (this.Action.Name == "CallSubroutineButtonPressed")
            {
                // Builds the same template as SetMacroBodyIfEmptyMethod, here for the
                // button-pressed action name.
                var macroBodyText = string.Format(@"
void main()
{{
# {0}\MacroExtensions\{1}.cs


}}

/// {2}
/// <returns></returns>
void {1}()
{{

}}",
                    _projectManager.Value.Project.FolderPath, Action.ActionMethodInfo.ActionParameterInfo[0].Value,
                    Action.ActionMethodInfo.ActionParameterInfo[1].Value);

                ShowMacroWarningAndOpenEditorForm(macroBodyText);
            }
        }

        private void ShowMacroWarningAndOpenEditorForm(string macroBody)
        {
            // When Exists returns false, no message and no editor are shown.
            var macroAlreadyExist = _macroDriverSuppport.Value.Exists();

            if (macroAlreadyExist)
            {
                var macroEditor = new Macro.MacroEditorFormTop(macroBody);

                if (IsButtonEvent)
                {
                    // For button events, the editor title is filled with the screen and button
                    // names from slots 0 and 1.
                    macroEditor.Text = string.Format(MacroExtensionsTextsIde.MacroEditorOpenText,
                        Action.ActionMethodInfo.ActionParameterInfo[0].Value,
                        Action.ActionMethodInfo.ActionParameterInfo[1].Value);
                }

                // The information box comes first. ShowDialog then blocks until the user closes
                // the macro editor.
                _ = System.Windows.Forms.MessageBox.Show(MacroExtensionsTextsIde.ButtonMacroWarning, Peldevio.ApplicationFramework.Resources.Texts.TextsIde.Information, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
                macroEditor.ShowDialog();
            }
        }
    }
}
