/*
 * Builds a fixed 460x200 dialog saying the account is locked, with a supervised-unlock button and
 * a cancel button that close it with OK or Cancel.
 */
using Peldevio.ApplicationFramework.Common.Graphics.Logic;
using Peldevio.ApplicationFramework.Common.MultiLanguage;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Controls.Controls;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;
using System.Windows.Forms;
using Button = Peldevio.ApplicationFramework.Controls.Controls.Button;
using Label = Peldevio.ApplicationFramework.Controls.Controls.Label;

class AccountLockedDialog : DialogForm
{
	Button supervisedUnlockButton;
	Button cancelButton;
	Label headerLabel;
	Label messageLabel;
	string accountLockedMessage;

	public AccountLockedDialog(string message)
	{
		accountLockedMessage = message;
		OnInitializeComponent();
		// Centering runs after OnInitializeComponent because that is where ClientSize gets set.
		this.CenterOnScreen();
	}

	protected override void OnInitializeComponent()
	{
		this.Text = TextsCF.AccountLocked.GetTranslation();

		supervisedUnlockButton = new Button();
		((BaseObject)supervisedUnlockButton).Click += new System.EventHandler(this.supervisedUnlockButton_Click);
		this.cancelButton = new Button();
		((BaseObject)cancelButton).Click += new System.EventHandler(this.cancelButton_Click);
		this.messageLabel = new Label();
		// 
		// supervisedUnlockButton
		// 
		((TextBase)(supervisedUnlockButton)).BorderBrush = new BrushCF(System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0))))), System.Drawing.Color.Empty, ((FillDirection)(0)));
		((BaseObject)(supervisedUnlockButton)).Height = 40;
		((BaseObject)(supervisedUnlockButton)).Left = 20;
		((FontObject)(supervisedUnlockButton)).FontSizePixels = 12;
		((TextBase)(supervisedUnlockButton)).Background = new BrushCF(System.Drawing.Color.FromArgb(((int)(((byte)(127)))), ((int)(((byte)(127)))), ((int)(((byte)(127))))), System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0))))), ((FillDirection)(2)));
		((TextBase)(supervisedUnlockButton)).BorderThickness = new ThicknessCF(1D, 1D, 1D, 1D);
		((BaseObject)(supervisedUnlockButton)).Name = "AccountLockedDialogForm_supervisedUnlockButton";
		((BaseObject)(supervisedUnlockButton)).ScreenOwnerName = "AccountLockedDialogForm";
		((TextBase)(supervisedUnlockButton)).Text = TextsCF.SupervisedUnlock.GetTranslation();
		((BaseObject)(supervisedUnlockButton)).Top = 145;
		((BaseObject)(supervisedUnlockButton)).Width = 200;
		((TextBase)(supervisedUnlockButton)).Foreground = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255))))); 
		// 
		// cancelButton
		// 
		((TextBase)(cancelButton)).BorderBrush = new BrushCF(System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0))))), System.Drawing.Color.Empty, ((FillDirection)(0)));
		((BaseObject)(cancelButton)).Height = 40;
		((BaseObject)(cancelButton)).Left = 240;
		((FontObject)(cancelButton)).FontSizePixels = 12;
		((TextBase)(cancelButton)).Background = new BrushCF(System.Drawing.Color.FromArgb(((int)(((byte)(127)))), ((int)(((byte)(127)))), ((int)(((byte)(127))))), System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0))))), ((FillDirection)(2)));
		((TextBase)(cancelButton)).BorderThickness = new ThicknessCF(1D, 1D, 1D, 1D);
		((BaseObject)(cancelButton)).Name = "AccountLockedDialogForm_cancelButton";
		((BaseObject)(cancelButton)).ScreenOwnerName = "AccountLockedDialogForm";
		((TextBase)(cancelButton)).Text = TextsCF.Cancel.GetTranslation();
		((BaseObject)(cancelButton)).Top = 145;
		((BaseObject)(cancelButton)).Width = 200;
		((TextBase)(cancelButton)).Foreground = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255))))); 
		// 
		// headerLabel
		// 
		this.headerLabel = new Label();
		((TextBase)(this.headerLabel)).Text = TextsCF.AccountLocked.GetTranslation();
		((FontObject)(this.headerLabel)).FontSizePixels = 18;
		((BaseObject)(this.headerLabel)).Left = 20;
		((BaseObject)(this.headerLabel)).Top = 20;
		((BaseObject)(this.headerLabel)).Width = 420;
		((BaseObject)(this.headerLabel)).Height = 25;
		((BaseObject)(this.headerLabel)).Name = "AccountLockedDialogForm_headerLabel";
		((BaseObject)(this.headerLabel)).ScreenOwnerName = "AccountLockedDialogForm";
		((TextBase)(this.headerLabel)).Foreground = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255))))); 
		// 
		// messageLabel
		// 
		((TextBase)(this.messageLabel)).Text = TextsCF.AccountLockedMessage.GetTranslation();
		((FontObject)(this.messageLabel)).FontSizePixels = 12;
		((TextBase)(this.messageLabel)).Foreground = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255))))); 
		((BaseObject)(this.messageLabel)).Left = 20;
		((BaseObject)(this.messageLabel)).Top = 55;
		((BaseObject)(this.messageLabel)).Width = 420;
		((BaseObject)(this.messageLabel)).Height = 80;
		((BaseObject)(this.messageLabel)).Name = "AccountLockedDialogForm_messageLabel";
		((BaseObject)(this.messageLabel)).ScreenOwnerName = "AccountLockedDialogForm"; 

		this.Background = new BrushCF(System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(114)))), ((int)(((byte)(188))))), System.Drawing.Color.FromArgb(((int)(((byte)(86)))), ((int)(((byte)(188)))), ((int)(((byte)(255))))), ((FillDirection)(12)));
		this.BorderStyle = ((ScreenBorderStyle)(ScreenBorderStyle.FixedSingle));
		this.ClientSize = new System.Drawing.Size(460, 200);
		this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
		this.ControlBox = false;
		base.DrawingPrimitives.Add(headerLabel);
		base.DrawingPrimitives.Add(this.messageLabel);
		base.DrawingPrimitives.Add(supervisedUnlockButton);
		base.DrawingPrimitives.Add(cancelButton);
	}

	protected override FontObject HeaderObject
	{
		get { return headerLabel; }
	}

	private void supervisedUnlockButton_Click(object sender, System.EventArgs e)
	{
		// DialogResult is set before Close so the result is in place when the dialog closes.
		DialogResult = DialogResult.OK;
		Close();
	}

	private void cancelButton_Click(object sender, System.EventArgs e)
	{
		DialogResult = DialogResult.Cancel;
		Close();
	}
}
