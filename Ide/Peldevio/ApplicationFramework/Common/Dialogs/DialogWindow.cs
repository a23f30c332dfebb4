using Peldevio.ApplicationFramework.Common.MultiLanguage;
using Peldevio.ApplicationFramework.Interfaces.WindowManagement;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Peldevio.ApplicationFramework.Common.Utilities;
using Core.Api.Service;

namespace Peldevio.ApplicationFramework.Common.Dialogs
{
    /// <summary>
    /// DialogWindow is used to create simple dialogs. It allows to display errors and execute a command on a click on Ok
    /// </summary>
    [TemplatePart(Name = "Part_OK", Type = typeof(Button))]
    public class DialogWindow : Window
    {
        #region Dependency properties
        // Dependency property that tells if OK can be accepted: the command is executable and there is no error in the dialog
        public static readonly DependencyProperty CanExecuteProperty = DependencyProperty.Register(nameof(CanExecute), typeof(bool), typeof(DialogWindow), new UIPropertyMetadata(true));

        // Dependency property that is used to receive and display error count
        public static readonly DependencyProperty NumberOfErrorsProperty = DependencyProperty.Register(nameof(NumberOfErrors), typeof(int), typeof(DialogWindow), new UIPropertyMetadata(0));

        // Dependency property that is used to show the description text box
        public static readonly DependencyProperty DescriptionProperty = DependencyProperty.Register(nameof(Description), typeof(string), typeof(DialogWindow), new UIPropertyMetadata(string.Empty));

        // Dependency property that defines the command executed when the user click on Ok button
        public static readonly DependencyProperty CommandProperty = DependencyProperty.Register(nameof(Command), typeof(ICommand), typeof(DialogWindow), new UIPropertyMetadata(null, OnCommandChanged));

        // Dependency property that defines if the cancel button is visible or not
        public static readonly DependencyProperty IsCancelVisibleProperty = DependencyProperty.Register(nameof(IsCancelVisible), typeof(bool), typeof(DialogWindow), new UIPropertyMetadata( true ));

        #endregion

        /// <summary>
        /// One delegate instance is kept so that AttachCommand and DetachCommand subscribe and
        /// unsubscribe the same handler.
        /// </summary>
        private readonly EventHandler _commandCanExecuteChanged;

        private IWindowService _windowService;

        /// <summary>
        /// Default window constructor
        /// </summary>
        public DialogWindow() : this("DefaultDialogWindowTemplate")
        {
        }

        /// <summary>
        /// The content template is looked up by a ComponentResourceKey on DialogWindow with
        /// uiTemplateId as resource id. FindResource throws if no such key is found. If the
        /// resource is not a DataTemplate, ContentTemplate ends up null.
        /// </summary>
        public DialogWindow(string uiTemplateId)
        {
            IsOKDefault = true;
            Loaded += WindowLoaded;
            Closing += OnClosing;
            // Click bubbles, so this one handler sees clicks from every button in the dialog
            // content, including the template's Part_OK.
            AddHandler(ButtonBase.ClickEvent, new RoutedEventHandler(OnButtonClick));
            Background = SystemColors.ControlBrush;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            // Validation.Error is only raised by bindings that set NotifyOnValidationError, so
            // only those count toward NumberOfErrors.
            Validation.AddErrorHandler(this, OnError);

            _commandCanExecuteChanged = CommandCanExecuteChanged;

            //resize
            ResizeMode = ResizeMode.NoResize;
            ShowInTaskbar = false;
            var contentTemplate = FindResource(new ComponentResourceKey(typeof(DialogWindow), uiTemplateId)) as DataTemplate;

            ContentTemplate = contentTemplate;
        }

        /// <summary>
        /// The service is resolved on first use, at load or close, not in the constructor.
        /// </summary>
        private IWindowService WindowService => _windowService ??= ServiceContainerCF.GetService<IWindowService>();

        public bool IsOKDefault { get; set; }
     
        private void WindowLoaded(object sender, RoutedEventArgs e)
        {
            this.ApplyResourcesOnWindow();
            WindowService.ChildWindowOpened(this);

        }

        private void OnClosing(object sender, EventArgs e)
        {
            WindowService.ChildWindowClosed(this);

        }

        /// <summary>
        /// The order matters. Cancel is handled first. Only a default button or Part_OK goes on to
        /// OK. Focus is moved before the check so that an edited control loses focus and can commit
        /// and validate its binding. AbortOK runs before the command, and the command runs before
        /// the result is set.
        /// </summary>
        private void OnButtonClick(object sender, RoutedEventArgs e)
        {
            // Clicks raised by a ButtonBase that is not a Button are ignored.
            var clickedFocusElement = e.OriginalSource as Button;

            if (clickedFocusElement == null)
            {
                return;
            }

            bool isCancel = clickedFocusElement.IsCancel;

            if (isCancel)
            {
                OnCancel();
                return;
            }

            bool isDefault = clickedFocusElement.IsDefault;

            // Any other button click passes through with no OK handling.
            if (!isDefault && clickedFocusElement.Name != "Part_OK")
            {
                return;
            }

            clickedFocusElement.Focus();

            // The check is repeated here because the Enabled state of the button alone is not
            // trusted.
            if (!IsOKEnabled())
            {
                return;
            }

            if (AbortOK())
            {
                return;
            }

            if (Command != null)
            {
                // The command always receives a null parameter, matching CanExecute(null).
                Command.Execute(null);
            }

            // Setting DialogResult closes a modally shown window, so it comes after the command.
            SetDialogResult();

            this.OnOK();
        }

        /// <summary>
        /// Call when dialog window is OK and can be closed.
        /// </summary>
        protected virtual void SetDialogResult()
        {
            try
            {
                DialogResult = true;
            }
            catch (InvalidOperationException)
            {
                //The DialogResult can not be set after the window has closed.
                //This can occur when Form ShowDialog is used, as opposed to IWindowService 
            }
        }

        #region Validation & CanExecute manage
        /// <summary>
        /// Each Added increments the counter and each Removed decrements it. The count stays
        /// correct only while every Added gets a matching Removed.
        /// </summary>
        private void OnError(object sender, ValidationErrorEventArgs e)
        {
            ValidationErrorEventAction action = e.Action;

            if (action == ValidationErrorEventAction.Added)
            {
                NumberOfErrors++;
            }
            else if (e.Action == ValidationErrorEventAction.Removed)
            {
                NumberOfErrors--;
            }

            UpdateCanExecute();
        }

        /// <summary>
        /// The old command is detached first so its CanExecuteChanged no longer updates this
        /// window.
        /// </summary>
        public static void OnCommandChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            var dialogWindow = (DialogWindow)sender;

            if (args.OldValue !=  null)
            {
                dialogWindow.DetachCommand((ICommand)args.OldValue);
            }

            if (args.NewValue != null)
            {
                dialogWindow.AttachCommand((ICommand)args.NewValue);
            }
        }

        private void AttachCommand(ICommand command)
        {
            command.CanExecuteChanged += _commandCanExecuteChanged;
            UpdateCanExecute();
        }

        private void DetachCommand(ICommand command)
        {
            command.CanExecuteChanged -= _commandCanExecuteChanged;
        }

        private void CommandCanExecuteChanged(object sender, EventArgs e)
        {
            UpdateCanExecute();
        }

        private void UpdateCanExecute()
        {
            // With no command, only the error count decides whether OK is allowed.
            bool executable = Command != null ? Command.CanExecute(null) : true;
            CanExecute = NumberOfErrors == 0 && executable;
        }

        /// <summary>
        /// CanExecute is recomputed here, because a command may change its answer without raising
        /// CanExecuteChanged.
        /// </summary>
        private bool IsOKEnabled()
        {
            UpdateCanExecute();

            return CanExecute;
        }
        #endregion

        #region GetViewModel

        /// <summary>
        /// The view model is searched in this window's own Resources. Returns default(T) when no
        /// value of type T is there.
        /// </summary>
        protected T GetViewModel<T>()
        {
            return Resources.Values.OfType<T>().FirstOrDefault();
        }

        #endregion

        #region Accessors

        public bool CanExecute
        {
            get => (bool)GetValue(CanExecuteProperty);
            set => SetValue(CanExecuteProperty, value);
        }

        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        public string Description
        {
            get => (string)GetValue(DescriptionProperty);
            set => SetValue(DescriptionProperty, value);
        }

        public int NumberOfErrors
        {
            get => (int)GetValue(NumberOfErrorsProperty);
            set => SetValue(NumberOfErrorsProperty, value);
        }
        public bool IsCancelVisible
        {
            get => (bool)GetValue(IsCancelVisibleProperty);
            set => SetValue(IsCancelVisibleProperty, value);
        }

        #endregion

        #region Overridables

        /// <summary>
        /// Called when Cancel is cliked. No need to call base
        /// </summary>
        protected virtual void OnCancel()
        {
        }

        /// <summary>
        /// Called when OK is clicked and command is executed. No need to call base
        /// </summary>
        protected virtual void OnOK()
        {
        }

        /// <summary>
        /// Called when OK is clicked, before executing any command. Fill inner error property if OK should be refused. No need to call base 
        /// </summary>
        /// <returns>True if OK should be refused.</returns>
        protected virtual bool AbortOK()
        {
            // By default OK is never refused.
            return false;
        }
        #endregion
    }
}
