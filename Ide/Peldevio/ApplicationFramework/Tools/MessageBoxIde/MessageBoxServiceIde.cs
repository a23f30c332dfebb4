/*
 * Shows message boxes, content dialogs and WPF windows for the IDE by overriding the base message
 * box service. Each display path brackets the dialog with FireShown and FireClosed. Paths that go
 * through MessageBoxIde first load button captions into MessageBoxFxTexts and hand that object to
 * MessageBoxIde's static MessageBoxFXTexts for rendering. After a dialog returns, LastDialogClosed
 * is raised either by every Show override or only when a caller passes useTimeout. Callers reach
 * the private event only through IMessageBoxServiceIde.
 */
using Core.Api.Service;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.Messagebox;
using System;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Threading;

namespace Peldevio.ApplicationFramework.Tools.MessageBoxIde
{
  public class MessageBoxServiceIde : MessageBoxService, IMessageBoxServiceIde
  {
    public MessageBoxServiceIde()
    {
    }

    /// <summary>
    /// Loads every caption from the IDE resource texts for the InternalShow paths, which take no
    /// caller-supplied captions. MessageBoxIde reads the captions from its static MessageBoxFXTexts
    /// while rendering, so this must run before each show.
    /// </summary>
    protected override void SetButtonTexts()
    {
      MessageBoxFxTexts.YesText = Resources.Texts.TextsIde.MessageBox_YesButton;
      MessageBoxFxTexts.NoText = Resources.Texts.TextsIde.MessageBox_NoButton;
      MessageBoxFxTexts.CancelText = Resources.Texts.TextsIde.Cancel;
      MessageBoxFxTexts.OkText = Resources.Texts.TextsIde.OK;
      MessageBoxFxTexts.AbortText = Resources.Texts.TextsIde.MessageBox_AbortButton;
      MessageBoxFxTexts.IgnoreText = Resources.Texts.TextsIde.MessageBox_IgnoreButton;
      MessageBoxFxTexts.RetryText = Resources.Texts.TextsIde.MessageBox_RetryButton;
      //For Rendering of Button content of MessageBox
      MessageBoxIde.MessageBoxFXTexts = MessageBoxFxTexts;
    }

    /// <summary>
    /// Applies caller captions field by field. Each caption that is null, or all of them when
    /// buttonTexts itself is null, falls back to the resource text. For example, a ButtonTexts with
    /// only Yes set keeps the resource No, Cancel and other captions.
    /// </summary>
    protected void SetButtonTexts(ButtonTexts buttonTexts)
    {
      MessageBoxFxTexts.YesText = buttonTexts?.Yes ?? Resources.Texts.TextsIde.MessageBox_YesButton;
      MessageBoxFxTexts.NoText = buttonTexts?.No ?? Resources.Texts.TextsIde.MessageBox_NoButton;
      MessageBoxFxTexts.CancelText = buttonTexts?.Cancel ?? Resources.Texts.TextsIde.Cancel;
      MessageBoxFxTexts.OkText = buttonTexts?.Ok ?? Resources.Texts.TextsIde.OK;
      MessageBoxFxTexts.AbortText = buttonTexts?.Abort ?? Resources.Texts.TextsIde.MessageBox_AbortButton;
      MessageBoxFxTexts.IgnoreText = buttonTexts?.Ignore ?? Resources.Texts.TextsIde.MessageBox_IgnoreButton;
      MessageBoxFxTexts.RetryText = buttonTexts?.Retry ?? Resources.Texts.TextsIde.MessageBox_RetryButton;
      //For Rendering of Button content of MessageBox
      MessageBoxIde.MessageBoxFXTexts = MessageBoxFxTexts;
    }

    /// <summary>
    /// Shows a WPF window modally over the application's main window and returns true only when
    /// ShowDialog returns true; a null result counts as false.
    /// </summary>
    private bool ShowWpfDialog(Window window, bool useTimeout)
    {
      FireShown();

      bool result;
      window.Owner = System.Windows.Application.Current.MainWindow;

      // The handler focuses the window once it becomes visible and then detaches itself, so each
      // call subscribes anew.
      window.IsVisibleChanged += window_IsVisibleChanged;
      window.ShowInTaskbar = false;
      result = window.ShowDialog() ?? false;

      FireClosed();

      // Only timed callers raise LastDialogClosed on this path.
      if (useTimeout)
      {
        RaiseLastDialogClosedEvent();
      }

      return result;
    }

    private void window_IsVisibleChanged(object sender, System.Windows.DependencyPropertyChangedEventArgs e)
    {
      if (!(sender is Window window))
      {
        return;
      }

      window.Focus();

      // Unsubscribing keeps later visibility changes, such as hiding on close, from focusing the
      // window again.
      window.IsVisibleChanged -= window_IsVisibleChanged;
    }

    private DialogResult ShowContent(object content, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton, bool useTimeout, ButtonTexts buttonTexts)
    {
      // Delegates to the protected overload, so captions and cursor handling are the same; the
      // timed flag only decides whether LastDialogClosed follows.
      var result = ShowContent(content, caption, buttons, icon, defaultButton, buttonTexts);
      if (useTimeout)
      {
        RaiseLastDialogClosedEvent();
      }

      return result;
    }
    DialogResult IMessageBoxServiceIde.ShowContent(object content, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, bool useTimeout, ButtonTexts buttonTexts)
    {
      // Interface callers get Button1 as the default button.
      return ShowContent(content, caption, buttons, icon,MessageBoxDefaultButton.Button1, useTimeout, buttonTexts);
    }

    private DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, bool useTimeout)
    {
      return Show(text, caption, buttons, icon, MessageBoxDefaultButton.Button1, useTimeout);
    }

    private DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon,
        MessageBoxDefaultButton defaultButton, bool useTimeout)
    {
      // Unlike the Show overrides, this path raises LastDialogClosed only when useTimeout is set.
      DialogResult result = base.InternalSyncronizedShow(text, caption, buttons, icon, defaultButton);
      if (useTimeout)
      {
        RaiseLastDialogClosedEvent();
      }

      return result;
    }

    protected override DialogResult ShowContent(object content, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton)
    {
      // A null ButtonTexts makes every caption fall back to the resource texts.
      return ShowContent(content, caption, buttons, icon, defaultButton, (ButtonTexts)null);
    }

    protected DialogResult ShowContent(object content, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton, ButtonTexts buttonTexts)
    {
      //Reveals the hidden cursor.
      FireShown();

      // Captions are set before MessageBoxIde.Show because rendering reads them from the static
      // set just assigned.
      SetButtonTexts(buttonTexts);
      var result = MessageBoxIde.Show(OwnerWindowHandle, content, caption, buttons, icon, defaultButton);

      //Hides the cursor.
      FireClosed();

      return result;
    }

    protected override DialogResult Show(string text)
    {
      // Every Show override raises LastDialogClosed after the base call returns, whether or not a
      // timeout is involved.
      DialogResult result = base.Show(text);
      RaiseLastDialogClosedEvent();
      return result;
    }

    protected override DialogResult Show(string text, string caption)
    {
      // Routes through the five-argument override, so the event is raised once per call.
      return Show(text, caption, MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1);
    }

    protected override DialogResult Show(string text, string caption, MessageBoxButtons buttons)
    {
      return Show(text, caption, buttons, MessageBoxIcon.None, MessageBoxDefaultButton.Button1);
    }

    protected override DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
    {
      return Show(text, caption, buttons, icon, MessageBoxDefaultButton.Button1);
    }

    protected override DialogResult Show(string text, string caption, MessageBoxButtons buttons,
        MessageBoxIcon icon, MessageBoxDefaultButton defaultButton)
    {
      DialogResult result = base.Show(text, caption, buttons, icon, defaultButton);
      RaiseLastDialogClosedEvent();
      return result;
    }

    protected override DialogResult InternalShow(string text)
    {
      //Reveals the hidden cursor.
      FireShown();

      SetButtonTexts();
      var result = MessageBoxIde.Show(OwnerWindowHandle, text);

      FireClosed();

      return result;
    }

    protected override DialogResult InternalShow(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton)
    {
      // Once the current thread's dispatcher has begun shutting down, no dialog is shown. Instead
      // the text goes to the error reporter and 0, which is DialogResult.None, is returned.
      if (Dispatcher.CurrentDispatcher.HasShutdownStarted == true)
      {
        ServiceContainerCF.GetService<IErrorReporterService>().Report(text);
        return 0;
      }

      //Reveals the hidden cursor.
      FireShown();
      SetButtonTexts();

      // Dispatcher.Invoke runs MessageBoxIde.Show synchronously through the current thread's
      // dispatcher and returns the result as object, hence the cast.
      var result = (DialogResult)Dispatcher.CurrentDispatcher.Invoke(new ShowWithOwnerDelegate(MessageBoxIde.Show), OwnerWindowHandle, text, caption, buttons, icon, defaultButton);

      //Hides the cursor.
      FireClosed();

      return result;
    }

    protected override DialogResult InternalShow(string text, string caption, bool useTimeout, bool modal, System.Action messageBoxClosedAction = null)
    {
      // A timeout of 0 is passed when useTimeout is false. Otherwise the project UI setting
      // MessageBoxDelay is truncated to whole milliseconds, so 2.5 seconds gives 2500.
      int timeout = 0;
      if (useTimeout)
      {
        timeout = (int)Controls.Settings.ProjectUISettingsCF.MessageBoxDelay.TotalMilliseconds;
      }

      //Reveals the hidden cursor.
      FireShown();

      SetButtonTexts();

      // The modal flag and the optional close callback are passed straight to MessageBoxIde.
      var result = MessageBoxIde.Show(OwnerWindowHandle, text, caption, timeout, modal, messageBoxClosedAction);

      //Hides the cursor.
      FireClosed();

      return result;
    }

    private void RaiseLastDialogClosedEvent()
    {
      // Returns without doing anything when nothing is subscribed.
      if (LastDialogClosed == null)
      {
        return;
      }

      LastDialogClosed(this, EventArgs.Empty);
    }

    private event EventHandler LastDialogClosed;

    /// <summary>
    /// The single-argument form always counts as timed, so it raises LastDialogClosed.
    /// </summary>
    bool IMessageBoxServiceIde.ShowWpfDialog(Window window)
    {
      return ShowWpfDialog(window, true);
    }

    /// <summary>
    /// Forwards the window and useTimeout to the private overload.
    /// </summary>
    bool IMessageBoxServiceIde.ShowWpfDialog(Window window, bool useTimeout, bool useTemplate)
    {
      return ShowWpfDialog(window, useTimeout);
    }

    DialogResult IMessageBoxServiceIde.Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, DialogResult defaultButton, bool useTimeout)
    {
      // Routes to the private timed overload, which uses Button1 as the default button.
      return 
        Show(text, caption, buttons, icon, useTimeout);
    }

    /// <summary>
    /// Explicit accessors map the interface event onto the private LastDialogClosed event.
    /// </summary>
    event EventHandler IMessageBoxServiceIde.LastDialogClosed
    {
      add
      {
        LastDialogClosed += value;
      }

      remove
      {
        LastDialogClosed -= value;
      }
    }
  }

}
