/*
 * Backs the virtual keyboard property page with the current project's on-screen keyboard settings.
 * The constructor copies the enabled flag and the keyboard layout into fields, so edits to them
 * stay local until ApplyChanges writes them to the project. The size and scaling properties
 * instead read and write the size-properties object taken from the project at construction, and
 * ApplyChanges assigns that object back. The parameterless constructor resolves the project
 * manager from the service container.
 */
using System.Collections.Generic;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Core.Api.Service;

namespace Peldevio.ApplicationFramework.Tools.Ribbon.Resources.ViewModels
{
    public class VirtualKeyboardPropertyPageViewModel
    {
        /// <summary>
        /// Every size and scaling property reads and writes this object; it is set once from the
        /// project and reassigned to the project in ApplyChanges.
        /// </summary>
        private readonly IOnScreenKeyboardSizeProperties _onScreenKeyboardSizeProperties;
        private IProject _project;
        private bool _keyboardEnabledIsChecked;
        private IEnumerable<IKeyboardLayoutInfo> _keyboardLayouts;
        private IKeyboardLayoutInfo _selectedKeyboardLayoutItem;
        /// <summary>
        /// Taken from IsRunTimeProject, so the enabled checkbox shows only for run-time projects.
        /// </summary>
        private readonly bool _isKeyboardEnabledCheckBoxVisible;

        /// <summary>
        /// Used when the view model is created without arguments; the project manager must already
        /// be registered and its Project must be non-null, because the other constructor
        /// dereferences both.
        /// </summary>
        public VirtualKeyboardPropertyPageViewModel() : this(ServiceContainerCF.GetService<IProjectManager>())
        { }

        public VirtualKeyboardPropertyPageViewModel(IProjectManager projectManager)
        {
            _project = projectManager.Project;
            _selectedKeyboardLayoutItem = _project.KeyboardLayout;

            _onScreenKeyboardSizeProperties = _project.OnScreenKeyboardSizeProperties;
            _keyboardEnabledIsChecked = _project.IsOnScreenKeyboardEnabled;
            _isKeyboardEnabledCheckBoxVisible = projectManager.IsRunTimeProject;
        }

        /// <summary>
        /// Fetched from the keyboard helper on first read and then cached; a null result is fetched
        /// again on the next read.
        /// </summary>
        public IEnumerable<IKeyboardLayoutInfo> KeyboardLayouts => _keyboardLayouts ?? (_keyboardLayouts = KeyboardHelperFactory.KeyboardHelper.KeyboardLayouts);

        /// <summary>
        /// Held locally; the project changes only when ApplyChanges runs.
        /// </summary>
        public bool KeyboardEnabledIsChecked
        {
            get { return _keyboardEnabledIsChecked; }
            set
            {
                if (_keyboardEnabledIsChecked == value) return;
                _keyboardEnabledIsChecked = value;
            }
        }

        public bool IsKeyboardEnabledCheckBoxVisible => _isKeyboardEnabledCheckBoxVisible;

        /// <summary>
        /// Read live from the project on each access rather than captured at construction.
        /// </summary>
        public bool IsKeyPanel => _project.IsKeyPanel;

        /// <summary>
        /// Starts as the project's current layout; a new choice is kept here until ApplyChanges
        /// runs.
        /// </summary>
        public IKeyboardLayoutInfo SelectedKeyboardLayoutItem
        {
            get { return _selectedKeyboardLayoutItem; }
            set
            {
                if (_selectedKeyboardLayoutItem == value) return;
                _selectedKeyboardLayoutItem = value;

            }
        }

        public bool EnableAlphaNumericCustomization
        {
            get { return _onScreenKeyboardSizeProperties.EnableAlphaNumericCustomization; }
            set
            {
                if (_onScreenKeyboardSizeProperties.EnableAlphaNumericCustomization == value) return;
                _onScreenKeyboardSizeProperties.EnableAlphaNumericCustomization = value;
            }
        }

        // If you want to scale by width then true else false.
        public bool AlphaNumericWidthScalingSelected
        {
            get { return _onScreenKeyboardSizeProperties.AlphaNumericWidthScalingSelected; }
            set
            {
                if (_onScreenKeyboardSizeProperties.AlphaNumericWidthScalingSelected == value) return;
                _onScreenKeyboardSizeProperties.AlphaNumericWidthScalingSelected = value;
            }
        }

        /// <summary>
        /// Written straight to the size-properties object, not held back until ApplyChanges.
        /// </summary>
        public int AlphaNumericScalingValue
        {
            get { return _onScreenKeyboardSizeProperties.AlphaNumericScalingValue; }
            set
            {
                if (_onScreenKeyboardSizeProperties.AlphaNumericScalingValue == value) return;
                _onScreenKeyboardSizeProperties.AlphaNumericScalingValue = value;
            }
        }

        public bool EnableNumericCustomization
        {
            get { return _onScreenKeyboardSizeProperties.EnableNumericCustomization; }
            set
            {
                if (_onScreenKeyboardSizeProperties.EnableNumericCustomization == value) return;
                _onScreenKeyboardSizeProperties.EnableNumericCustomization = value;

            }
        }

        // If you want to scale by width then true else false.
        public bool NumericWidthScalingSelected
        {
            get { return _onScreenKeyboardSizeProperties.NumericWidthScalingSelected; }
            set
            {
                if (_onScreenKeyboardSizeProperties.NumericWidthScalingSelected == value) return;
                _onScreenKeyboardSizeProperties.NumericWidthScalingSelected = value;

            }
        }

        public int NumericScalingValue
        {
            get { return _onScreenKeyboardSizeProperties.NumericScalingValue; }
            set
            {
                if (_onScreenKeyboardSizeProperties.NumericScalingValue == value) return;
                _onScreenKeyboardSizeProperties.NumericScalingValue = value;
            }
        }

        /// <summary>
        /// Commits the locally held enabled flag and layout to the project, and assigns the
        /// size-properties object back to it.
        /// </summary>
        public void ApplyChanges()
        {
            _project.IsOnScreenKeyboardEnabled = KeyboardEnabledIsChecked;

            var selectedKeyboardLayout = SelectedKeyboardLayoutItem;
            _project.OnScreenKeyboardSizeProperties = _onScreenKeyboardSizeProperties;
            _project.KeyboardLayout = selectedKeyboardLayout;
        }
    }
}
