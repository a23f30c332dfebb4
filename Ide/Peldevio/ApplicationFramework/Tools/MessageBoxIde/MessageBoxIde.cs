/*
 * A WPF dialog that stands in for the WinForms message box and reuses the WinForms enums for
 * buttons, icon, default button and result. Each public Show overload builds a window owned by a
 * WPF Window or by a native handle. Text is wrapped in a TextBlock, and every path ends in
 * ShowContent. ShowContent sets the dependency properties, picks the default button, caps the size
 * to the smallest screen, registers the dialog and shows it modal or modeless. A clicked button's
 * Tag becomes the stored DialogResult. An optional timer closes the window and is disposed in
 * OnClosed.
 */
using Core.Api.Service;
using Core.Controls.Api.Designer;
using Peldevio.ApplicationFramework.Common.MultiLanguage;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.Messagebox;
using System;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Interop;
using System.Windows.Input;
using System.Windows.Media;
using Button = System.Windows.Controls.Button;
using DialogResult = System.Windows.Forms.DialogResult;
using HorizontalAlignment = System.Windows.HorizontalAlignment;
using Image = System.Windows.Controls.Image;
using Point = System.Windows.Point;
using Rectangle = System.Drawing.Rectangle;
using Screen = System.Windows.Forms.Screen;
using TextAlignment = System.Windows.TextAlignment;
using TextWrapping = System.Windows.TextWrapping;
using Window = System.Windows.Window;

namespace Peldevio.ApplicationFramework.Tools.MessageBoxIde
{
    public partial class MessageBoxIde : Window, IClosableDialogCF
    {
        /// <summary>
        /// A WinForms timer that only the internal timed Show overload creates, and only for a
        /// positive timeout. Its Tick closes the window, and OnClosed disposes it.
        /// </summary>
        private Timer _timer;

        /// <summary>
        /// These are registered in the static constructor. ShowContent sets them before the window
        /// is shown, and ShowButtons reads the buttons and default button values.
        /// </summary>
        public static readonly DependencyProperty MessageBoxContentProperty;
        public static readonly DependencyProperty MessageBoxButtonsProperty;
        public static readonly DependencyProperty MessageBoxIconProperty;
        public static readonly DependencyProperty MessageBoxDefaultButtonProperty;

        /// <summary>
        /// Starts as None and changes only in Button_OnClick. A window closed by the timer, by the
        /// title bar or through IClosableDialogCF.Close therefore reports None.
        /// </summary>
        private DialogResult _messageBoxResult;
        protected virtual DialogResult MessageBoxResult
        {
            get { return _messageBoxResult; }
            set { _messageBoxResult = value; }
        }

        /// <summary>
        /// The button chosen by DefaultFocusButton, which gets keyboard focus in Window_Loaded. It
        /// stays null when ShowButtons matches no case.
        /// </summary>
        private Button FocusButton
        {
            get { return _focusButton; }
            set { _focusButton = value; }
        }

        private Button _focusButton;
        /// <summary>
        /// LoadTexts reads this static in every constructor, so each window takes its button labels
        /// from whatever this holds when the window is created.
        /// </summary>
        public static MessageBoxFXTexts MessageBoxFXTexts;

        /// <summary>
        /// Defaults when a property is never set: buttons OK, icon None, default button Button1,
        /// content null.
        /// </summary>
        static MessageBoxIde()
        {
            PropertyMetadata metadata = new PropertyMetadata(MessageBoxButtons.OK);
            MessageBoxContentProperty = DependencyProperty.Register("MessageBoxContent", typeof(object), typeof(MessageBoxIde));
            MessageBoxButtonsProperty = DependencyProperty.Register("MessageBoxButtons", typeof(MessageBoxButtons), typeof(MessageBoxIde), metadata);
            MessageBoxIconProperty = DependencyProperty.Register("MessageBoxIcon", typeof(MessageBoxIcon), typeof(MessageBoxIde), new PropertyMetadata(MessageBoxIcon.None));
            MessageBoxDefaultButtonProperty = DependencyProperty.Register("MessageBoxDefaultButton", typeof(MessageBoxDefaultButton), typeof(MessageBoxIde), new PropertyMetadata(MessageBoxDefaultButton.Button1));
        }

        /// <summary>
        /// Loaded is hooked before InitializeComponent, and LoadTexts runs after it because the
        /// named buttons exist only once the markup is loaded. The modeless keyboard interop call
        /// lets a WPF window shown from a WinForms host receive keyboard input.
        /// </summary>
        public MessageBoxIde()
        {
            System.Windows.Forms.Integration.ElementHost.EnableModelessKeyboardInterop(this);
            this.Loaded += this.Window_Loaded;
            InitializeComponent();
            LoadTexts();
            this.Title = string.Empty;
            Peldevio.ApplicationFramework.Common.MultiLanguage.MultiLanguageExtension.ApplyResourcesOnWindow(this);
            MessageBoxResult = System.Windows.Forms.DialogResult.None;
        }

        public object MessageBoxContent
        {
            get { return GetValue(MessageBoxContentProperty); }
            set { SetValue(MessageBoxContentProperty, value); }
        }

        public MessageBoxButtons MessageBoxButtons
        {
            get { return (MessageBoxButtons)(GetValue(MessageBoxButtonsProperty)); }
            set { SetValue(MessageBoxButtonsProperty, value); }
        }

        public MessageBoxIcon MessageBoxIcon
        {
            get { return (MessageBoxIcon)(GetValue(MessageBoxIconProperty)); }
            set { SetValue(MessageBoxIconProperty, value); }
        }

        public MessageBoxDefaultButton MessageBoxDefaultButton
        {
            get { return (MessageBoxDefaultButton)(GetValue(MessageBoxDefaultButtonProperty)); }
            set { SetValue(MessageBoxDefaultButtonProperty, value); }
        }

        /// <summary>
        /// Handle-owned overloads go through CreateIde, which sets a native owner. Window-owned
        /// overloads set Owner directly. All public overloads show the box modally.
        /// </summary>
        public static DialogResult Show(IntPtr ownerHandle, string text)
        {
            return Show(CreateIde(ownerHandle), text, string.Empty, MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, true);
        }

        public static DialogResult Show(Window owner, string text)
        {
            return Show(new MessageBoxIde { Owner = owner }, text, string.Empty, MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, true);
        }

        public static DialogResult Show(IntPtr ownerHandle, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton)
        {
            return Show(CreateIde(ownerHandle), text, caption, buttons, icon, defaultButton, true);
        }

        public static DialogResult Show(IntPtr ownerHandle, object content, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton)
        {
            return ShowContent(CreateIde(ownerHandle), content, caption, buttons, icon, defaultButton, true);
        }

        /// <summary>
        /// timeOut is in milliseconds, and zero or less means no timer. The timer starts before the
        /// window is shown, so the countdown includes setup time. On timeout the result stays None.
        /// When modal is false, the call returns at once and closeAction runs from the Closed
        /// event.
        /// </summary>
        internal static DialogResult Show(IntPtr ownerHandle, string text, string caption, int timeOut, bool modal, System.Action closeAction = null)
        {
            var messageBox = CreateIde(ownerHandle);
            if (timeOut > 0)
            {
                messageBox._timer = new Timer();
                messageBox._timer.Tick += messageBox.HandleSingleTick;
                messageBox._timer.Interval = timeOut;
                messageBox._timer.Enabled = true;
            }
            return Show(messageBox, text, caption, MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, modal, closeAction);
        }        

        public static DialogResult Show(Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton)
        {
            return Show(new MessageBoxIde { Owner = owner }, text, caption, buttons, icon, defaultButton, true);
        }

        private static DialogResult Show(MessageBoxIde messageBox, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton, bool modal, System.Action closeAction = null)
        {
            // Wrapping lets long text flow within the MaxWidth set later rather than widening the
            // window. The content is left aligned.
            var textBlock = new TextBlock
            {
                TextAlignment = TextAlignment.Left,
                TextWrapping = TextWrapping.Wrap,
                Text = text,
                RenderTransformOrigin = new Point(0.5,0.5),
                HorizontalAlignment = HorizontalAlignment.Left
            };

            return ShowContent(messageBox, textBlock, caption, buttons, icon, defaultButton, modal, closeAction);
        }

        private static DialogResult ShowContent(MessageBoxIde messageBox, object content, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton, bool modal, System.Action closeAction = null)
        {            
            // The maximum size is computed before the dialog properties are set and is applied
            // after ShowButtons.
            var maximumWindowSize = GetMaximumWindowSize();            

            messageBox.MessageBoxContent = content;
            messageBox.MessageBoxButtons = buttons;
            messageBox.MessageBoxDefaultButton = defaultButton;
            messageBox.Topmost = true;
            // ShowButtons must follow the buttons and default button assignments above, because it
            // chooses the default button from both values.
            messageBox.ShowButtons();
            messageBox.MaxHeight = maximumWindowSize.Height;
            messageBox.MaxWidth = maximumWindowSize.Width;
            messageBox.MessageBoxIcon = icon;

            messageBox.Title = caption;
            // For a handle-owned box this reads back the handle that CreateIde stored. For a
            // Window-owned box Owner is non-null, so the handle is not used.
            IntPtr ownerHandle = new WindowInteropHelper(messageBox).Owner;
            // With no owner at all the box gets a taskbar entry. With a native owner and modal
            // display, Topmost is cleared again. With a WPF owner, Topmost stays true.
            if (messageBox.Owner == null)
            {
                if (!(ownerHandle != IntPtr.Zero))
                {
                    messageBox.ShowInTaskbar = true;
                }
                else if (modal)
                {
                    messageBox.Topmost = false;
                }
            }

            // The dialog is registered with IScreenManager unless running in the designer.
            if (!PeldevioDesignerProperties.IsInDesignMode)
            {
                ServiceContainerCF.GetService<IScreenManager>().RegisterDialog(messageBox);
            }

            // A modeless box returns immediately, so its return value is the initial None. Its
            // closeAction runs when the window closes. A modal box blocks until closed, then runs
            // closeAction before returning the clicked result.
            if (!modal)
            {
                if (closeAction != null)
                {
                    messageBox.Closed += (s, e) => closeAction();
                }
                messageBox.Show();
            }
            else
            {
                messageBox.ShowDialog();
                if (closeAction != null)
                {
                    closeAction();
                }
            }
            
            return messageBox.MessageBoxResult;
        }

        /// <summary>
        /// WindowInteropHelper can set the owner by native handle before the window has its own
        /// handle, which links the dialog to a non-WPF parent.
        /// </summary>
        private static MessageBoxIde CreateIde(IntPtr ownerHandle)
        {
            var messageBox = new MessageBoxIde();
            WindowInteropHelper windowInteropHelper = new WindowInteropHelper(messageBox);
            windowInteropHelper.Owner = ownerHandle;
            return messageBox;
        }

        /// <summary>
        /// Close leads to OnClosed, which disposes the timer, so this handler acts once.
        /// </summary>
        void HandleSingleTick(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Starts at 450x450 and shrinks each dimension independently to the smallest screen width
        /// and height. It then keeps 90% of the width and 80% of the height. Screens of 1920x1080
        /// and 1366x768 give 405x360. A single 400x300 screen gives 360x240.
        /// </summary>
        private static Size GetMaximumWindowSize()
        {
            Size size = new Size { Width = 450, Height = 450 };

            foreach (Screen screen in Screen.AllScreens)
            {
                Rectangle bounds = screen.Bounds;
                if (bounds.Width < size.Width)
                {
                    bounds = screen.Bounds;
                    size.Width = (double)bounds.Width;
                }
                bounds = screen.Bounds;
                if (bounds.Height < size.Height)
                {
                    bounds = screen.Bounds;
                    size.Height = (double)bounds.Height;
                }
            }

            size.Height = size.Height * 0.8;
            size.Width = size.Width * 0.9;

            return size;
        }

        /// <summary>
        /// Only chooses which button is default and focused, with Button1 meaning the first button
        /// listed for each layout. An unhandled enum value leaves no default button and FocusButton
        /// null.
        /// </summary>
        private void ShowButtons()
        {
            switch (MessageBoxButtons)
            {
                case MessageBoxButtons.OK:
                    DefaultFocusButton(m_OKButton);
                    break;

                case MessageBoxButtons.OKCancel:
                    DefaultFocusButton(m_OKButton, m_CancelButton);
                    break;

                case MessageBoxButtons.AbortRetryIgnore:
                    DefaultFocusButton(m_AbortButton, m_RetryButton, m_IgnoreButton);
                    break;

                case MessageBoxButtons.YesNoCancel:
                    DefaultFocusButton(m_YesButton, m_NoButton, m_CancelButton);
                    break;

                case MessageBoxButtons.YesNo:
                    DefaultFocusButton(m_YesButton, m_NoButton);
                    break;

                case MessageBoxButtons.RetryCancel:
                    DefaultFocusButton(m_RetryButton, m_CancelButton);
                    break;
            }
        }

        /// <summary>
        /// IsDefault is cleared on all seven buttons first, so at most one button reacts to Enter.
        /// A null btn leaves none default and keeps the previous FocusButton.
        /// </summary>
        private void DefaultFocusButton(Button btn)
        {
            m_OKButton.IsDefault = false;
            m_CancelButton.IsDefault = false;
            m_AbortButton.IsDefault = false;
            m_RetryButton.IsDefault = false;
            m_IgnoreButton.IsDefault = false;
            m_YesButton.IsDefault = false;
            m_NoButton.IsDefault = false;
            if (btn != null)
            {
                btn.IsDefault = true;
                FocusButton = btn;
            }
        }

        /// <summary>
        /// Button1 selects the first button. Any other value, including Button3, falls back to the
        /// second, so YesNo with Button3 defaults to No.
        /// </summary>
        private void DefaultFocusButton(Button btn1, Button btn2)
        {
            if (MessageBoxDefaultButton == MessageBoxDefaultButton.Button1)
            {
                DefaultFocusButton(btn1);
            }
            else
            {
                DefaultFocusButton(btn2);
            }
        }

        /// <summary>
        /// Button1 selects the first button, Button2 the second, and any other value the third.
        /// </summary>
        private void DefaultFocusButton(Button btn1, Button btn2, Button btn3)
        {
            if (MessageBoxDefaultButton == MessageBoxDefaultButton.Button1)
            {
                DefaultFocusButton(btn1);
            }
            else
            {
                if (MessageBoxDefaultButton == MessageBoxDefaultButton.Button2)
                {
                    DefaultFocusButton(btn2);
                }
                else
                {
                    DefaultFocusButton(btn3);
                }
            }
        }

        /// <summary>
        /// Labels come from the shared static text set, so they follow whatever language it was
        /// loaded with.
        /// </summary>
        private void LoadTexts()
        {
            m_OKButton.Content = MessageBoxFXTexts.OkText;
            m_CancelButton.Content = MessageBoxFXTexts.CancelText;
            m_RetryButton.Content = MessageBoxFXTexts.RetryText;
            m_AbortButton.Content = MessageBoxFXTexts.AbortText;
            m_YesButton.Content = MessageBoxFXTexts.YesText;
            m_NoButton.Content = MessageBoxFXTexts.NoText;
            m_IgnoreButton.Content = MessageBoxFXTexts.IgnoreText;
        }

        /// <summary>
        /// Each button's Tag must hold a DialogResult member name such as "Yes". Enum.Parse throws
        /// ArgumentNullException for a missing Tag and ArgumentException for an unknown name. The
        /// result is stored before Close so the waiting ShowContent can return it.
        /// </summary>
        private void Button_OnClick(object sender, RoutedEventArgs e)
        {
            var btn = sender as FrameworkElement;
            if (btn == null)
            {
                return;
            }

            var stringValue = btn.Tag as string;
            DialogResult result = (DialogResult)Enum.Parse(typeof(DialogResult), stringValue);
            MessageBoxResult = result;
            Close();
        }

        /// <summary>
        /// A left-button press anywhere on the window that reaches this handler starts a drag.
        /// </summary>
        private void MessageBoxIde_OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }

        /// <summary>
        /// Focus is set on Loaded because the button must be in a live visual tree to take keyboard
        /// focus.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (FocusButton == null)
            {
                return;
            }

            Keyboard.Focus(FocusButton);
        }

        /// <summary>
        /// base.OnClosed raises Closed first, so closeAction handlers run before the timer is
        /// disposed. Clearing the field stops the timer from being reused or disposed twice.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);

            if (_timer != null)
            {
                _timer.Dispose();
                _timer = null;
            }
        }

        #region IClosableDialogCF Members
        /// <summary>
        /// The interface event forwards to Window.Closed, so subscribers through IClosableDialogCF
        /// receive the window's own close notification.
        /// </summary>
        event EventHandler IClosableDialogCF.Closed
        {
            add { Closed += value; }
            remove { Closed -= value; }
        }

        /// <summary>
        /// Routes the interface close to Window.Close, so the result stays whatever was set,
        /// usually None.
        /// </summary>
        void IClosableDialogCF.Close()
        {
            Close();
        }

        /// <summary>
        /// Returns the object's base hash, which identifies this window instance.
        /// </summary>
        int IClosableDialogCF.GetHashCode()
        {
            return base.GetHashCode();
        }
        #endregion
    }
}
