/*
 * Shows message boxes, arbitrary content, timed system boxes and WPF windows as modal dialogs for
 * the IDE, calling FireShown before and FireClosed after each display. Before each box, button
 * captions are loaded into MessageBoxFxTexts, either from the IDE text resources or from
 * caller-supplied ButtonTexts, and then copied onto the static MessageBoxIde.MessageBoxFXTexts.
 * Several paths also raise LastWpfDialogClosed after the box closes: the public Show overrides do
 * so always, and the private hideWpfWindow variants do so only when that flag is true. Callers
 * reach that event through IMessageBoxServiceIde.LastDialogClosed.
 */
namespace Peldevio.ApplicationFramework.Tools.MessageBox
{
	using System;
	using System.Windows;
	using System.Windows.Forms;

	using Peldevio.ApplicationFramework.Controls.Settings;
	using Peldevio.ApplicationFramework.Interfaces;
	using Peldevio.ApplicationFramework.Resources.Texts;
	using Peldevio.ApplicationFramework.Tools.Localization;
	using Peldevio.ApplicationFramework.Tools.Messagebox;
	using Peldevio.ApplicationFramework.Tools.ProjectManager;

	using MessageBoxButtons = System.Windows.Forms.MessageBoxButtons;
	using MessageBoxDefaultButton = System.Windows.Forms.MessageBoxDefaultButton;
	using MessageBoxIcon = System.Windows.Forms.MessageBoxIcon;

	public class MessageBoxServiceIde : MessageBoxService, IMessageBoxServiceIde
	{
		protected override void SetButtonTexts()
		{
			this.MessageBoxFxTexts.YesText = TextsIde.MessageBox_YesButton;
			this.MessageBoxFxTexts.NoText = TextsIde.MessageBox_NoButton;
			this.MessageBoxFxTexts.CancelText = TextsIde.Cancel;
			this.MessageBoxFxTexts.OkText = TextsIde.OK;
			this.MessageBoxFxTexts.AbortText = TextsIde.MessageBox_AbortButton;
			this.MessageBoxFxTexts.IgnoreText = TextsIde.MessageBox_IgnoreButton;
			this.MessageBoxFxTexts.RetryText = TextsIde.MessageBox_RetryButton;
			// MessageBoxIde reads its captions from this static member, so it must be assigned
			// before every MessageBoxIde call, and the last assignment wins across all instances.
			MessageBoxIde.MessageBoxFXTexts = this.MessageBoxFxTexts;
		}

		protected void SetButtonTexts(ButtonTexts buttonTexts)
		{
			// Each caption falls back on its own. For example, ButtonTexts with only Yes = "Apply"
			// gives Yes "Apply" and default captions for the rest, and a null buttonTexts gives
			// exactly the captions of the parameterless overload.
			this.MessageBoxFxTexts.YesText = buttonTexts?.Yes ?? TextsIde.MessageBox_YesButton;
			this.MessageBoxFxTexts.NoText = buttonTexts?.No ?? TextsIde.MessageBox_NoButton;
			this.MessageBoxFxTexts.CancelText = buttonTexts?.Cancel ?? TextsIde.Cancel;
			this.MessageBoxFxTexts.OkText = buttonTexts?.Ok ?? TextsIde.OK;
			this.MessageBoxFxTexts.AbortText = buttonTexts?.Abort ?? TextsIde.MessageBox_AbortButton;
			this.MessageBoxFxTexts.IgnoreText = buttonTexts?.Ignore ?? TextsIde.MessageBox_IgnoreButton;
			this.MessageBoxFxTexts.RetryText = buttonTexts?.Retry ?? TextsIde.MessageBox_RetryButton;
			MessageBoxIde.MessageBoxFXTexts = this.MessageBoxFxTexts;
		}

		private bool ShowWpfDialog(Window window, bool hideWpfWindow)
		{
			this.FireShown();

			// The handler focuses the window once it becomes visible, then unsubscribes itself.
			window.IsVisibleChanged += this.WindowOnIsVisibleChanged;
			window.ShowInTaskbar = false;
			// Owning the dialog by the application's main window keeps it tied to the IDE window
			// instead of standing alone.
			window.Owner = System.Windows.Application.Current.MainWindow;

			bool? result = window.ShowDialog();
			// ShowDialog returns null or false unless DialogResult was set to true, so only an
			// explicit true produces true here.
			bool dialogResult = result.GetValueOrDefault();
			this.FireClosed();

			if (hideWpfWindow)
			{
				this.InvokeLastWpfDialogClosedEvent();
			}

			return dialogResult;
		}

		private void WindowOnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			if (!(sender is Window window))
			{
				return;
			}

			window.Focus();
			// Unsubscribing limits the focus call to the first visibility change. A later
			// ShowWpfDialog on the same window subscribes again.
			window.IsVisibleChanged -= this.WindowOnIsVisibleChanged;
		}

		private PeldevioDialogResult ShowContent(
			object content,
			string caption,
			PeldevioMessageBoxButtons buttons,
			PeldevioMessageBoxIcon icon,
			PeldevioMessageBoxDefaultButton defaultButton,
			bool hideWpfWindow,
			ButtonTexts buttonTexts)
		{
			// The six-argument protected overload handles captions and Shown/Closed. This wrapper
			// only adds the optional LastWpfDialogClosed.
			var retVal = this.ShowContent(content, caption, buttons, icon, defaultButton, buttonTexts);
			if (hideWpfWindow)
			{
				this.InvokeLastWpfDialogClosedEvent();
			}

			return retVal;
		}

		private PeldevioDialogResult Show(
			string text,
			string caption,
			PeldevioMessageBoxButtons buttons,
			PeldevioMessageBoxIcon icon,
			bool hideWpfWindow)
		{
			// Fills in Button1 as the default button, like the public short overloads.
			return this.Show(text, caption, buttons, icon, PeldevioMessageBoxDefaultButton.Button1, hideWpfWindow);
		}

		private PeldevioDialogResult Show(
			string text,
			string caption,
			PeldevioMessageBoxButtons buttons,
			PeldevioMessageBoxIcon icon,
			PeldevioMessageBoxDefaultButton defaultButton,
			bool hideWpfWindow)
		{
			var retVal = this.InternalSyncronizedShow(text, caption, buttons, icon, defaultButton);
			if (hideWpfWindow)
			{
				this.InvokeLastWpfDialogClosedEvent();
			}

			return retVal;
		}

		protected override PeldevioDialogResult ShowContent(
			object content,
			string caption,
			PeldevioMessageBoxButtons buttons,
			PeldevioMessageBoxIcon icon,
			PeldevioMessageBoxDefaultButton defaultButton)
		{
			// A null buttonTexts makes SetButtonTexts(ButtonTexts) use the IDE default captions.
			return this.ShowContent(content, caption, buttons, icon, defaultButton, null);
		}

		protected PeldevioDialogResult ShowContent(
			object content,
			string caption,
			PeldevioMessageBoxButtons buttons,
			PeldevioMessageBoxIcon icon,
			PeldevioMessageBoxDefaultButton defaultButton,
			ButtonTexts buttonTexts)
		{
			this.FireShown();
			// Captions must be set before MessageBoxIde.Show, which reads them from the static
			// texts.
			this.SetButtonTexts(buttonTexts);

			// The Peldevio enums are cast by numeric value to the Windows Forms enums, and the
			// result is cast back the same way.
			var result = (PeldevioDialogResult)MessageBoxIde.Show(this.OwnerWindowHandle, content, caption, (MessageBoxButtons)buttons, (MessageBoxIcon)icon, (MessageBoxDefaultButton)defaultButton);

			this.FireClosed();
			return result;
		}

		protected override PeldevioDialogResult Show(string text)
		{
			var result = base.Show(text);

			// Unlike the private overloads, this raises LastWpfDialogClosed after every call, with
			// no flag to turn it off.
			this.InvokeLastWpfDialogClosedEvent();

			return result;
		}

		protected override PeldevioDialogResult Show(string text, string caption)
		{
			return this.Show(text, caption, PeldevioMessageBoxButtons.OK, PeldevioMessageBoxIcon.None, PeldevioMessageBoxDefaultButton.Button1);
		}

		protected override PeldevioDialogResult Show(string text, string caption, PeldevioMessageBoxButtons buttons)
		{
			return this.Show(text, caption, buttons, PeldevioMessageBoxIcon.None, PeldevioMessageBoxDefaultButton.Button1);
		}

		protected override PeldevioDialogResult Show(string text, string caption, PeldevioMessageBoxButtons buttons, PeldevioMessageBoxIcon icon)
		{
			return this.Show(text, caption, buttons, icon, PeldevioMessageBoxDefaultButton.Button1);
		}

		protected override PeldevioDialogResult Show(
			string text,
			string caption,
			PeldevioMessageBoxButtons buttons,
			PeldevioMessageBoxIcon icon,
			PeldevioMessageBoxDefaultButton defaultButton)
		{
			// The shorter Show overloads all end up here with PeldevioMessageBoxIcon.None and Button1
			// filled in, so each of them also raises LastDialogClosed after the box closes.
			var result = base.Show(text, caption, buttons, icon, defaultButton);

			this.InvokeLastWpfDialogClosedEvent();

			return result;
		}

		protected override PeldevioDialogResult InternalShow(string text)
		{
			this.FireShown();
			this.SetButtonTexts();

			// This path always uses the default IDE captions. Caller-supplied ButtonTexts are not
			// available here.
			var result = (PeldevioDialogResult)MessageBoxIde.Show(this.OwnerWindowHandle, text);

			this.FireClosed();
			return result;
		}

		protected override PeldevioDialogResult InternalShow(
			string text,
			string caption,
			bool useTimeout,
			bool modal,
			Action messageBoxClosedAction = null)
		{
			// useTimeout false passes 0. Otherwise the project's MessageBoxDelay is used,
			// truncated to whole milliseconds, so 2.5 s becomes 2500.
			var milliseconds = 0;
			if (useTimeout)
			{
				milliseconds = (int)ProjectUISettingsCF.MessageBoxDelay.TotalMilliseconds;
			}

			this.FireShown();
			this.SetButtonTexts();

			var result = (PeldevioDialogResult)MessageBoxIde.ShowSystemMessageBox(
				this.OwnerWindowHandle,
				text,
				caption,
				milliseconds,
				modal,
				messageBoxClosedAction);

			this.FireClosed();
			return result;
		}

		private void InvokeLastWpfDialogClosedEvent()
		{
			// With no subscribers the null-conditional call does nothing.
			this.LastWpfDialogClosed?.Invoke(this, EventArgs.Empty);
		}

		/// <summary>
		/// Subscribing through the interface adds to the private event, so interface subscribers
		/// receive every raise from InvokeLastWpfDialogClosedEvent.
		/// </summary>
		event EventHandler IMessageBoxServiceIde.LastDialogClosed
		{
			add => this.LastWpfDialogClosed += value;
			remove => this.LastWpfDialogClosed -= value;
		}

		private event EventHandler LastWpfDialogClosed;

		PeldevioDialogResult IMessageBoxServiceIde.ShowContent(object content, string caption, PeldevioMessageBoxButtons buttons, PeldevioMessageBoxIcon icon, bool hideWpfWindow, ButtonTexts buttonTexts)
		{
			return this.ShowContent(content, caption, buttons, icon, PeldevioMessageBoxDefaultButton.Button1, hideWpfWindow, buttonTexts);
		}

		PeldevioDialogResult IMessageBoxServiceIde.Show(string text, string caption, PeldevioMessageBoxButtons buttons, PeldevioMessageBoxIcon icon, PeldevioDialogResult defaultButton, bool hideWpfWindow)
		{
			// Forwards through the private overload, which supplies Button1 as the default button.
			return this.Show(text, caption, buttons, icon, hideWpfWindow);
		}

		bool IMessageBoxServiceIde.ShowWpfDialog(Window window)
		{
			// Passes true, so LastDialogClosed is raised after the window closes.
			return this.ShowWpfDialog(window, true);
		}

		bool IMessageBoxServiceIde.ShowWpfDialog(Window window, bool showInTaskBar, bool updateOwner)
		{
			return this.ShowWpfDialog(window, showInTaskBar);
		}
	}
}
