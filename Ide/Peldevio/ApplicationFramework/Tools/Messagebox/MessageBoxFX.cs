/*
 * Shows a message box window with WinForms-style buttons, icon and result, owned by either a WPF
 * window or a native window handle. Every public Show overload builds an instance, then goes
 * through ShowText (which wraps plain text in a wrapping TextBlock) and ends in ShowContent.
 * ShowContent sets the bound properties, caps the size to the screens and picks the default button
 * before showing the window. A button click parses the button's Tag into the DialogResult that
 * ShowContent returns. An optional WinForms timer can close the window on its own, and OnClosed
 * disposes it.
 */
using Core.Api.Service;
using Core.Controls.Api.Designer;
using Peldevio.ApplicationFramework.Common.MultiLanguage;
using Peldevio.ApplicationFramework.Interfaces;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using System.Windows.Input;
using System.Windows.Interop;
using Button = System.Windows.Controls.Button;
using HorizontalAlignment = System.Windows.HorizontalAlignment;
using Point = System.Windows.Point;
using Size = System.Windows.Size;
using Timer = System.Windows.Forms.Timer;

namespace Peldevio.ApplicationFramework.Tools.Messagebox
{
    public partial class MessageBoxFX : Window, IClosableDialogCF
    {
        public static readonly DependencyProperty MessageBoxContentProperty = DependencyProperty.Register(ag.px(27865), typeof(object), typeof(MessageBoxFX));

        public static readonly DependencyProperty MessageBoxButtonsProperty = DependencyProperty.Register(ag.px(27851), typeof(MessageBoxButtons), typeof(MessageBoxFX), new PropertyMetadata(MessageBoxButtons.OK));

        public static readonly DependencyProperty MessageBoxIconProperty = DependencyProperty.Register(ag.px(29477), typeof(MessageBoxIcon), typeof(MessageBoxFX), new PropertyMetadata(MessageBoxIcon.None));

        public static readonly DependencyProperty MessageBoxDefaultButtonProperty = DependencyProperty.Register(ag.px(29501), typeof(MessageBoxDefaultButton), typeof(MessageBoxFX));

        /// <summary>
        /// Button captions are read from this shared instance in every constructor, so it must be
        /// assigned before the first dialog is built. Changing it later only affects dialogs
        /// created afterwards.
        /// </summary>
        public static MessageBoxFXTexts MessageBoxFXTexts;

        /// <summary>
        /// Created only by ShowWithCloseTimeout when the timeout is positive. It is disposed and
        /// cleared in OnClosed.
        /// </summary>
        private Timer m_CloseTimer;

        /// <summary>
        /// Starts as None in the constructor and only changes when a button is clicked. A window
        /// closed by the timer or the title bar therefore yields None.
        /// </summary>
        private DialogResult m_MessageBoxResult;

        /// <summary>
        /// Set by MakeDefault before the window is shown, and read once by OnLoaded to give that
        /// button keyboard focus.
        /// </summary>
        private Button m_ButtonToFocus;

        protected virtual DialogResult MessageBoxResult
        {
            get
            {
                return this.m_MessageBoxResult;
            }
            set
            {
                this.m_MessageBoxResult = value;
            }
        }

        private Button ButtonToFocus
        {
            get
            {
                return this.m_ButtonToFocus;
            }
            set
            {
                this.m_ButtonToFocus = value;
            }
        }

        public object MessageBoxContent
        {
            get
            {
                return GetValue(MessageBoxContentProperty);
            }
            set
            {
                SetValue(MessageBoxContentProperty, value);
            }
        }

        public MessageBoxButtons MessageBoxButtons
        {
            get
            {
                return (MessageBoxButtons)GetValue(MessageBoxButtonsProperty);
            }
            set
            {
                SetValue(MessageBoxButtonsProperty, value);
            }
        }

        public MessageBoxIcon MessageBoxIcon
        {
            get
            {
                return (MessageBoxIcon)GetValue(MessageBoxIconProperty);
            }
            set
            {
                SetValue(MessageBoxIconProperty, value);
            }
        }

        public MessageBoxDefaultButton MessageBoxDefaultButton
        {
            get
            {
                return (MessageBoxDefaultButton)GetValue(MessageBoxDefaultButtonProperty);
            }
            set
            {
                SetValue(MessageBoxDefaultButtonProperty, value);
            }
        }

        /// <summary>
        /// Forwards the interface event to Window.Closed, so handlers see the same close
        /// notification as WPF listeners.
        /// </summary>
        event EventHandler IClosableDialogCF.Closed
        {
            add
            {
                Closed += value;
            }
            remove
            {
                Closed -= value;
            }
        }

        public MessageBoxFX()
        {
            // Lets keyboard input reach this WPF window when it is shown modeless from a WinForms
            // message loop.
            ElementHost.EnableModelessKeyboardInterop(this);
            InitializeComponent();
            // Must run after InitializeComponent, because the button fields are created by the
            // generated XAML code.
            ApplyButtonTexts();
            Title = string.Empty;
            // Resets the result so that closing without a button press reports None.
            MessageBoxResult = System.Windows.Forms.DialogResult.None;
            Loaded += OnLoaded;
            MultiLanguageExtension.ApplyResourcesOnWindow(this);
        }

        public static DialogResult Show(IntPtr ownerHandle, string text)
        {
            // Owner-handle overloads go through CreateWithOwnerHandle, which sets only the native
            // owner. WPF Owner stays null, and that drives the taskbar and Topmost choices in
            // ShowContent.
            return ShowText(CreateWithOwnerHandle(ownerHandle), text, string.Empty, MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, true);
        }

        public static DialogResult Show(Window owner, string text)
        {
            MessageBoxFX owner2 = new MessageBoxFX
            {
                Owner = owner
            };
            return ShowText(owner2, text, string.Empty, MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, true);
        }

        public static DialogResult Show(IntPtr ownerHandle, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton)
        {
            return ShowText(CreateWithOwnerHandle(ownerHandle), text, caption, buttons, icon, defaultButton, true);
        }

        public static DialogResult Show(IntPtr ownerHandle, object content, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton)
        {
            return ShowContent(CreateWithOwnerHandle(ownerHandle), content, caption, buttons, icon, defaultButton, true);
        }

        /// <summary>
        /// closeTimeout is in milliseconds, and values of zero or below disable auto-close. The
        /// dialog always has a single OK button. When showModal is false, continueLogic runs on
        /// Closed instead of right after ShowDialog.
        /// </summary>
        internal static DialogResult ShowWithCloseTimeout(IntPtr ownerHandle, string text, string caption, int closeTimeout, bool showModal, System.Action continueLogic = null)
        {
            MessageBoxFX messageBoxFX = CreateWithOwnerHandle(ownerHandle);
            if (closeTimeout > 0)
            {
                messageBoxFX.m_CloseTimer = new Timer();
                // For example, 3000 makes the first Tick fire about three seconds after this
                // point. Close then triggers OnClosed, which disposes the timer, so it never ticks
                // twice.
                messageBoxFX.m_CloseTimer.Interval = closeTimeout;
                messageBoxFX.m_CloseTimer.Tick += messageBoxFX.OnCloseTimerTick;
                messageBoxFX.m_CloseTimer.Enabled = true;
            }
            return ShowText(messageBoxFX, text, caption, MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, showModal, continueLogic);
        }

        public static DialogResult Show(Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton)
        {
            MessageBoxFX owner2 = new MessageBoxFX
            {
                Owner = owner
            };
            return ShowText(owner2, text, caption, buttons, icon, defaultButton, true);
        }

        private static DialogResult ShowText(MessageBoxFX fx, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton, bool showModal, System.Action continueLogic = null)
        {
            TextBlock textBlock = new TextBlock
            {
                TextAlignment = TextAlignment.Left,
                TextWrapping = TextWrapping.Wrap,
                Text = text,
                RenderTransformOrigin = new Point(0.5, 0.5),
                HorizontalAlignment = HorizontalAlignment.Left
            };
            return ShowContent(fx, textBlock, caption, buttons, icon, defaultButton, showModal, continueLogic);
        }

        /// <summary>
        /// The order matters: the MessageBoxButtons and MessageBoxDefaultButton values must be
        /// assigned before SetDefaultButton reads them, and the default button must be chosen
        /// before the window loads so OnLoaded can focus it.
        /// </summary>
        private static DialogResult ShowContent(MessageBoxFX fx, object content, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton, bool showModal, System.Action continueLogic = null)
        {
            fx.Title = caption;
            fx.MessageBoxContent = content;
            fx.MessageBoxButtons = buttons;
            fx.MessageBoxIcon = icon;
            fx.MessageBoxDefaultButton = defaultButton;
            // Caps the window so long content scrolls or wraps inside the smallest screen instead
            // of running off it.
            Size size = GetScreenLimitedSize();
            fx.MaxHeight = size.Height;
            fx.MaxWidth = size.Width;
            fx.SetDefaultButton();
            fx.Topmost = true;
            // Reads the native owner handle that CreateWithOwnerHandle may have set. Windows
            // created with a WPF Owner skip the block below and stay topmost.
            IntPtr handle = new WindowInteropHelper(fx).Owner;
            if (fx.Owner == null)
            {
                // With no owner of either kind, the window appears in the taskbar. With only a
                // native owner and a modal show, Topmost is cleared so the dialog stays above its
                // owner rather than above all windows.
                if (handle == IntPtr.Zero)
                {
                    fx.ShowInTaskbar = true;
                }
                else if (showModal)
                {
                    fx.Topmost = false;
                }
            }
            // Registration is skipped in design mode, where the service container is not used.
            if (!PeldevioDesignerProperties.IsInDesignMode)
            {
                ServiceContainerCF.GetService<IScreenManager>().RegisterDialog(fx);
            }
            if (showModal)
            {
                // Blocks until the window closes, so continueLogic runs after the result has been
                // set.
                fx.ShowDialog();
                if (continueLogic != null)
                {
                    continueLogic();
                }
            }
            else
            {
                if (continueLogic != null)
                {
                    fx.Closed += (sender, e) => continueLogic();
                }
                // Show returns at once, before any button can be clicked. The value returned below
                // is then the None set in the constructor, not the user's later choice.
                fx.Show();
            }
            return fx.MessageBoxResult;
        }

        /// <summary>
        /// The WindowInteropHelper is dropped after use. Setting its Owner stores the native owner
        /// handle on the window itself, which is why ShowContent can read it back through a new
        /// helper.
        /// </summary>
        private static MessageBoxFX CreateWithOwnerHandle(IntPtr ownerHandle)
        {
            MessageBoxFX result = new MessageBoxFX();
            var windowInteropHelper = new WindowInteropHelper(result)
            {
                Owner = ownerHandle
            };
            return result;
        }

        private void OnCloseTimerTick(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Takes the smallest width and the smallest height across all screens independently, then
        /// uses 90% of each. For example, screens of 1920x1080 and 1280x1024 give 1280x1024, which
        /// becomes 1152x921.6.
        /// </summary>
        private static Size GetScreenLimitedSize()
        {
            Size result = new Size(double.MaxValue, double.MaxValue);
            System.Windows.Forms.Screen[] allScreens = System.Windows.Forms.Screen.AllScreens;
            for (int i = 0; i < allScreens.Length; i++)
            {
                System.Windows.Forms.Screen screen = allScreens[i];
                if (screen.Bounds.Width < result.Width)
                {
                    result.Width = screen.Bounds.Width;
                }
                if (screen.Bounds.Height < result.Height)
                {
                    result.Height = screen.Bounds.Height;
                }
            }
            result.Height *= 0.9;
            result.Width *= 0.9;
            return result;
        }

        /// <summary>
        /// The OK layout always defaults to OK, whatever MessageBoxDefaultButton says. Layouts not
        /// listed here leave every button non-default and ButtonToFocus null, so OnLoaded focuses
        /// nothing.
        /// </summary>
        private void SetDefaultButton()
        {
            switch (MessageBoxButtons)
            {
                case MessageBoxButtons.OK:
                    MakeDefault(m_OKButton);
                    return;
                case MessageBoxButtons.OKCancel:
                    SelectDefaultOfTwo(m_OKButton, m_CancelButton);
                    return;
                case MessageBoxButtons.AbortRetryIgnore:
                    SelectDefaultOfThree(m_AbortButton, m_RetryButton, m_IgnoreButton);
                    return;
                case MessageBoxButtons.YesNoCancel:
                    SelectDefaultOfThree(m_YesButton, m_NoButton, m_CancelButton);
                    return;
                case MessageBoxButtons.YesNo:
                    SelectDefaultOfTwo(m_YesButton, m_NoButton);
                    return;
                case MessageBoxButtons.RetryCancel:
                    SelectDefaultOfTwo(m_RetryButton, m_CancelButton);
                    return;
                default:
                    return;
            }
        }

        /// <summary>
        /// Clears IsDefault on all seven buttons first, so only one can react to Enter. A null
        /// argument leaves none default and keeps the previous ButtonToFocus.
        /// </summary>
        private void MakeDefault(Button button)
        {
            m_OKButton.IsDefault = false;
            m_CancelButton.IsDefault = false;
            m_AbortButton.IsDefault = false;
            m_RetryButton.IsDefault = false;
            m_IgnoreButton.IsDefault = false;
            m_YesButton.IsDefault = false;
            m_NoButton.IsDefault = false;
            if (button == null)
            {
                return;
            }
            button.IsDefault = true;
            ButtonToFocus = button;
        }

        /// <summary>
        /// Any value other than Button1 selects the second button. For example, Button3 on a YesNo
        /// box defaults to No.
        /// </summary>
        private void SelectDefaultOfTwo(Button buttonOne, Button buttonTwo)
        {
            if (MessageBoxDefaultButton == MessageBoxDefaultButton.Button1)
            {
                MakeDefault(buttonOne);
                return;
            }
            MakeDefault(buttonTwo);
        }

        /// <summary>
        /// Any value other than Button1 or Button2, such as Button3, falls through to the third
        /// button.
        /// </summary>
        private void SelectDefaultOfThree(Button buttonOne, Button buttonTwo, Button buttonThree)
        {
            MessageBoxDefaultButton messageBoxDefaultButton = MessageBoxDefaultButton;
            switch (messageBoxDefaultButton)
            {
                case MessageBoxDefaultButton.Button1:
                    MakeDefault(buttonOne);
                    break;
                case MessageBoxDefaultButton.Button2:
                    MakeDefault(buttonTwo);
                    break;
                default:
                    MakeDefault(buttonThree);
                    break;
            }
        }

        private void ApplyButtonTexts()
        {
            m_OKButton.Content = MessageBoxFXTexts.OkText;
            m_CancelButton.Content = MessageBoxFXTexts.CancelText;
            m_YesButton.Content = MessageBoxFXTexts.YesText;
            m_NoButton.Content = MessageBoxFXTexts.NoText;
            m_AbortButton.Content = MessageBoxFXTexts.AbortText;
            m_RetryButton.Content = MessageBoxFXTexts.RetryText;
            m_IgnoreButton.Content = MessageBoxFXTexts.IgnoreText;
        }

        /// <summary>
        /// The Tag string must be a DialogResult member name, such as "Yes". A null Tag makes
        /// Enum.Parse throw ArgumentNullException, and an unknown name makes it throw
        /// ArgumentException, so the result is set only for matching tags.
        /// </summary>
        private void OnButtonClick(object sender, RoutedEventArgs e)
        {
            FrameworkElement element = sender as FrameworkElement;
            if (element == null)
            {
                return;
            }
            string text = element.Tag as string;
            DialogResult messageBoxResult = (DialogResult)Enum.Parse(typeof(DialogResult), text);
            MessageBoxResult = messageBoxResult;
            // Closing here ends ShowDialog in ShowContent, which then returns the value just
            // stored.
            Close();
        }

        private void OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Lets the user drag the borderless box from whatever element this handler is attached
            // to.
            DragMove();
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            if (ButtonToFocus == null)
            {
                return;
            }
            // Done on Loaded rather than in SetDefaultButton, because focus can only be given once
            // the window's elements are in place.
            Keyboard.Focus(ButtonToFocus);
        }

        protected override void OnClosed(EventArgs e)
        {
            // The timer is disposed after the base handlers run. This stops a pending Tick from
            // calling Close on a window that is already closed.
            base.OnClosed(e);
            if (m_CloseTimer != null)
            {
                m_CloseTimer.Dispose();
                this.m_CloseTimer = null;
            }
        }

        void IClosableDialogCF.Close()
        {
            Close();
        }

        /// <summary>
        /// Forwards to the object's own hash code, so the interface and the window report the same
        /// value.
        /// </summary>
        int IClosableDialogCF.GetHashCode()
        {
            return GetHashCode();
        }
    }
}
