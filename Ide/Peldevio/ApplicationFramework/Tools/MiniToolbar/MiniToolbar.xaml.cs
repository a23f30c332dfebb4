/*
 * A popup toolbar that opens beside the mouse and edits the current selection in the designer.
 * Show and ShowWithContextMenu reset a MiniToolbarLogic object, which is also the DataContext, and
 * install global mouse and keyboard hooks. The hooks feed button, Ctrl, Escape and wheel state
 * into that object. When the object reports IsShown, the popup opens and positions itself; when it
 * reports IsDismissed, Hide removes the hooks and closes it. Selection changes and added bindings
 * refresh the data-source selector, and the name box renames the primary selection.
 */
using System;
using System.ComponentModel.Design;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Common;
using Peldevio.ApplicationFramework.Common.Data;
using Peldevio.ApplicationFramework.Controls;
using Peldevio.ApplicationFramework.Controls.Bindings;
using Peldevio.ApplicationFramework.Controls.Commands;
using Peldevio.ApplicationFramework.Controls.DataItemBrowseControl;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Events;
using Peldevio.ApplicationFramework.Resources.Texts;
using ValleNia.Wizard;
using DragEventHandler = System.Windows.Forms.DragEventHandler;
using KeyEventArgs = System.Windows.Forms.KeyEventArgs;
using KeyEventHandler = System.Windows.Forms.KeyEventHandler;
using KeyPressEventHandler = System.Windows.Forms.KeyPressEventHandler;
using Keys = System.Windows.Forms.Keys;
using MouseEventArgs = System.Windows.Forms.MouseEventArgs;
using MouseEventHandler = System.Windows.Forms.MouseEventHandler;
using TextBox = System.Windows.Controls.TextBox;

namespace Peldevio.ApplicationFramework.Tools.MiniToolbar
{
    /// <summary>
    /// Interaction logic for MiniToolbar.xaml
    /// </summary>
    public partial class MiniToolbar : CustomPopup, IDisposable
    {
        /// <summary>
        /// Holds the toolbar's show and dismiss state; the hooks and this class write input state
        /// into it, and its PropertyChanged events drive opening and hiding.
        /// </summary>
        readonly MiniToolbarLogic structureDisplayTemplateSelector = new MiniToolbarLogic();

        /// <summary>
        /// Installed only while a show is in progress or the popup is open; see InstallHooks and
        /// UninstallHooks.
        /// </summary>
        readonly MouseHook mouseHook = new MouseHook();

        readonly KeyboardHook keyboardHook = new KeyboardHook();

        /// <summary>
        /// Raises BindingAdded, which refreshes the data-source selector targets.
        /// </summary>
        readonly BindingAddedEventObserver m_BindingAddedObserver = new BindingAddedEventObserver();

        public static readonly DependencyProperty DataSourceSelectorViewModelProperty =
            DependencyProperty.Register(
                "DataSourceSelectorViewModel", typeof (CommittingDataSourceSelectorViewModel), typeof (MiniToolbar));


        /// <summary>
        /// Watches the view model for IsDropDownOpen changes; it is built on the instance assigned
        /// just before it in the constructor.
        /// </summary>
        private readonly PropertyObserver<CommittingDataSourceSelectorViewModel> m_PropertyObserver;

        /// <summary>
        /// The name last written into the name box, so that Enter renames only when the text really
        /// differs.
        /// </summary>
        string nameInABControls;
        private INameService nameService;
        private IGlobalSelectionService globalSelectionService;

        /// <summary>
        /// Set when the selection changes while the popup is closed, so the next open refreshes the
        /// content first.
        /// </summary>
        bool isContentDirty;
        /// <summary>
        /// True from ShowMiniToolbar until _tbc_Loaded runs; while set, further show requests and
        /// Hide calls do nothing.
        /// </summary>
        bool isShowPending;
        bool showMinitoolbarAutomatic;

        public MiniToolbar()
        {
            InitializeComponent();

            Placement = PlacementMode.Right;
            DataContext = structureDisplayTemplateSelector;

            mouseHook.MouseActivity += re_ActMiniToolbar;
            keyboardHook.KeyDown += VisualStudioWindow_PreviewKeyDown;
            keyboardHook.KeyUp += VisualStudioWindow_PreviewKeyUp;

            ((ISelectionService)GlobalSelectionService).SelectionChanged += GlobalSelectionService_SelectionChanged;

            m_BindingAddedObserver.BindingAdded += Binding_Added;

            // The view model must be assigned before the property observer and
            // SetupContentControls use it.
            DataSourceSelectorViewModel = new CommittingDataSourceSelectorViewModel();

            m_PropertyObserver = new PropertyObserver<CommittingDataSourceSelectorViewModel>(DataSourceSelectorViewModel);

            ((System.ComponentModel.INotifyPropertyChanged)structureDisplayTemplateSelector).PropertyChanged += ContentControl_IsVisibleChanged;
            ListenForActivationChanged();

            SetupContentControls();

            // Defaults to off; it is switched on only if the IDE options service and its mini
            // toolbar options exist.
            ShowMiniToolbarAutomatic = false;

            var options = ServiceContainerCF.GetServiceSafe<IIDEOptionsService>();
            if (options != null)
            {
                var miniToolbarOptions = options.AddOption<MiniToolbarOptions>();
                if (miniToolbarOptions != null)
                {
                    ShowMiniToolbarAutomatic = miniToolbarOptions.ShowMiniToolbarAutomatic;
                    ((System.ComponentModel.INotifyPropertyChanged)miniToolbarOptions).PropertyChanged += MiniToolbarOptionsOnPropertyChanged;
                }
            }
        }

        public bool ShowMiniToolbarAutomatic
        {
            get { return showMinitoolbarAutomatic; }
            set
            {
                showMinitoolbarAutomatic = value;
            }
        }

        public CommittingDataSourceSelectorViewModel DataSourceSelectorViewModel
        {
            get { return (CommittingDataSourceSelectorViewModel) GetValue(DataSourceSelectorViewModelProperty); }
            set { SetValue(DataSourceSelectorViewModelProperty, value); }
        }

        private void MiniToolbarOptionsOnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs args)
        {
            // Ignores notifications from any sender that is not a MiniToolbarOptions.
            var options = sender as MiniToolbarOptions;
            if (options == null)
                return;

            if (args.PropertyName == nameof(MiniToolbarOptions.ShowMiniToolbarAutomatic))
            {
                ShowMiniToolbarAutomatic = options.ShowMiniToolbarAutomatic;
            }
        }

        void ShowMiniToolbar()
        {
            // Prevents a second reset and a second hook install while an earlier show has not yet
            // opened the popup.
            if (isShowPending)
                return;

            isShowPending = true;
            this.structureDisplayTemplateSelector.Reset();
            // Seeds the logic with the current button state, because the hooks only report later
            // transitions.
            this.structureDisplayTemplateSelector.IsLeftMouseButtonDown = Mouse.LeftButton == MouseButtonState.Pressed;
            this.InstallHooks();
        }

        public void Show()
        {
            // Automatic showing is opt-in; when the option is off, this call does nothing.
            if (ShowMiniToolbarAutomatic)
            {
                ShowMiniToolbar();
            }
        }

        public void ShowWithContextMenu()
        {
            // Closes any open toolbar first. If a show is already pending, both Hide and
            // ShowMiniToolbar return early, and only the context-menu flag below is set.
            this.Hide();

            ShowMiniToolbar();
            this.structureDisplayTemplateSelector.ShowWithContextMenu = true;
        }

        /// <summary>
        /// Runs when the logic reports IsShown. It opens the popup and applies any pending content
        /// refresh before measuring, so DesiredSize reflects the updated content.
        /// </summary>
        void _tbc_Loaded(object sender, RoutedEventArgs e)
        {
            this.IsOpen = true;
            if (isContentDirty)
            {
                this.UpdateContent();
            }
            var mousePoint = this.PointToScreen(Mouse.GetPosition(this));

            // Clearing the flag here lets Hide and later show requests take effect again.
            isShowPending = false;

            var smartTag = this.structureDisplayTemplateSelector.GetPopupPosition(this.DesiredSize);

            this.structureDisplayTemplateSelector.MousePosition = mousePoint;
            // The offsets are relative to the mouse. For example, with a computed position of
            // (500, 300) and the mouse at (480, 290), the offsets are 20 and 10.
            this.HorizontalOffset = smartTag.X - this.structureDisplayTemplateSelector.MousePosition.X;
            this.structureDisplayTemplateSelector.Bounds = new Rect(
                smartTag,
                this.DesiredSize);

            this.VerticalOffset = smartTag.Y - this.structureDisplayTemplateSelector.MousePosition.Y;


        }

        public void Hide()
        {
            // A Hide that arrives before the pending show has opened is ignored, so the show is
            // not cancelled halfway.
            if (isShowPending)
                return;

            DataSourceSelectorViewModel.IsDropDownOpen = false;

            this.UninstallHooks();
            this.IsOpen = false;

        }

        private void InstallHooks()
        {
            mouseHook.Install();
            keyboardHook.Install();
        }

        private void UninstallHooks()
        {
            mouseHook.Uninstall();
            keyboardHook.Uninstall();
        }

        public bool IsContrlKeyDown
        {
            get
            {
                // Masks the Ctrl bit, so Ctrl together with Shift or Alt still counts as down.
                return ((Keyboard.Modifiers & (ModifierKeys.Control)) ==
                        (ModifierKeys.Control));
            }
        }

        void SetupContentControls()
        {
            this.m_PropertyObserver.RegisterHandler(
                vm => vm.IsDropDownOpen,
                this.OnDropDownOpen);

            UpdateDataSourceSelectorTargets();
            m_NameTextBox.KeyUp += APNameEditBox_OnKeyUp;
            m_NameTextBox.PreviewGotKeyboardFocus += APNameEditBox_PreviewGotKeyboardFocus;
        }

        void UpdateDataSourceSelectorTargets()
        {
            // Passes all selected components plus the primary selection, then derives the
            // displayed binding source from that primary target.
            this.DataSourceSelectorViewModel.UpdateTargets(((ISelectionService)GlobalSelectionService).GetSelectedComponents(), ((ISelectionService)GlobalSelectionService).PrimarySelection);
            this.DataSourceSelectorViewModel.UpdateSelectedBindingSourceDescriptionFromPrimaryTarget();
        }

        void GlobalSelectionService_SelectionChanged(object sender, EventArgs e)
        {
            // Always marks the content dirty; the refresh happens now only if the popup is open,
            // otherwise in _tbc_Loaded.
            isContentDirty = true;
            if (this.IsOpen)
                this.UpdateContent();
        }

        void APNameEditBox_PreviewGotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            this.m_NameTextBox.SelectAll();
        }


        void APNameEditBox_OnKeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                ApplyCurrentEditBoxText();

                // Moves focus off the text box after committing, and marks the key as handled.
                this.Focus();

                e.Handled = true;
            }
        }

        void ApplyCurrentEditBoxText()
        {
            try
            {
                // Renames only when the text differs from the name shown last, so pressing Enter
                // without edits triggers no rename.
                if (m_NameTextBox.Text != this.nameInABControls)
                {
                    this.CurrentName = this.m_NameTextBox.Text;
                }
            }
            catch (ArgumentException ex)
            {
                IErrorReporterService errorReporterService =
                    ServiceContainerCF.GetServiceSafe<IErrorReporterService>();
                if (errorReporterService != null)
                {
                    errorReporterService.ReportAndShow(ex,
                        string.Format(TextsIde.UnableToRenameTo, this.CurrentName,
                            this.m_NameTextBox.Text));
                }
            }
            this.UpdateNameEditBox();
        }

        void UpdateNameEditBox()
        {
            this.nameInABControls = this.CurrentName;

            m_NameTextBox.Text = this.nameInABControls;

            // Renaming is enabled only when exactly one component is selected; with none or
            // several, the box is read-only.
            this.m_NameTextBox.IsEnabled = CommandFacade.Instance.SelectedComponents.Count == 1;
        }

        string CurrentName
        {
            // Reads and writes the name of the primary selection through the name service;
            // RenameObject is given null as its third argument.
            get { return NameService.GetObjectName(((ISelectionService)this.GlobalSelectionService).PrimarySelection); }

            set { NameService.RenameObject(((ISelectionService)this.GlobalSelectionService).PrimarySelection, value, null); }
        }

        private void Binding_Added(object sender, BindingEventArgs args)
        {
            UpdateDataSourceSelectorTargets();
        }

        void UpdateContent()
        {
            UpdateDataSourceSelectorTargets();

            m_AppearanceGroup.UpdateContent();
            isContentDirty = false;
            this.structureDisplayTemplateSelector.UpdateContent();
            UpdateNameEditBox();
        }

        IGlobalSelectionService GlobalSelectionService
        {
            get
            {
                // Resolved on first use and cached. The constructor already needs it to subscribe
                // to SelectionChanged.
                if (ReferenceEquals(this.globalSelectionService, null))
                {
                    this.globalSelectionService = ServiceContainerCF.GetService<IGlobalSelectionService>();
                }

                return this.globalSelectionService;
            }
        }

        INameService NameService
        {
            get
            {
                if (ReferenceEquals(this.nameService, null))
                {
                    this.nameService = ServiceContainerCF.GetService<INameService>();
                }

                return this.nameService;
            }
        }

        private void ListenForActivationChanged()
        {
            // Hides an open toolbar whenever the application loses activation.
            Application.Current.Deactivated += VisualStudio_Deactivated;
        }

        void VisualStudio_Deactivated(object sender, EventArgs e)
        {
            if(this.IsOpen)
                this.Hide();
        }


        void re_ActMiniToolbar(object sender, MouseHookEventArgs e)
        {
            // Each hook event first refreshes the Ctrl state. At most one of the following
            // branches then applies, and wheel input counts only when no button case matched.
            this.structureDisplayTemplateSelector.IsControlKeyDown = IsContrlKeyDown;

            if (e.Button == System.Windows.Forms.MouseButtons.Left && e.MouseButtonStatus == MouseButtonStatus.Down)
            {
                this.structureDisplayTemplateSelector.IsFocused = this.IsKeyboardFocusWithin;
                this.structureDisplayTemplateSelector.IsLeftMouseButtonDown = true;
                // Stores the raw hook coordinates as the press position.
                this.structureDisplayTemplateSelector.MousePosition = new Point(e.X, e.Y);
                return;
            }

            if (e.Button == System.Windows.Forms.MouseButtons.Left && e.MouseButtonStatus == MouseButtonStatus.Up)
            {
                this.structureDisplayTemplateSelector.IsLeftMouseButtonDown = false;
                return;
            }

            if (e.Button == System.Windows.Forms.MouseButtons.Right && e.MouseButtonStatus == MouseButtonStatus.Down)
            {
                this.structureDisplayTemplateSelector.IsRightButtonDown = true;
                return;
            }

            if (e.Button == System.Windows.Forms.MouseButtons.Right && e.MouseButtonStatus == MouseButtonStatus.Up)
            {
                // Releasing the right button requests the context-menu variant of the toolbar.
                this.structureDisplayTemplateSelector.ShowWithContextMenu = true;
                return;
            }

            // Only positive wheel deltas are forwarded; negative deltas are ignored.
            if (e.Delta > 0)
            {
                this.structureDisplayTemplateSelector.MouseWheelScrolled();
            }
        }

        void VisualStudioWindow_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            // Compares KeyData exactly, so only the left Ctrl key with no other modifiers changes
            // the state.
            if (e.KeyData == (Keys.LControlKey))
                this.structureDisplayTemplateSelector.IsControlKeyDown = false;
        }

        void VisualStudioWindow_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyData == (Keys.LControlKey))
                this.structureDisplayTemplateSelector.IsControlKeyDown = true;

            if (e.KeyData == (Keys.Escape))
                this.structureDisplayTemplateSelector.EscapeKeyPressed();
        }

        private void ContentControl_IsVisibleChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // IsShown opens and positions the popup, and IsDismissed hides it; other property
            // names are ignored.
            if (e.PropertyName == nameof(MiniToolbarLogic.IsShown))
            {
                if (this.structureDisplayTemplateSelector.IsShown)
                    _tbc_Loaded(this, new RoutedEventArgs());
                return;
            }

            if (e.PropertyName == nameof(MiniToolbarLogic.IsDismissed))
            {
                // Compared with true explicitly; this condition holds only when the property is
                // true.
                if (this.structureDisplayTemplateSelector.IsDismissed == true)
                {
                    this.Hide();
                }
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Removes the hooks and detaches from the selection service and the binding observer,
            // then disposes the observer and the view model.
            if (disposing)
            {
                this.UninstallHooks();

                ((ISelectionService)this.GlobalSelectionService).SelectionChanged -= this.GlobalSelectionService_SelectionChanged;

                m_BindingAddedObserver.BindingAdded -= Binding_Added;
                m_BindingAddedObserver.Dispose();

                DataSourceSelectorViewModel.Dispose();
            }
        }

        void OnDropDownOpen(CommittingDataSourceSelectorViewModel vm)
        {
            // Mirrors the view model's drop-down state into the logic object.
            this.structureDisplayTemplateSelector.IsDropDownOpen = vm.IsDropDownOpen;
        }
    }
}
