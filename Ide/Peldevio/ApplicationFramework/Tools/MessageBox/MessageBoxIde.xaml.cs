/*
 * Shows a modal or modeless message dialog in WPF that imitates the Windows Forms message box,
 * returning a Windows Forms DialogResult. Every public or internal Show entry point builds a
 * window (with either a WPF owner or a native owner handle), and text is wrapped into a TextBlock
 * before ShowContent sets the caption, content, buttons, icon, size limits and default button.
 * ShowContent then registers the window with the screen manager and shows it. A close button's Tag
 * decides the result, and an optional timer closes the window on its own. The static
 * MessageBoxFXTexts must be assigned before any instance is constructed, because the constructor
 * reads it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using System.Windows.Input;
using Core.Api.Service;
using Core.Controls.Api.Designer;
using Peldevio.ApplicationFramework.Common.MultiLanguage;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.Messagebox;
using OwnerWindow = System.Windows.Window;
using Size = System.Windows.Size;
using Timer = System.Windows.Forms.Timer;
using Button = System.Windows.Controls.Button;
using HorizontalAlignment = System.Windows.HorizontalAlignment;

namespace Peldevio.ApplicationFramework.Tools.MessageBox
{
  public partial class MessageBoxIde : OwnerWindow, IClosableDialogCF
  {
    /// <summary>
    /// The four dependency properties are registered in the static constructor; only the buttons
    /// property gets an explicit default (OK).
    /// </summary>
    public static readonly DependencyProperty MessageBoxContentProperty;
    public static readonly DependencyProperty MessageBoxButtonsProperty;
    public static readonly DependencyProperty MessageBoxIconProperty;
    public static readonly DependencyProperty MessageBoxDefaultButtonProperty;
    /// <summary>
    /// Supplies the localized button captions; the constructor dereferences it, so a null value
    /// makes construction throw.
    /// </summary>
    public static MessageBoxFXTexts MessageBoxFXTexts;
    /// <summary>
    /// Created only by ShowSystemMessageBox with a positive timeout, and disposed and cleared in
    /// OnClosed.
    /// </summary>
    private Timer m_Timer;
    /// <summary>
    /// Starts as None in the constructor and is changed only by a close-button click, so a timeout
    /// or a programmatic close leaves it at None.
    /// </summary>
    private DialogResult m_MessageBoxResult;
    /// <summary>
    /// Set by the single-button AddButton and read by the Loaded handler to give that button
    /// keyboard focus.
    /// </summary>
    private Button m_MessageBoxDefaultButton;

    #region attributes

    protected virtual DialogResult MessageBoxResult
    {
      get { return m_MessageBoxResult; }
      set { m_MessageBoxResult = value; }
    }

    private Button DefaultButton
    {
      get { return m_MessageBoxDefaultButton; }
      set { m_MessageBoxDefaultButton = value; }
    }

    public object MessageBoxContent
    {
      get { return GetValue(MessageBoxContentProperty); }
      set { SetValue(MessageBoxContentProperty, value); }
    }

    public MessageBoxButtons MessageBoxButtons
    {
      get { return (MessageBoxButtons) GetValue(MessageBoxButtonsProperty); }
      set { SetValue(MessageBoxButtonsProperty, value); }
    }

    public MessageBoxIcon MessageBoxIcon
    {
      get { return (MessageBoxIcon) GetValue(MessageBoxIconProperty); }
      set { SetValue(MessageBoxIconProperty, value); }
    }

    public MessageBoxDefaultButton MessageBoxDefaultButton
    {
      get { return (MessageBoxDefaultButton) GetValue(MessageBoxDefaultButtonProperty); }
      set { SetValue(MessageBoxDefaultButtonProperty, value); }
    }

    static MessageBoxIde()
    {
      MessageBoxContentProperty =
        DependencyProperty.Register("MessageBoxContent", typeof (object), typeof (MessageBoxIde));

      MessageBoxButtonsProperty =
        DependencyProperty.Register("MessageBoxButtons", typeof (MessageBoxButtons), typeof (MessageBoxIde),
          new PropertyMetadata(MessageBoxButtons.OK));

      MessageBoxIconProperty =
        DependencyProperty.Register("MessageBoxIcon", typeof (MessageBoxIcon), typeof (MessageBoxIde));

      MessageBoxDefaultButtonProperty =
        DependencyProperty.Register("MessageBoxDefaultButton", typeof (MessageBoxDefaultButton), typeof (MessageBoxIde));
    }

    #endregion

    #region Ctors

    public MessageBoxIde()
    {
      // Set Modeless keyboard interop to global.
      // (Needed for Hotkeys! because the keyboard messages doesn't get through to the 
      // MSKA components!)
      ElementHost.EnableModelessKeyboardInterop(this);

      // InitializeComponent creates the m_...Button fields, so the localization and default-button
      // code must run after it.
      InitializeComponent();
      Loaded += OnMessageBoxIdeWindowLoaded;
      Title = String.Empty;
      // The result stays None unless CloseButton_Click stores one; callers see None for a window
      // closed any other way.
      MessageBoxResult = System.Windows.Forms.DialogResult.None;

      ApplyAllLocalizedTexts();
      MultiLanguageExtension.ApplyResourcesOnWindow(this);
    }

    #endregion

    #region Show overloads

    /// <summary>
    ///   Show an Ide Messagebox with System Messagebox Semantic and just optional text.
    /// </summary>
    public static DialogResult Show(IntPtr ownerHandle, string text)
    {
      // The IntPtr overloads only set a native owner handle and leave the WPF Owner null, which
      // changes the Topmost and taskbar choice in ShowContent.
      return Show(GetWindowWpfWrapper(ownerHandle), text, string.Empty, MessageBoxButtons.OK, MessageBoxIcon.None,
        MessageBoxDefaultButton.Button1, true);
    }

    /// <summary>
    ///   Show an Ide Messagebox with WPF Messagebox Semantic and just optional text.
    /// </summary>
    /// <param name="owner">Main window or other owner for the message box</param>
    public static DialogResult Show(Window owner, string text)
    {
      return Show(new MessageBoxIde { Owner = owner } , text, string.Empty, MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, true);
    }

    /// <summary>
    ///   Show an Ide Messagebox with System Messagebox Semantic and extended option.
    /// </summary>
    public static DialogResult Show(IntPtr ownerHandle, string text, string caption, MessageBoxButtons buttons,
      MessageBoxIcon icon, MessageBoxDefaultButton defaultButton)
    {
      return Show(GetWindowWpfWrapper(ownerHandle), text, caption, buttons, icon, defaultButton,true);
    }

    /// <summary>
    ///  Show an Ide Messagebox with System Messagebox Semantic, just FramworkElement as content, 
    ///  content could be defined in XAML
    /// </summary>
    public static DialogResult Show(IntPtr ownerHandle, object content, string caption, MessageBoxButtons buttons,
      MessageBoxIcon icon, MessageBoxDefaultButton defaultButton)
    {
      return ShowContent(GetWindowWpfWrapper(ownerHandle), content, caption, buttons, icon, defaultButton,true);
    }

    /// <summary>
    ///   Show an Ide Messagebox with System Messagebox Semantic.
    /// </summary>
    internal static DialogResult ShowSystemMessageBox(IntPtr ownerHandle, string text, string caption, int messageBoxShowTimeoutInMilliseconds, bool showModal,
      System.Action messageBoxHasClosed = default)
    {
      // A timeout of zero or less skips the timer, so the box stays open until a button closes it.
      var messageBoxIdeWindow = GetWindowWpfWrapper(ownerHandle);
      if (messageBoxShowTimeoutInMilliseconds > 0)
      { 
        messageBoxIdeWindow.m_Timer = new Timer();
        // Each tick calls Close, and OnClosed disposes the timer, so the box closes once after the
        // interval; for example, 3000 closes it after about three seconds with the result None.
        messageBoxIdeWindow.m_Timer.Tick += messageBoxIdeWindow.OnMessageBoxIdeTimeoutTimerTick;
        messageBoxIdeWindow.m_Timer.Interval = messageBoxShowTimeoutInMilliseconds;
        messageBoxIdeWindow.m_Timer.Enabled = true;
      }
      
     
      return Show(messageBoxIdeWindow, text, caption, MessageBoxButtons.OK, MessageBoxIcon.None,
        MessageBoxDefaultButton.Button1, showModal,messageBoxHasClosed);

    }

    /// <summary>
    /// Show an Ide Messagebox with System Messagebox Semantic.
    /// </summary>
    public static DialogResult Show(Window owner, string text, string caption, MessageBoxButtons buttons,
      MessageBoxIcon icon, MessageBoxDefaultButton defaultButton)
    {
      return Show(new MessageBoxIde { Owner = owner }, text, caption, buttons, icon, defaultButton,true);
    }

    private static DialogResult Show(MessageBoxIde messageBoxIdeWindow, string text, string caption,
      MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton, bool showModal,
      System.Action messageBoxHasClosed = default)
    {
      // The text goes into a left-aligned TextBlock that wraps, so long messages wrap within the
      // MaxWidth set later rather than widening the window.
      var stackPanel = new TextBlock()
      {
        TextAlignment = TextAlignment.Left,
        TextWrapping = TextWrapping.Wrap,
        Text = text,
        RenderTransformOrigin = new System.Windows.Point(0.5, 0.5),
        HorizontalAlignment = HorizontalAlignment.Left
      };
      return ShowContent(messageBoxIdeWindow, stackPanel, caption, buttons, icon, defaultButton,showModal,messageBoxHasClosed);
    }

    private static DialogResult ShowContent(MessageBoxIde messageBoxIdeWindow, object content, string caption, MessageBoxButtons buttons,
      MessageBoxIcon icon, MessageBoxDefaultButton defaultButton, bool showModal,
      System.Action messageBoxHasClosed = default)
    {
      messageBoxIdeWindow.Title = caption;
      messageBoxIdeWindow.MessageBoxContent = content;
      messageBoxIdeWindow.MessageBoxButtons = buttons;
      messageBoxIdeWindow.MessageBoxIcon = icon;
      messageBoxIdeWindow.MessageBoxDefaultButton = defaultButton;
      // The size limits are applied before showing, so content larger than the smallest screen
      // scrolls or clips instead of pushing the window off screen.
      var maxScreenSize = LoadMaxSizeFromScreen();
      messageBoxIdeWindow.MaxWidth = maxScreenSize.Width;
      messageBoxIdeWindow.MaxHeight = maxScreenSize.Height;
      // AssignButtons reads MessageBoxButtons and MessageBoxDefaultButton, so it must run after
      // both are set.
      messageBoxIdeWindow.AssignButtons();
      messageBoxIdeWindow.Topmost = true;
      var ownerHandle = new System.Windows.Interop.WindowInteropHelper(messageBoxIdeWindow).Owner;
      // With no WPF owner and no native owner, the box gets a taskbar entry and stays topmost.
      // With only a native owner and modal display, Topmost is dropped. A WPF-owned box keeps
      // Topmost true.
      if (messageBoxIdeWindow.Owner == null)
      {
        if (ownerHandle == IntPtr.Zero)
        {
          messageBoxIdeWindow.ShowInTaskbar = true;
        }
        else
        {
          if (showModal)
          {
            messageBoxIdeWindow.Topmost = false;
          }
        }
      }
      if (!PeldevioDesignerProperties.IsInDesignMode)
      {
        // Registration goes through the service container and is skipped in the designer, where
        // that service may not be available.
        ServiceContainerCF.GetService<IScreenManager>().RegisterDialog(messageBoxIdeWindow);
      }
      if (showModal)
      {
        // ShowDialog blocks until the window closes, so the callback runs afterwards and the
        // returned result is the clicked button's value.
        messageBoxIdeWindow.ShowDialog();

        messageBoxHasClosed?.Invoke();
      }
      else
      {
        if (messageBoxHasClosed != null)
        {
          // In the modeless case the callback is attached to Closed, because Show returns at once;
          // the value returned below is then still None, not the user's eventual choice.
          messageBoxIdeWindow.Closed += (a,b) => messageBoxHasClosed();
        }
        messageBoxIdeWindow.Show();
      }

      return messageBoxIdeWindow.MessageBoxResult;
    }

    private static MessageBoxIde GetWindowWpfWrapper(IntPtr ownerHandle)
    {
      var result = new MessageBoxIde();
      var owner = new System.Windows.Interop.WindowInteropHelper(result);
      // The native handle becomes the Win32 owner through WindowInteropHelper, while the WPF Owner
      // property stays null.
      owner.Owner = ownerHandle;
      return result;
    }

    private void OnMessageBoxIdeTimeoutTimerTick(object s, EventArgs e)
    {
      Close();     
    }

    #endregion

    #region Handling Events

    /// <summary>
    /// Takes the smallest width and the smallest height over all screens, each chosen on its own,
    /// then allows 80% of that width and 90% of that height. For example, screens of 1920x1080 and
    /// 1280x1024 give 1280x1024, which becomes 1024 by 921.6.
    /// </summary>
    private static Size LoadMaxSizeFromScreen()
    {
      var maxScreenSize = new Size(double.MaxValue, double.MaxValue);
      var allScreens = System.Windows.Forms.Screen.AllScreens;
      for (int i = 0; i < allScreens.Length; i++)
      {
        var tmpScreen = allScreens[i];
        if (tmpScreen.Bounds.Width < maxScreenSize.Width)
        {
          maxScreenSize.Width = tmpScreen.Bounds.Width;
        }
        if (tmpScreen.Bounds.Height < maxScreenSize.Height)
        {
          maxScreenSize.Height = tmpScreen.Bounds.Height;
        }
      }
      maxScreenSize.Height = maxScreenSize.Height * 0.9;
      maxScreenSize.Width = maxScreenSize.Width * 0.8;
      return maxScreenSize;
    }

    private void AssignButtons()
    {
      // Each branch passes its buttons in display order, so MessageBoxDefaultButton picks by
      // position. A value not covered by any case marks no default button.
      switch (MessageBoxButtons)
      {
        case MessageBoxButtons.OK:
          AddButton(m_OKButton);
          break;
        case MessageBoxButtons.OKCancel:
          AddButton(m_OKButton, m_CancelButton);
          break;
        case MessageBoxButtons.AbortRetryIgnore:
          AddButton(m_AbortButton, m_RetryButton, m_IgnoreButton);
          break;
        case MessageBoxButtons.YesNoCancel:
          AddButton(m_YesButton, m_NoButton, m_CancelButton);
          break;
        case MessageBoxButtons.YesNo:
          AddButton(m_YesButton, m_NoButton);
          break;
        case MessageBoxButtons.RetryCancel:
          AddButton(m_RetryButton, m_CancelButton);
          break;
      }
    }

    /// <summary>
    /// Clears IsDefault on all seven buttons first, so only one button answers Enter. A null
    /// argument leaves no default button and keeps the stored default unchanged.
    /// </summary>
    private void AddButton(Button resultButton)
    {
      m_OKButton.IsDefault = false;
      m_CancelButton.IsDefault = false;
      m_IgnoreButton.IsDefault = false;
      m_NoButton.IsDefault = false;
      m_YesButton.IsDefault = false;
      m_AbortButton.IsDefault = false;
      m_RetryButton.IsDefault = false;
      if (resultButton != null)
      {
        resultButton.IsDefault = true;
        m_MessageBoxDefaultButton = resultButton;
      }
    }

    private void AddButton(Button resultButton, Button secondResultButton)
    {
      // Only Button1 selects the first button; Button2 and Button3 both select the second, for
      // example the Cancel button in OKCancel.
      if (MessageBoxDefaultButton == MessageBoxDefaultButton.Button1)
      {
        AddButton(resultButton);
      }
      else
      {
        AddButton(secondResultButton);
      }
    }

    private void AddButton(Button firstResultButton, Button secondResultButton, Button thirdResultButton)
    {
      // Button1 and Button2 choose by position; any other value, including Button3, falls through
      // to the third button.
      if (MessageBoxDefaultButton == MessageBoxDefaultButton.Button1)
      {
        AddButton(firstResultButton);
      }
      else if(MessageBoxDefaultButton == MessageBoxDefaultButton.Button2)
      {
        AddButton(secondResultButton);
      }
      else 
      {
        AddButton(thirdResultButton);
      }
    }

    private void ApplyAllLocalizedTexts()
    {
      // Captions are assigned to all seven buttons regardless of which ones the chosen button set
      // uses.
      m_OKButton.Content = MessageBoxFXTexts.OkText;
      m_NoButton.Content = MessageBoxFXTexts.NoText;
      m_CancelButton.Content = MessageBoxFXTexts.CancelText;
      m_IgnoreButton.Content = MessageBoxFXTexts.IgnoreText;
      m_YesButton.Content = MessageBoxFXTexts.YesText;
      m_AbortButton.Content = MessageBoxFXTexts.AbortText;
      m_RetryButton.Content = MessageBoxFXTexts.RetryText;
    }

    private void CloseButton_Click(object sender, RoutedEventArgs e)
    {
      var button = sender as FrameworkElement;
      if (button == null)
      {
        return;
      }
      // The Tag must hold a DialogResult member name, such as "Yes", which becomes
      // DialogResult.Yes. A null or unknown Tag makes Enum.Parse throw before the window closes.
      var result = button.Tag as string;

      DialogResult dialogResult = (DialogResult)Enum.Parse(typeof(DialogResult), result);
      MessageBoxResult = dialogResult;

      Close();
    }

    void MessageBoxIdeWindow_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
      // Lets the user drag the window by pressing the left button anywhere on its surface that
      // passes this event on.
      DragMove();
    }

    private void OnMessageBoxIdeWindowLoaded(object sender, RoutedEventArgs e)
    {
      // The field is null when AssignButtons picked no button, in which case focus is left as WPF
      // sets it.
      if (m_MessageBoxDefaultButton == null)
      {
        return;
      }
      Keyboard.Focus(m_MessageBoxDefaultButton);
    }

    protected override void OnClosed(EventArgs e)
    {
      // Disposing the timer here stops a pending tick from calling Close on an already closed
      // window.
      base.OnClosed(e);

      if (m_Timer != null)
      {
        m_Timer.Dispose();
        m_Timer = null;
      }
    }

    #endregion

    /// <summary>
    /// The explicit interface members forward to the Window's own Closed event, Close method and
    /// GetHashCode, so the screen manager can track and close the dialog through IClosableDialogCF.
    /// </summary>
    event EventHandler IClosableDialogCF.Closed
    {
      add { Closed += value; }
      remove { Closed -= value; }
    }

    void IClosableDialogCF.Close()
    {
      Close();
    }

    int IClosableDialogCF.GetHashCode()
    {
      return GetHashCode();
    }
  }
}
