/*
 * Shows a fixed-layout dialog with two password boxes, appending the caller's prompt to the
 * header. Save closes with OK only when both entries are non-empty and equal; otherwise a message
 * box names the problem. Cancel closes with Cancel.
 */
using System.Drawing;
using Peldevio.ApplicationFramework.Common.Graphics.Logic;
using Peldevio.ApplicationFramework.Common.MultiLanguage;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Controls.Controls;
using Peldevio.ApplicationFramework.Controls.Security;
using Peldevio.ApplicationFramework.Resources.Texts;

internal class SetNewPasswordDialog : DialogForm
{
	private Label headerLabel;

	private Label newPasswordLabel;

	private Label confirmPasswordLabel;

	private PasswordTextBoxCF newPasswordTextBox;

	private PasswordTextBoxCF confirmPasswordTextBox;

	private Button saveButton;

	private Button cancelButton;

	private string promptText;

	public string NewPassword => newPasswordTextBox.Password;

	public string ConfirmPassword => confirmPasswordTextBox.Password;

	public SetNewPasswordDialog(string prompt)
	{
		// Must be set before OnInitializeComponent, which appends it to the header text.
		promptText = prompt;
		OnInitializeComponent();
		// Centering follows initialization, which sets ClientSize to 460 by 250.
		this.CenterOnScreen();
	}

	protected override void OnInitializeComponent()
	{
		Text = TextsCF.SetNewPassword.GetTranslation();
		headerLabel = new Label();
		headerLabel.Text = TextsCF.PleaseEnterPassword.GetTranslation() + promptText;
		headerLabel.FontSizePixels = 18;
		headerLabel.Foreground = Color.FromArgb(255, 255, 255);
		headerLabel.Height = 25;
		headerLabel.Left = 20;
		headerLabel.Top = 10;
		headerLabel.Width = 420;
		headerLabel.Name = StringResolver.Resolve("", 59567);
		headerLabel.ScreenOwnerName = StringResolver.Resolve("", 58372);
		newPasswordLabel = new Label();
		newPasswordLabel.Text = TextsCF.NewPassword.GetTranslation();
		newPasswordLabel.FontSizePixels = 12;
		newPasswordLabel.Foreground = Color.FromArgb(255, 255, 255);
		newPasswordLabel.Height = 20;
		newPasswordLabel.Left = 20;
		newPasswordLabel.Top = 60;
		newPasswordLabel.Width = 200;
		newPasswordLabel.Name = StringResolver.Resolve("", 60954);
		newPasswordLabel.ScreenOwnerName = StringResolver.Resolve("", 58372);
		newPasswordTextBox = new PasswordTextBoxCF();
		newPasswordTextBox.FontSizePixels = 10;
		newPasswordTextBox.Background = new BrushCF(Color.FromArgb(255, 255, 255), Color.Empty, Peldevio.ApplicationFramework.Interfaces.FillDirection.None);
		newPasswordTextBox.BorderBrush = new BrushCF(Color.FromArgb(143, 164, 190), Color.Empty, Peldevio.ApplicationFramework.Interfaces.FillDirection.None);
		newPasswordTextBox.BorderThickness = new ThicknessCF(1.0, 1.0, 1.0, 1.0);
		newPasswordTextBox.Height = 28;
		newPasswordTextBox.Left = 20;
		newPasswordTextBox.Top = 85;
		newPasswordTextBox.Width = 420;
		newPasswordTextBox.Name = StringResolver.Resolve("", 62341);
		newPasswordTextBox.ScreenOwnerName = StringResolver.Resolve("", 58372);
		newPasswordTextBox.TextVerticalAlignment = StringResolver.Resolve("", 61467);
		confirmPasswordLabel = new Label();
		confirmPasswordLabel.Text = TextsCF.ConfirmPassword.GetTranslation();
		confirmPasswordLabel.FontSizePixels = 12;
		confirmPasswordLabel.Foreground = Color.FromArgb(255, 255, 255);
		confirmPasswordLabel.Height = 20;
		confirmPasswordLabel.Left = 20;
		confirmPasswordLabel.Top = 125;
		confirmPasswordLabel.Width = 200;
		confirmPasswordLabel.Name = StringResolver.Resolve("", 59126);
		confirmPasswordLabel.ScreenOwnerName = StringResolver.Resolve("", 58372);
		confirmPasswordTextBox = new PasswordTextBoxCF();
		confirmPasswordTextBox.FontSizePixels = 10;
		confirmPasswordTextBox.Background = new BrushCF(Color.FromArgb(255, 255, 255), Color.Empty, Peldevio.ApplicationFramework.Interfaces.FillDirection.None);
		confirmPasswordTextBox.BorderBrush = new BrushCF(Color.FromArgb(143, 164, 190), Color.Empty, Peldevio.ApplicationFramework.Interfaces.FillDirection.None);
		confirmPasswordTextBox.BorderThickness = new ThicknessCF(1.0, 1.0, 1.0, 1.0);
		confirmPasswordTextBox.Height = 28;
		confirmPasswordTextBox.Left = 20;
		confirmPasswordTextBox.Top = 150;
		confirmPasswordTextBox.Width = 420;
		confirmPasswordTextBox.Name = StringResolver.Resolve("", 59527);
		confirmPasswordTextBox.ScreenOwnerName = StringResolver.Resolve("", 58372);
		confirmPasswordTextBox.TextVerticalAlignment = StringResolver.Resolve("", 61467);
		saveButton = new Button();
		saveButton.Text = TextsCF.Save.GetTranslation();
		saveButton.Foreground = Color.FromArgb(255, 255, 255);
		saveButton.Background = new BrushCF(Color.FromArgb(127, 127, 127), Color.FromArgb(0, 0, 0), Peldevio.ApplicationFramework.Interfaces.FillDirection.ForwardDiagonal);
		saveButton.BorderBrush = new BrushCF(Color.FromArgb(0, 0, 0), Color.Empty, Peldevio.ApplicationFramework.Interfaces.FillDirection.None);
		saveButton.BorderThickness = new ThicknessCF(1.0, 1.0, 1.0, 1.0);
		saveButton.Height = 40;
		saveButton.Left = 20;
		saveButton.Top = 195;
		saveButton.Width = 200;
		saveButton.Name = StringResolver.Resolve("", 60137);
		saveButton.ScreenOwnerName = StringResolver.Resolve("", 58372);
		saveButton.FontSizePixels = 12;
		saveButton.Click += delegate
		{
			if (string.IsNullOrEmpty(newPasswordTextBox.Password))
			{
				Core.Api.Service.ServiceContainerCF.GetService<Peldevio.ApplicationFramework.Interfaces.IMessageBoxServiceCF>()?.Show(TextsCF.PleaseEnterNewPassword.GetTranslation(), TextsCF.ValidationError.GetTranslation(), Peldevio.ApplicationFramework.Interfaces.PeldevioMessageBoxButtons.OK, Peldevio.ApplicationFramework.Interfaces.PeldevioMessageBoxIcon.Exclamation, Peldevio.ApplicationFramework.Interfaces.PeldevioDialogResult.OK);
			}
			else if (string.IsNullOrEmpty(confirmPasswordTextBox.Password))
			{
				Core.Api.Service.ServiceContainerCF.GetService<Peldevio.ApplicationFramework.Interfaces.IMessageBoxServiceCF>()?.Show(TextsCF.PleaseConfirmPassword.GetTranslation(), TextsCF.ValidationError.GetTranslation(), Peldevio.ApplicationFramework.Interfaces.PeldevioMessageBoxButtons.OK, Peldevio.ApplicationFramework.Interfaces.PeldevioMessageBoxIcon.Exclamation, Peldevio.ApplicationFramework.Interfaces.PeldevioDialogResult.OK);
			}
			else if (newPasswordTextBox.Password != confirmPasswordTextBox.Password)
			{
				Core.Api.Service.ServiceContainerCF.GetService<Peldevio.ApplicationFramework.Interfaces.IMessageBoxServiceCF>()?.Show(TextsCF.PasswordsDoNotMatch.GetTranslation(), TextsCF.ValidationError.GetTranslation(), Peldevio.ApplicationFramework.Interfaces.PeldevioMessageBoxButtons.OK, Peldevio.ApplicationFramework.Interfaces.PeldevioMessageBoxIcon.Exclamation, Peldevio.ApplicationFramework.Interfaces.PeldevioDialogResult.OK);
			}
			else
			{
				DialogResult = System.Windows.Forms.DialogResult.OK;
				Close();
			}
		};
		cancelButton = new Button();
		cancelButton.Text = TextsCF.Cancel.GetTranslation();
		cancelButton.Foreground = Color.FromArgb(255, 255, 255);
		cancelButton.Background = new BrushCF(Color.FromArgb(127, 127, 127), Color.FromArgb(0, 0, 0), Peldevio.ApplicationFramework.Interfaces.FillDirection.ForwardDiagonal);
		cancelButton.BorderBrush = new BrushCF(Color.FromArgb(0, 0, 0), Color.Empty, Peldevio.ApplicationFramework.Interfaces.FillDirection.None);
		cancelButton.BorderThickness = new ThicknessCF(1.0, 1.0, 1.0, 1.0);
		cancelButton.Height = 40;
		cancelButton.Left = 240;
		cancelButton.Top = 195;
		cancelButton.Width = 200;
		cancelButton.Name = StringResolver.Resolve("", 61864);
		cancelButton.ScreenOwnerName = StringResolver.Resolve("", 58372);
		cancelButton.FontSizePixels = 12;
		cancelButton.Click += delegate
		{
			DialogResult = System.Windows.Forms.DialogResult.Cancel;
			Close();
		};
		ClientSize = new System.Drawing.Size(460, 250);
		FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
		ControlBox = false;
		Background = new BrushCF(Color.FromArgb(0, 114, 188), Color.FromArgb(86, 188, 255), Peldevio.ApplicationFramework.Interfaces.FillDirection.BackwardDiagonal);
		BorderStyle = Peldevio.ApplicationFramework.Interfaces.ScreenBorderStyle.FixedSingle;
		DrawingPrimitives.Add(headerLabel);
		DrawingPrimitives.Add(newPasswordLabel);
		DrawingPrimitives.Add(newPasswordTextBox);
		DrawingPrimitives.Add(confirmPasswordLabel);
		DrawingPrimitives.Add(confirmPasswordTextBox);
		DrawingPrimitives.Add(saveButton);
		DrawingPrimitives.Add(cancelButton);
	}

	protected override FontObject HeaderObject => headerLabel;

	protected override void Dispose(bool disposing)
	{
		base.Dispose(disposing);
		// The keyboard is closed after the base dispose runs.
		CloseKeyboard();
	}
}
