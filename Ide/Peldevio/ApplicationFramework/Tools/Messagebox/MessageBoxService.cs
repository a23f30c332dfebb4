/*
 * Shows message boxes through MessageBoxFX, owned by the main screen window or the main window,
 * and raises Shown before and Closed after each box. Most overloads skip Shown when the command
 * line contains the unit-test process name, and set the translated button texts instead. The
 * overload that takes buttons waits out a dispatcher shutdown and reports the text if the wait
 * times out. It always sets the texts and raises Shown before invoking the show through the
 * current dispatcher. Button texts go into MessageBoxFxTexts and are then handed to MessageBoxFX.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Peldevio.ApplicationFramework.Common.Constants;
using Peldevio.ApplicationFramework.Common.MultiLanguage;
using Peldevio.ApplicationFramework.Controls.Settings;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.ErrorReporter;
using Core.Api.Service;
using System.Windows.Threading;
using System.Threading;

namespace Peldevio.ApplicationFramework.Tools.Messagebox
{
  /// <summary>
  /// Service for showing MessageBox
  /// </summary>
  public class MessageBoxService : MessageBoxServiceCF, IMessageBoxService, IMessageBoxServiceCF
  {
    #region Constructors

    public MessageBoxService()
    {
      // Created up front so that SetButtonTexts always has an object to fill.
      MessageBoxFxTexts = new MessageBoxFXTexts();
    }

    #endregion

    #region Properties

    public MessageBoxFXTexts MessageBoxFxTexts { get; set; }

    /// <summary>
    /// Prefers the main screen window and falls back to the main window, but the result can still
    /// be zero when neither handle is set.
    /// </summary>
    protected IntPtr OwnerWindowHandle
    {
      get
      {
        IntPtr handle = System.Windows.WindowExtensions.MainScreenWindowHandle;
        if (handle == IntPtr.Zero)
        {
          handle = System.Windows.WindowExtensions.MainWindowHandle;
        }

        return handle;
      }
    }

    #endregion

    /// <summary>
    /// Shows the MessageBox with specified content
    /// </summary>
    /// <param name="content">The content.</param>
    /// <param name="caption">The caption.</param>
    /// <param name="buttons">The buttons.</param>    
    /// <param name="icon">The icon.</param>
    /// <param name="defaultButton">The default button.</param>
    /// <returns></returns>
    protected virtual PeldevioDialogResult ShowContent(Object content, string caption, PeldevioMessageBoxButtons buttons, PeldevioMessageBoxIcon icon, PeldevioMessageBoxDefaultButton defaultButton)
    {
      // Outside unit tests Shown is raised but the texts are not refreshed, so the box uses
      // whatever texts were last handed to MessageBoxFX.
      if (Environment.CommandLine.Contains(TestConstants.UnitTestProccessName))
      {
        this.SetButtonTexts();
      }
      else
      {
        FireShown();
      }

      // The Peldevio enums are converted by numeric value to the WinForms types, and the result is
      // converted back the same way.
      var result = (PeldevioDialogResult)MessageBoxFX.Show(OwnerWindowHandle, content, caption, (System.Windows.Forms.MessageBoxButtons)buttons, (System.Windows.Forms.MessageBoxIcon)icon, (System.Windows.Forms.MessageBoxDefaultButton)defaultButton);
      // Closed is raised even in unit-test mode, where Shown was not.
      FireClosed();

      return result;
    }

    /// <summary>
    /// Builds a left-aligned, wrapping TextBlock at size 12 using the color picker font; it is
    /// exposed through GetDefaultFormattedText.
    /// </summary>
    private TextBlock GetDefaultTextBlock(string content)
    {
      return new TextBlock
      {
        TextAlignment = TextAlignment.Left,
        TextWrapping = TextWrapping.Wrap,
        Text = content,
        FontFamily = new FontFamily(ColorPickerContants.ColorPickerFontNamePrototypeOrigin),
        FontSize = 12,
        RenderTransformOrigin = new Point(0.5, 0.5),
        HorizontalAlignment = HorizontalAlignment.Left
      };
    }


    protected override PeldevioDialogResult InternalShow(string text)
    {
      if (Environment.CommandLine.Contains(TestConstants.UnitTestProccessName))
      {
        this.SetButtonTexts();
      }
      else
      {
        FireShown();
      }

      var result = (PeldevioDialogResult)MessageBoxFX.Show(OwnerWindowHandle, text);
      FireClosed();

      return result;
    }


    protected override PeldevioDialogResult InternalShow(string text, string caption, PeldevioMessageBoxButtons buttons, PeldevioMessageBoxIcon icon, PeldevioMessageBoxDefaultButton defaultButton)
    {
      // While the dispatcher is shutting down, the loop sleeps 500 ms per pass. If shutdown
      // continues for 10 s (about 20 sleeps), the text goes to the error reporter and None is
      // returned without a box being shown.
      var start = DateTime.Now;

      while (Dispatcher.CurrentDispatcher.HasShutdownStarted)
      {
        if ((DateTime.Now - start).TotalMilliseconds < 10000)
          Thread.Sleep(500);
        else
        {
          var logger = ServiceContainerCF.GetService<IErrorReporterService>();
          logger.Report(text);
          return PeldevioDialogResult.None;
        }
      }

      // Unlike the other overloads, this one always raises Shown and sets the texts, even under
      // unit tests.
      FireShown();
      this.SetButtonTexts();

      // CurrentDispatcher belongs to the calling thread, so Invoke runs the show synchronously on
      // this same thread.
      var dispatcher = Dispatcher.CurrentDispatcher;
      object[] parameters = { OwnerWindowHandle, text, caption, (System.Windows.Forms.MessageBoxButtons)buttons, (System.Windows.Forms.MessageBoxIcon)icon, (System.Windows.Forms.MessageBoxDefaultButton)defaultButton };
      // The result arrives boxed as a WinForms DialogResult, so it is unboxed to that type before
      // being converted.
      var result = (PeldevioDialogResult)(System.Windows.Forms.DialogResult)dispatcher.Invoke(new ShowWithOwnerDelegate(MessageBoxFX.Show), parameters);
      FireClosed();

      return result;
    }


    protected override PeldevioDialogResult InternalShow(string text, string caption, bool useTimeout, bool modal, System.Action messageBoxClosedAction = null)
    {
      // The period is zero without a timeout; with one, a MessageBoxDelay of 5 s becomes 5000.
      var period = useTimeout ? (int)ProjectUISettingsCF.MessageBoxDelay.TotalMilliseconds : 0;

      if (Environment.CommandLine.Contains(TestConstants.UnitTestProccessName))
      {
        SetButtonTexts();
      }
      else
      {
        FireShown();
      }

      // A box shown without modal is still open when Show returns: Closed is raised when it closes.
      var result = (PeldevioDialogResult)MessageBoxFX.ShowWithCloseTimeout(OwnerWindowHandle, text, caption, period, modal, modal ? messageBoxClosedAction : () => { messageBoxClosedAction?.Invoke(); FireClosed(); });
      // A modal box has already closed when Show returns, so Closed is raised here and the
      // caller's action is passed on unchanged.
      if (modal)
      {
        FireClosed();
      }

      return result;
    }

    /// <summary>
    /// Sets the texts of the buttons in the MessageBox.
    /// </summary>
    protected virtual void SetButtonTexts()
    {
      // Translations are looked up on every call, so a language change takes effect on the next
      // box.
      MessageBoxFxTexts.OkText = Texts.MessageBox_OKButton.GetTranslation();
      MessageBoxFxTexts.NoText = Texts.MessageBox_NoButton.GetTranslation();
      MessageBoxFxTexts.RetryText = Texts.MessageBox_RetryButton.GetTranslation();
      MessageBoxFxTexts.YesText = Texts.MessageBox_YesButton.GetTranslation();
      MessageBoxFxTexts.CancelText = Texts.MessageBox_CancelButton.GetTranslation();
      MessageBoxFxTexts.IgnoreText = Texts.MessageBox_IgnoreButton.GetTranslation();
      MessageBoxFxTexts.AbortText = Texts.MessageBox_AbortButton.GetTranslation();
      // Hands the filled object to MessageBoxFX, replacing any texts that were set there before.
      MessageBoxFX.MessageBoxFXTexts = MessageBoxFxTexts;
    }

    #region IMessageBoxService Members

    /// <summary>
    /// Through this interface the first button is always the default.
    /// </summary>
    PeldevioDialogResult IMessageBoxService.ShowContent(object content, string caption, PeldevioMessageBoxButtons buttons, PeldevioMessageBoxIcon icon)
    {
      return ShowContent(content, caption, buttons, icon, PeldevioMessageBoxDefaultButton.Button1);
    }

    TextBlock IMessageBoxService.GetDefaultFormattedText(string content)
    {
      return GetDefaultTextBlock(content);
    }

    #endregion

    /// <summary>
    /// Matches the MessageBoxFX.Show overload that takes an owner and buttons, so that Invoke can
    /// pass an object array; the parameter order must match the array built in InternalShow.
    /// </summary>
    private delegate System.Windows.Forms.DialogResult ShowWithOwnerDelegate(IntPtr hWndOwner, string display, string title, System.Windows.Forms.MessageBoxButtons buttons, System.Windows.Forms.MessageBoxIcon icon,
        System.Windows.Forms.MessageBoxDefaultButton defaultButton);
  }
}
