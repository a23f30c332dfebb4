/*
 * Builds a fixed-size form that asks for a username and password, with an emergency-login check
 * box that swaps the username drop-down for a free-text box. The constructor stores the message
 * and name list, builds every control, then centres the form. The unlock button checks that the
 * active username field and the password are non-empty and closes with OK only when both are.
 * Cancel closes with Cancel. Callers read SelectedUsername, Password and IsEmergencyLogin after
 * the form closes.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Common.Graphics.Logic;
using Peldevio.ApplicationFramework.Common.MultiLanguage;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Controls.Controls;
using Peldevio.ApplicationFramework.Controls.Security;
using Peldevio.ApplicationFramework.Controls.TouchComboBox;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;
using Button = Peldevio.ApplicationFramework.Controls.Controls.Button;
using CheckBox = Peldevio.ApplicationFramework.Controls.Controls.CheckBox;
using Label = Peldevio.ApplicationFramework.Controls.Controls.Label;
using TextBox = Peldevio.ApplicationFramework.Controls.Controls.TextBox;


internal class SupervisedUnlockDialog : DialogForm
{
    private Label headerLabel;
    private Label messageLabel;
    private Label usernameLabel;
    private Label passwordLabel;
    private TouchComboBoxHostCF usernameComboBox;
    private PasswordTextBoxCF passwordTextBox;
    private Button unlockButton;
    private Button cancelButton;
    private CheckBox emergencyLoginCheckBox;
    private TextBox emergencyUsernameTextBox;
    private string message;
    private string[] usernames;

    /// <summary>
    /// Reads the same field that the check box makes visible, so the result matches the control the
    /// user could see.
    /// </summary>
    public string SelectedUsername
    {
        get
        {
            if (!emergencyLoginCheckBox.Checked)
                return usernameComboBox.Text;
            return emergencyUsernameTextBox.Text;
        }
    }

    public string Password => passwordTextBox.Password;
    public bool IsEmergencyLogin => emergencyLoginCheckBox.Checked;

    /// <summary>
    /// The fields must be set before OnInitializeComponent, because the build reads message and
    /// usernames. Centring comes last so it uses the ClientSize set during the build.
    /// </summary>
    public SupervisedUnlockDialog(string message, string[] usernames)
    {
        this.message = message;
        this.usernames = usernames;
        OnInitializeComponent();
        CFFormExtensionMethods.CenterOnScreen(this);
    }

    /// <summary>
    /// A null or empty usernames array leaves the drop-down without items. Only the drop-down and
    /// the check box go into Controls. The other elements, including the emergency text box, are
    /// added to DrawingPrimitives.
    /// </summary>
    protected override void OnInitializeComponent()
    {
        Text = MultiLanguageCFExtension.GetTranslation(TextsCF.SupervisedUnlock);
        ClientSize = new Size(460, 320);
        FormBorderStyle = FormBorderStyle.FixedDialog;
        ControlBox = false;

        BorderStyle = ScreenBorderStyle.SIMPLE;
        Background = new BrushCF(Color.FromArgb(0, 114, 188), Color.FromArgb(86, 188, 255), FillDirection.TO_RIGHT);
        headerLabel = new Label();
        headerLabel.Text = MultiLanguageCFExtension.GetTranslation(
                TextsCF.SupervisedUnlock);
        headerLabel.FontSizePixels = 18;
        headerLabel.Foreground = Color.FromArgb(255, 255, 255);
        headerLabel.Height = 25;
        headerLabel.Left = 20;
        headerLabel.Top = 10;
        headerLabel.Width = 420;
        headerLabel.Name = StringResolver.Resolve("", 57597);
        headerLabel.ScreenOwnerName = StringResolver.Resolve("", 58832);

        messageLabel = new Label();
        messageLabel.Text = String.Concat(
                StringResolver.Resolve("", 57361),
                message);
        messageLabel.FontSizePixels = 12;
        messageLabel.Foreground = Color.FromArgb(255, 255, 255);
        messageLabel.Height = 20;
        messageLabel.Left = 20;
        messageLabel.Top = 45;
        messageLabel.Width = 420;
        messageLabel.Name = StringResolver.Resolve("", 58597);
        messageLabel.ScreenOwnerName = StringResolver.Resolve("", 58832);

        emergencyLoginCheckBox = new CheckBox();
        emergencyLoginCheckBox.Text = MultiLanguageCFExtension.GetTranslation(
                TextsCF.EmergencyLogin);
        emergencyLoginCheckBox.FontSizePixels = 12;
        emergencyLoginCheckBox.Height = 25;
        emergencyLoginCheckBox.Left = 20;
        emergencyLoginCheckBox.Top = 75;
        emergencyLoginCheckBox.Width = 200;
        emergencyLoginCheckBox.Name = StringResolver.Resolve("", 58869);
        emergencyLoginCheckBox.CheckedChanged += new EventHandler(OnEmergencyLoginCheckedChanged);
        ((System.ComponentModel.ISupportInitialize)emergencyLoginCheckBox).EndInit();

        emergencyUsernameTextBox = new TextBox();
        emergencyUsernameTextBox.Height = 28;
        emergencyUsernameTextBox.Left = 20;
        emergencyUsernameTextBox.Top = 120;
        emergencyUsernameTextBox.Width = 420;
        emergencyUsernameTextBox.Name = StringResolver.Resolve("", 59985);
        emergencyUsernameTextBox.Visible = false;
        emergencyUsernameTextBox.Background = new BrushCF(Color.FromArgb(255, 255, 255), Color.Empty, FillDirection.TO_NO_DIRECTION);
        emergencyUsernameTextBox.BorderBrush = new BrushCF(Color.FromArgb(143, 164, 190), Color.Empty, FillDirection.TO_NO_DIRECTION);
        emergencyUsernameTextBox.BorderThickness = new ThicknessCF(1, 1, 1, 1);
        emergencyUsernameTextBox.TextVerticalAlignment = StringResolver.Resolve("", 57484);

        usernameLabel = new Label();
        usernameLabel.Text = MultiLanguageCFExtension.GetTranslation(
                TextsCF.Username);
        usernameLabel.FontSizePixels = 12;
        usernameLabel.Foreground = Color.FromArgb(255, 255, 255);
        usernameLabel.Height = 20;
        usernameLabel.Left = 20;
        usernameLabel.Top = 100;
        usernameLabel.Width = 200;
        usernameLabel.Name = StringResolver.Resolve("", 62853);
        usernameLabel.ScreenOwnerName = StringResolver.Resolve("", 58832);

        usernameComboBox = new TouchComboBoxHostCF();
        usernameComboBox.Location = new Point(20, 125);
        usernameComboBox.Size = new Size(420, 34);
        usernameComboBox.Name = StringResolver.Resolve("", 61473);
        usernameComboBox.FontSize = 14;
        usernameComboBox.ItemHeight = 30;
        usernameComboBox.Background = new BrushCF(Color.White, Color.FromArgb(236, 236, 236), FillDirection.TO_BOTTOM);
        usernameComboBox.Foreground = Color.Black;
        usernameComboBox.BorderColor = SystemColors.WindowFrame;
        usernameComboBox.BorderThickness = 1;

        if (usernames != null && usernames.Length != 0) usernameComboBox.SetRawTexts(usernames.ToList());

        passwordLabel = new Label();
        passwordLabel.Text = MultiLanguageCFExtension.GetTranslation(
                TextsCF.Password);
        passwordLabel.FontSizePixels = 12;
        passwordLabel.Foreground = Color.FromArgb(255, 255, 255);
        passwordLabel.Height = 20;
        passwordLabel.Left = 20;
        passwordLabel.Top = 170;
        passwordLabel.Width = 200;
        passwordLabel.Name = StringResolver.Resolve("", 58000);
        passwordLabel.ScreenOwnerName = StringResolver.Resolve("", 58832);

        passwordTextBox = new PasswordTextBoxCF();
        passwordTextBox.Height = 28;
        passwordTextBox.Left = 20;
        passwordTextBox.Top = 195;
        passwordTextBox.Width = 420;
        passwordTextBox.Name = StringResolver.Resolve("", 58681);
        passwordTextBox.ScreenOwnerName = StringResolver.Resolve("", 58832);
        passwordTextBox.FontSizePixels = 10;
        passwordTextBox.Background = new BrushCF(Color.FromArgb(255, 255, 255), Color.Empty, FillDirection.TO_NO_DIRECTION);
        passwordTextBox.BorderBrush = new BrushCF(Color.FromArgb(143, 164, 190), Color.Empty, FillDirection.TO_NO_DIRECTION);
        passwordTextBox.BorderThickness = new ThicknessCF(1, 1, 1, 1);
        passwordTextBox.TextVerticalAlignment = StringResolver.Resolve("", 57484);

        unlockButton = new Button();
        unlockButton.Text = MultiLanguageCFExtension.GetTranslation(
                TextsCF.Unlock);
        unlockButton.Height = 40;
        unlockButton.Left = 20;
        unlockButton.Top = 240;
        unlockButton.Width = 200;
        unlockButton.Name = StringResolver.Resolve("", 57457);
        unlockButton.ScreenOwnerName = StringResolver.Resolve("", 58832);
        unlockButton.FontSizePixels = 12;
        unlockButton.Foreground = Color.FromArgb(255, 255, 255);
        unlockButton.Background = new BrushCF(Color.FromArgb(127, 127, 127), Color.FromArgb(0, 0, 0), FillDirection.TO_BOTTOM);
        unlockButton.BorderBrush = new BrushCF(Color.FromArgb(0, 0, 0), Color.Empty, FillDirection.TO_NO_DIRECTION);
        unlockButton.BorderThickness = new ThicknessCF(1, 1, 1, 1);
        unlockButton.Click += new EventHandler(OnUnlockClick);

        cancelButton = new Button();
        cancelButton.Text = MultiLanguageCFExtension.GetTranslation(
                TextsCF.Cancel);
        cancelButton.Height = 40;
        cancelButton.Left = 240;
        cancelButton.Top = 240;
        cancelButton.Width = 200;
        cancelButton.Name = StringResolver.Resolve("", 57466);
        cancelButton.ScreenOwnerName = StringResolver.Resolve("", 58832);
        cancelButton.FontSizePixels = 12;
        cancelButton.Foreground = Color.FromArgb(255, 255, 255);
        cancelButton.Background = new BrushCF(Color.FromArgb(127, 127, 127), Color.FromArgb(0, 0, 0), FillDirection.TO_BOTTOM);
        cancelButton.BorderBrush = new BrushCF(Color.FromArgb(0, 0, 0), Color.Empty, FillDirection.TO_NO_DIRECTION);
        cancelButton.BorderThickness = new ThicknessCF(1, 1, 1, 1);
        cancelButton.Click += new EventHandler(OnCancelClick);

        Controls.Add(usernameComboBox);
        Controls.Add(emergencyLoginCheckBox);
        DrawingPrimitives.Add(headerLabel);
        DrawingPrimitives.Add(messageLabel);
        DrawingPrimitives.Add(emergencyUsernameTextBox);
        DrawingPrimitives.Add(usernameLabel);
        DrawingPrimitives.Add(passwordLabel);
        DrawingPrimitives.Add(passwordTextBox);
        DrawingPrimitives.Add(unlockButton);
        DrawingPrimitives.Add(cancelButton);
    }

    /// <summary>
    /// Validation runs the username check before the password check and returns on the first
    /// failure, so at most one warning appears per click.
    /// </summary>
    private void OnUnlockClick(object sender, EventArgs e)
    {
        var messageBoxService = ServiceContainerCF.GetService<IMessageBoxServiceCF>();
        
        if (string.IsNullOrEmpty(emergencyLoginCheckBox.Checked ? emergencyUsernameTextBox.Text : usernameComboBox.Text))
        {
            var message = emergencyLoginCheckBox.Checked
                ? MultiLanguageCFExtension.GetTranslation(TextsCF.PleaseEnterEmergencyUsername)
                : MultiLanguageCFExtension.GetTranslation(TextsCF.PleaseSelectAdminUsername);
            
            // If no message box service is registered, the click returns without showing any
            // warning and the form stays open.
            if (messageBoxService != null)
                messageBoxService.Show(
                    message,
                    MultiLanguageCFExtension.GetTranslation(TextsCF.ValidationError),
                    PeldevioMessageBoxButtons.OK,
                    PeldevioMessageBoxIcon.Warning,
                    PeldevioDialogResult.OK);
            
            return;
        }

        if (string.IsNullOrEmpty(passwordTextBox.Password))
        {
            if (messageBoxService != null)
                messageBoxService.Show(
                    MultiLanguageCFExtension.GetTranslation(TextsCF.PleaseEnterPassword),
                    MultiLanguageCFExtension.GetTranslation(TextsCF.ValidationError),
                    PeldevioMessageBoxButtons.OK,
                    PeldevioMessageBoxIcon.Warning,
                    PeldevioDialogResult.OK);
            
            return;
        }
        
        // This is reached only when both the selected username and the password are non-empty.
        DialogResult = DialogResult.OK;
        Close();
    }

    /// <summary>
    /// The text box sits at Top 120 and the drop-down at Top 125, so only one of them is shown at a
    /// time.
    /// </summary>
    private void OnEmergencyLoginCheckedChanged(object sender, EventArgs e)
    {
        var isEmergency = emergencyLoginCheckBox.Checked;

        emergencyUsernameTextBox.Visible = isEmergency;
        usernameComboBox.Visible = !isEmergency;
    }

    protected override FontObject HeaderObject => headerLabel;

    /// <summary>
    /// The keyboard is closed after base disposal, on every Dispose call.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        base.Dispose(disposing);
        CloseKeyboard();
    }

    private void OnCancelClick(object sender, EventArgs e)
    {
        DialogResult = DialogResult.Cancel;
        Close();
    }
}
