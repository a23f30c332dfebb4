/*
 * Hosts a set of named panes behind a bar of toggle buttons, showing one pane's control at a time
 * in a content host and keeping the matching button checked. Each pane is registered in a
 * dictionary under its name, and its button carries that same name in its Tag, which is how
 * clicks, Alt shortcuts and ShowPane calls find the pane. Showing a pane updates the current pane,
 * raises PaneShown and moves focus into the host. ClearPanes disposes buttons, status elements,
 * panes and hosted content and resets the current pane, so the control can be filled again.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.WindowManagement;
using Peldevio.ApplicationFramework.Interfaces.Events;
using CreateControlCallback = Peldevio.ApplicationFramework.Interfaces.WindowManagement.CreateControlCallback;
using System.Windows.Forms.Integration;

namespace Peldevio.ApplicationFramework.Tools.WindowManager
{
    public partial class PaneControl
    {
        /// <summary>
        /// Shared by the toggle buttons and the status elements added to the bar, so they keep the
        /// same spacing.
        /// </summary>
        private static readonly Thickness PaneControlMargin = new Thickness(13, 2, 13, 2);
        /// <summary>
        /// Keyed by pane name, and each name matches the Tag of one toggle button in paneToolStrip.
        /// </summary>
        private readonly Dictionary<string, IPane> _panes;
        private EventHandler<PaneEventArgs> _paneShown;
        private IPane _currentPane;
        private bool _dataItemUsageValidatorVisible;
        private readonly Core.Api.Utilities.ILazy<IProjectManager> ProjectManager;

        public PaneControl()
            : this(Core.Api.Service.ServiceContainerCF.GetServiceLazy<IProjectManager>())
        {
        }

        public PaneControl(Core.Api.Utilities.ILazy<IProjectManager> projectManager)
        {
            InitializeComponent();
            _panes = new Dictionary<string, IPane>();
            // Alt shortcut handling runs on every KeyDown that reaches this control.
            AddHandler(KeyDownEvent, new KeyEventHandler(PreviewKeyDown));
            // The parameterless constructor passes a lazy lookup from the service container, so
            // the project manager is only resolved when first used.
            ProjectManager = projectManager;
        }

        public IPane CurrentPane
        {
            get { return _currentPane; }
        }

        public IList<IPane> Panes
        {
            // Returns a new list each time, so callers cannot change the registered panes through
            // it.
            get { return _panes.Values.ToList(); }
        }

        public event EventHandler<PaneEventArgs> PaneShown
        {
            add { _paneShown += value; }
            remove { _paneShown -= value; }
        }

        /// <summary>
        /// Add DataItemUsageCounter element to the pane bar.
        /// </summary>
        /// <param name="dataItemUsageCounter">DataItemUsageCounter.</param>
        public void AddDataItemUsageCounterToPane(FrameworkElement dataItemUsageCounter)
        {
            if (dataItemUsageCounter == null)
            {
                return;
            }

            dataItemUsageCounter.VerticalAlignment = VerticalAlignment.Center;
            dataItemUsageCounter.Margin = PaneControlMargin;
            dataItemUsageValidator.Children.Add(dataItemUsageCounter);
        }

        /// <summary>
        /// Add ProjectSizeToolStripLabel element to the pane bar.
        /// </summary>
        /// <param name="projectSizeToolStripLabel">ProjectSizeToolStripLabel.</param>
        public void AddProjectSizeToolStripLabelToPane(FrameworkElement projectSizeToolStripLabel)
        {
            if (projectSizeToolStripLabel == null)
            {
                return;
            }

            projectSizeToolStripLabel.VerticalAlignment = VerticalAlignment.Center;
            projectSizeToolStripLabel.Margin = PaneControlMargin;
            dataItemUsageValidator.Children.Add(projectSizeToolStripLabel);
        }

        /// <summary>
        /// The button is added before the pane is registered, so its tooltip shortcut number is the
        /// bar's button count plus one at this moment.
        /// </summary>
        public IPane AddPane(string text, Image image, string name, FrameworkElement control)
        {
            IPane ret;
            InternalAddToolStripButton(text, image, name);
            ret = new Pane(name, control);
            AddPane(ret);
            return ret;
        }

        public IPane AddPane(string text, Image image, string name, CreateControlCallback callback)
        {
            IPane ret;
            InternalAddToolStripButton(text, image, name);
            ret = new Pane(name, callback);
            AddPane(ret);
            return ret;
        }

        private void InternalAddToolStripButton(string text, Image image, string name)
        {
            var button = new ToggleButton();
            button.Content = text;

            button.Margin = PaneControlMargin;

            // With two buttons already on the bar this gives "Name (Alt + 3)", and the Alt handler
            // maps Alt+3 back to the button at index 2.
            button.ToolTip = string.Format("{0} (Alt + {1})", text, (paneToolStrip.Children.Count + 1));

            paneToolStrip.Children.Add(button);
            button.Tag = name;
        }

        private void AddPane(IPane pane)
        {
            // A name already registered is ignored here, so the first pane with that name stays in
            // the dictionary.
            if (!_panes.ContainsKey(pane.Name))
            {
                // Two way to insure the user's window will display.
                // 1.Only one window in this tool window.
                // 2.This tool window just be created.

                _panes.Add(pane.Name, pane);
                // The first pane added is shown at once, so the host is not left empty.
                if (_panes.Count == 1)
                {
                    ShowPane(pane);
                }
            }
        }

        public bool ShowPane(IPane pane)
        {
            return ShowPane(pane.Name);
        }

        public bool ShowPane(string name)
        {
            // Returns true without redrawing only when the pane is current and the host still
            // holds content, so after ClearPanes the same name is shown again.
            if (IsCurrentPane(name))
            {
                return true;
            }

            using (new WaitCursor())
            {
                return ShowPaneInternal(name);
            }
        }

        private bool IsCurrentPane(string name)
        {
            if (_currentPane != null 
                && _currentPane.Name == name)
            {
                return paneControlHost.Content != null;
            }

            return false;
        }

        private bool ShowPaneInternal(string name)
        {
            // All buttons are unchecked first, so a failed lookup leaves none checked.
            UncheckToggleButton();
            try
            {
                if (_panes.ContainsKey(name))
                {
                    // The pane is shown only if a button with the same Tag exists; a registered
                    // pane without a button returns false.
                    foreach (var toggleButton in paneToolStrip.Children.OfType<ToggleButton>())
                    {
                        if ((string)toggleButton.Tag != name)
                        {
                            continue;
                        }

                        _currentPane = _panes[name];
                        _currentPane.Control.Visibility = Visibility.Visible;
                        // Handlers run before the control is placed in the host, while CurrentPane
                        // already points to the new pane.
                        FirePaneShown(_currentPane);
                        paneControlHost.Content = _currentPane.Control;
                        toggleButton.IsChecked = true;
                        return true;
                    }
                }

                return false;
            }
            finally
            {
                // Focus goes to the host whether or not the pane was found.
                paneControlHost.Focus();
            }
        }

        public void ClearPanes()
        {
            paneToolStrip.Children.DisposeDisposable();
            paneToolStrip.Children.Clear();
            dataItemUsageValidator.Children.Clear();
            dataItemUsageValidator.Children.DisposeDisposable();
            _panes.Values.DisposeDisposable();
            _panes.Clear();
            // WinForms content needs its child control disposed as well as the host itself; the
            // child is skipped if it has already been disposed.
            WindowsFormsHost commonHost = paneControlHost.Content as WindowsFormsHost;

            if (commonHost != null)
            {
                if (!commonHost.Child.IsDisposed)
                {
                    commonHost.Child.Dispose();
                }
                commonHost.Dispose();
            }
            else paneControlHost.Content.DisposeDisposable();
            
            paneControlHost.Content = null;
            // Clearing the current pane makes the next ShowPane for any name go through the full
            // show path.
            _currentPane = null;
        }

        public bool PaneBarVisible
        {
            get { return paneToolStrip.IsVisible; }
            set
            {
                if (value)
                {
                    paneToolStrip.Visibility = Visibility.Visible;
                }
                else
                {
                    // Hidden keeps the bar's layout space, unlike Collapsed.
                    paneToolStrip.Visibility = Visibility.Hidden;
                }
            }
        }

        public bool PaneBarEnabled
        {
            get { return paneToolStrip.IsEnabled; }
            set { paneToolStrip.IsEnabled = value;  }
        }

        private void UncheckToggleButton()
        {
            foreach (var toggleButton in paneToolStrip.Children.OfType<ToggleButton>())
            {
                toggleButton.IsChecked = false;
            }
        }

        protected virtual void FirePaneShown(IPane pane)
        {
            if (_paneShown != null)
            {
                _paneShown(this, new PaneEventArgs(pane));
            }
        }

        private void ToolStripButtonClickHandler(object sender, RoutedEventArgs e)
        {
            ToggleButton button = e.Source as ToggleButton;
            if (button == null)
            {
                return;
            }

            // A WPF ToggleButton flips IsChecked on click, so a failed show unchecks it again, and
            // clicking the current pane, which returns true, checks it again.
            string name = (string)button.Tag;
            if (!ShowPane(name))
            {
                e.Handled = true;
                button.IsChecked = false;
            }
            else
            {
                UncheckToggleButton();
                button.IsChecked = true;
                // Moves keyboard focus into the shown pane's control after the host took focus.
                ShowCurrentPane(_currentPane);
            }
        }

        private void PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // The result is stored, so it decides how the next Alt key press is read.
            _dataItemUsageValidatorVisible = DataItemUsageValidatorVisible(e);
        }

        private bool DataItemUsageValidatorVisible(KeyEventArgs e)
        {
            // Any key without Alt alone returns false and so clears the stored state.
            if (Keyboard.Modifiers != ModifierKeys.Alt)
            {
                return false;
            }

            // With Alt held, WPF reports letters and digits as Key.System and puts the real key in
            // SystemKey.
            Key key = e.Key == Key.System ? e.SystemKey : e.Key;
            if (key == Key.S)
            {
                // Alt+S only sets the state when it is not set yet; pressed again it falls through
                // and clears it.
                if (!_dataItemUsageValidatorVisible)
                {
                    return true;
                }
            }

            if (_dataItemUsageValidatorVisible)
            {
                int count = _panes.Keys.Count;
                // Digit keys are consecutive in the Key enum, so Alt+S then Alt+1 gives index 0
                // and Alt+3 gives index 2; keys outside the pane count are ignored.
                int index = key - Key.D1;
                if (index >= 0 && index < count)
                {
                    ToggleButton button;
                    if ((button = paneToolStrip.Children[index] as ToggleButton) != null)
                    {
                        ShowPane(button.Tag.ToString());
                    }
                }
            }

            // Returning false here clears the state, so each Alt+S allows one digit selection.
            return false;
        }

        private void ShowCurrentPane(IPane pane)
        {
            if (pane == null)
            {
                return;
            }

            // Focuses the pane's control and then moves focus to the next element.
            pane.Control.FocusAsync();
            pane.Control.MoveFocusAsync(FocusNavigationDirection.Next);
        }
    }
}
