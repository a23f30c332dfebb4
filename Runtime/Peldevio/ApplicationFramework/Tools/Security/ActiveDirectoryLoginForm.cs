/*
 * Shows a modal login dialog that collects a user name and password, checks them through the
 * validation delegate passed to the constructor, and hands an ActiveDirectoryLoginResult back to
 * whoever calls IActiveDirectoryLoginView.Show. The constructor builds the controls, applies
 * translated texts, centres the form, sets Cancel as the default dialog result, wires up the
 * buttons, and then adjusts the UI to the login parameters. The Log In button and the Return key
 * in the password box run validation, and the dialog closes only when it succeeds. The local-login
 * button and the OK button close the dialog with fixed results and never call the delegate.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Peldevio.ApplicationFramework.Common.Dynamics;
using Peldevio.ApplicationFramework.Common.Graphics.Logic;
using Peldevio.ApplicationFramework.Common.MultiLanguage;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Controls.Controls;
using Peldevio.ApplicationFramework.Controls.Extensions;
using Peldevio.ApplicationFramework.Controls.Security;
using Peldevio.ApplicationFramework.Interfaces;

using Button = Peldevio.ApplicationFramework.Controls.Controls.Button;
using Label = Peldevio.ApplicationFramework.Controls.Controls.Label;
using TextBox = Peldevio.ApplicationFramework.Controls.Controls.TextBox;

namespace Peldevio.ApplicationFramework.Tools.Security
{
    using Controls = Peldevio.ApplicationFramework.Controls; // Tools.Controls (the needle tools) would hide it
    public class ActiveDirectoryLoginForm : DialogForm, IActiveDirectoryLoginView
    {
        private readonly ILoginParams loginParams;
        private readonly IActiveDirectoryLoginService.LoginDelegate validationFunc;
        private ActiveDirectoryLoginResult result;
        private IContainer components;

        public ActiveDirectoryLoginForm(ILoginParams loginParams, IActiveDirectoryLoginService.LoginDelegate loginFunc)
        {
            this.loginParams = loginParams;
            validationFunc = loginFunc;

            InitializeComponent();

            picLogo?.LoadSystemImage("neosvg://PeldevioLogo");
            ApplyTexts();

            this.CenterOnScreen();
            // Runs after InitializeComponent because the handlers it attaches need the button and
            // text box instances created there.
            SetUpDialog();
            SetUpUIForLoginParams();
        }

        private void SetUpUIForLoginParams()
        {
            // A user name that is already supplied is shown but locked, so only the password can
            // be typed.
            if (!string.IsNullOrEmpty(loginParams.UserName))
            {
                tbUserName.Text = loginParams.UserName;
                tbUserName.ReadOnly = true;
                tbUserName.Enabled = false;
            }

            // Hides the local-login button when the domain configuration disallows local users,
            // leaving only the domain and OK buttons.
            if (!loginParams.DomainLoginConfiguration.LocalUsersEnabled)
            {
                btnLogInLocal.Visible = false;
            }
        }

        public ActiveDirectoryLoginResult ActiveDirectoryLoginResult
        {
            get { return result; }
            private set { result = value; }
        }

        /// <summary>
        /// ShowDialog blocks until a handler calls Close, and this returns whatever the last
        /// handler stored in the result field.
        /// </summary>
        ActiveDirectoryLoginResult IActiveDirectoryLoginView.Show()
        {
            ShowDialog();
            return ActiveDirectoryLoginResult;
        }

        protected override FontObject? HeaderObject
        {
            get { return lblInformation; }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                components?.Dispose();
            }
            base.Dispose(disposing);

            // Runs after base disposal so the keyboard is also closed when the form is disposed
            // without going through a button handler.
            CloseKeyboard();
        }

        #region Initialization / Destruction

        protected override void OnInitializeComponent()
        {
            components = new Container();
            SymbolIntervalMapper symbolIntervalMapper = new SymbolIntervalMapper();
            SymbolIntervalMapper symbolIntervalMapper1 = new SymbolIntervalMapper();
            SymbolIntervalMapper symbolIntervalMapper2 = new SymbolIntervalMapper();
            StringIntervalMapperCF stringIntervalMapperCF = new StringIntervalMapperCF();
            btnOK = new Button();
            btnLogIn = new Button();
            btnLogInLocal = new Button();
            picLogo = new Peldevio.ApplicationFramework.Controls.Symbol.PictureCF();
            lblUserName = new Label();
            lblPassword = new Label();
            lblInformation = new Label();
            tbPassword = new PasswordTextBoxCF();
            tbUserName = new TextBox();
            ((System.ComponentModel.ISupportInitialize)btnOK).BeginInit();
            ((System.ComponentModel.ISupportInitialize)btnLogIn).BeginInit();
            ((System.ComponentModel.ISupportInitialize)btnLogInLocal).BeginInit();
            ((System.ComponentModel.ISupportInitialize)picLogo).BeginInit();
            ((System.ComponentModel.ISupportInitialize)lblUserName).BeginInit();
            ((System.ComponentModel.ISupportInitialize)lblPassword).BeginInit();
            ((System.ComponentModel.ISupportInitialize)lblInformation).BeginInit();
            ((System.ComponentModel.ISupportInitialize)tbPassword).BeginInit();
            ((System.ComponentModel.ISupportInitialize)tbUserName).BeginInit();
            SuspendLayout();
            // 
            // btnOK
            // 
            btnOK.Background = new BrushCF(Color.FromArgb(127, 127, 127), Color.FromArgb(0, 0, 0), FillDirection.Vertical);
            btnOK.BorderBrush = new BrushCF(Color.FromArgb(0, 0, 0), Color.Empty, FillDirection.None);
            btnOK.BorderThickness = new ThicknessCF(1.0D, 1.0D, 1.0D, 1.0D);
            btnOK.FontSizePixels = 12;
            btnOK.Foreground = Color.FromArgb(255, 255, 255);
            btnOK.Height = 40;
            btnOK.IndicatorMargin = null;
            btnOK.Left = 350;
            btnOK.Name = "btnOK";
            btnOK.ScreenOwnerName = "ActiveDirectoryLoginForm";
            btnOK.SymbolIntervalMapper = symbolIntervalMapper;
            btnOK.TextHeight = 14;
            btnOK.TextValue = 0d;
            btnOK.TextWidth = 91;
            btnOK.Top = 162;
            btnOK.Value = 0d;
            btnOK.Width = 97;
            // 
            // btnLogIn
            // 
            btnLogIn.Background = new BrushCF(Color.FromArgb(127, 127, 127), Color.FromArgb(0, 0, 0), FillDirection.Vertical);
            btnLogIn.BorderBrush = new BrushCF(Color.FromArgb(0, 0, 0), Color.Empty, FillDirection.None);
            btnLogIn.BorderThickness = new ThicknessCF(1.0D, 1.0D, 1.0D, 1.0D);
            btnLogIn.FontSizePixels = 12;
            btnLogIn.Foreground = Color.FromArgb(255, 255, 255);
            btnLogIn.Height = 40;
            btnLogIn.IndicatorMargin = null;
            btnLogIn.Left = 247;
            btnLogIn.Name = "btnLogIn";
            btnLogIn.ScreenOwnerName = "ActiveDirectoryLoginForm";
            btnLogIn.SymbolIntervalMapper = symbolIntervalMapper1;
            btnLogIn.TextHeight = 14;
            btnLogIn.TextValue = 0d;
            btnLogIn.TextWidth = 91;
            btnLogIn.Top = 162;
            btnLogIn.Value = 0d;
            btnLogIn.Width = 97;
            // 
            // btnLogInLocal
            // 
            btnLogInLocal.Background = new BrushCF(Color.FromArgb(127, 127, 127), Color.FromArgb(0, 0, 0), FillDirection.Vertical);
            btnLogInLocal.BorderBrush = new BrushCF(Color.FromArgb(0, 0, 0), Color.Empty, FillDirection.None);
            btnLogInLocal.BorderThickness = new ThicknessCF(1.0D, 1.0D, 1.0D, 1.0D);
            btnLogInLocal.FontSizePixels = 12;
            btnLogInLocal.Foreground = Color.FromArgb(255, 255, 255);
            btnLogInLocal.Height = 40;
            btnLogInLocal.IndicatorMargin = null;
            btnLogInLocal.Left = 19;
            btnLogInLocal.Name = "btnLogInLocal";
            btnLogInLocal.ScreenOwnerName = "ActiveDirectoryLoginForm";
            btnLogInLocal.SymbolIntervalMapper = symbolIntervalMapper2;
            btnLogInLocal.TextHeight = 14;
            btnLogInLocal.TextValue = 0d;
            btnLogInLocal.TextWidth = 153;
            btnLogInLocal.Top = 162;
            btnLogInLocal.Value = 0d;
            btnLogInLocal.Width = 159;
            // 
            // picLogo
            // 
            picLogo.Height = 108;
            picLogo.Left = 17;
            picLogo.Name = "picLogo";
            picLogo.ScreenOwnerName = "ActiveDirectoryLoginForm";
            picLogo.SymbolName = "PeldevioLogo";
            picLogo.Top = 44;
            picLogo.Transparent = true;
            picLogo.Width = 91;
            // 
            // lblUserName
            // 
            lblUserName.FontSizePixels = 14;
            lblUserName.Foreground = Color.FromArgb(255, 255, 255);
            lblUserName.Height = 21;
            lblUserName.Left = 122;
            lblUserName.Name = "lblUserName";
            lblUserName.ScreenOwnerName = "ActiveDirectoryLoginForm";
            lblUserName.Top = 45;
            lblUserName.Width = 57;
            // 
            // lblPassword
            // 
            lblPassword.FontSizePixels = 14;
            lblPassword.Foreground = Color.FromArgb(255, 255, 255);
            lblPassword.Height = 21;
            lblPassword.Left = 122;
            lblPassword.Name = "lblPassword";
            lblPassword.ScreenOwnerName = "ActiveDirectoryLoginForm";
            lblPassword.Top = 102;
            lblPassword.Width = 60;
            // 
            // lblInformation
            // 
            lblInformation.FontSizePixels = 22;
            lblInformation.Foreground = Color.FromArgb(255, 255, 255);
            lblInformation.Height = 21;
            lblInformation.Left = 118;
            lblInformation.Name = "lblInformation";
            lblInformation.ScreenOwnerName = "ActiveDirectoryLoginForm";
            lblInformation.Top = 2;
            lblInformation.Width = 33;
            // 
            // tbPassword
            // 
            tbPassword.Background = new BrushCF(Color.FromArgb(255, 255, 255), Color.Empty, FillDirection.None);
            tbPassword.BorderBrush = new BrushCF(Color.FromArgb(143, 164, 190), Color.Empty, FillDirection.None);
            tbPassword.BorderThickness = new ThicknessCF(1.0D, 1.0D, 1.0D, 1.0D);
            tbPassword.FontSizePixels = 10;
            tbPassword.Height = 28;
            tbPassword.IsNumeric = false;
            tbPassword.Left = 126;
            tbPassword.Name = "tbPassword";
            tbPassword.ScreenOwnerName = "ActiveDirectoryLoginForm";
            tbPassword.SelectionLength = 0;
            tbPassword.SelectionStart = 0;
            tbPassword.TextVerticalAlignment = "Middle";
            tbPassword.Top = 123;
            tbPassword.Width = 321;
            // 
            // tbUserName
            // 
            tbUserName.Background = new BrushCF(Color.FromArgb(255, 255, 255), Color.Empty, FillDirection.None);
            tbUserName.BorderBrush = new BrushCF(Color.FromArgb(143, 164, 190), Color.Empty, FillDirection.None);
            tbUserName.BorderThickness = new ThicknessCF(1.0D, 1.0D, 1.0D, 1.0D);
            tbUserName.FontSizePixels = 10;
            tbUserName.Height = 28;
            tbUserName.IsNumeric = false;
            tbUserName.Left = 126;
            tbUserName.Name = "tbUserName";
            tbUserName.ScreenOwnerName = "ActiveDirectoryLoginForm";
            tbUserName.TextVerticalAlignment = "Middle";
            tbUserName.Top = 68;
            tbUserName.Width = 321;
            // 
            // ActiveDirectoryLoginForm
            // 
            Background = new BrushCF(Color.FromArgb(0, 114, 188), Color.FromArgb(86, 188, 255), FillDirection.ForwardDiagonal);
            BorderStyle = ScreenBorderStyle.FixedSingle;
            ClientSize = new Size(460, 210);
            ControlBox = false;
            DrawingPrimitives.Add(btnOK);
            DrawingPrimitives.Add(btnLogIn);
            DrawingPrimitives.Add(btnLogInLocal);
            DrawingPrimitives.Add(picLogo);
            DrawingPrimitives.Add(lblUserName);
            DrawingPrimitives.Add(lblPassword);
            DrawingPrimitives.Add(lblInformation);
            DrawingPrimitives.Add(tbPassword);
            DrawingPrimitives.Add(tbUserName);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            InstanceName = null;
            Location = new Point(0, 0);
            ModalScreen = true;
            Name = "ActiveDirectoryLoginForm";
            PopupScreen = true;
            ScreenID = null;
            ScreenTitle = "";
            StyleName = "DarkTheme";
            WindowState = FormWindowState.Normal;
            ((System.ComponentModel.ISupportInitialize)btnOK).EndInit();
            ((System.ComponentModel.ISupportInitialize)btnLogIn).EndInit();
            ((System.ComponentModel.ISupportInitialize)btnLogInLocal).EndInit();
            ((System.ComponentModel.ISupportInitialize)picLogo).EndInit();
            ((System.ComponentModel.ISupportInitialize)lblUserName).EndInit();
            ((System.ComponentModel.ISupportInitialize)lblPassword).EndInit();
            ((System.ComponentModel.ISupportInitialize)lblInformation).EndInit();
            ((System.ComponentModel.ISupportInitialize)tbPassword).EndInit();
            ((System.ComponentModel.ISupportInitialize)tbUserName).EndInit();
            ResumeLayout(false);

        }

        /// <summary>
        /// Texts are reapplied first so the base class works on the current captions.
        /// </summary>
        protected override void ApplyLanguage()
        {
            ApplyTexts();

            base.ApplyLanguage();
        }

        private void ApplyTexts()
        {
            // The resource string is always read in the English culture and then passed through
            // GetTranslation for the active language.
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ActiveDirectoryLoginForm));
            btnLogInLocal.Text = MultiLanguageCFExtension.GetTranslation(resources.GetString("btnLogInLocal.Text", MultiLanguageCFExtension.EnglishCulture));
            btnOK.Text = MultiLanguageCFExtension.GetTranslation(resources.GetString("btnOK.Text", MultiLanguageCFExtension.EnglishCulture));
            btnLogIn.Text = MultiLanguageCFExtension.GetTranslation(resources.GetString("btnLogIn.Text", MultiLanguageCFExtension.EnglishCulture));

            lblUserName.Text = MultiLanguageCFExtension.GetTranslation(resources.GetString("lblUserName.Text", MultiLanguageCFExtension.EnglishCulture));
            lblInformation.Text = MultiLanguageCFExtension.GetTranslation(resources.GetString("lblInformation.Text", MultiLanguageCFExtension.EnglishCulture));
            lblPassword.Text = MultiLanguageCFExtension.GetTranslation(resources.GetString("lblPassword.Text", MultiLanguageCFExtension.EnglishCulture));

            // Runs after the explicit captions are set, so it works on the controls with their new
            // texts.
            MultiLanguageCFExtension.ApplyResourcesOnForm(this);
        }

        private void SetUpDialog()
        {
            // Cancel stays the result unless a successful validation or the local-login button
            // changes it.
            DialogResult = DialogResult.Cancel;
            HookUpEvents();
        }

        private void HookUpEvents()
        {
            btnLogIn.Click += OnTryValidateUser;
            btnLogInLocal.Click += OnLogInLocal;
            btnOK.Click += OnBtnOKClick;
            tbPassword.KeyDown += OnIndicateReturnOnTextBoxClick;
        }

        #endregion
        #region Events

        private void OnLogInLocal(object? sender, EventArgs? e)
        {
            DialogResult = DialogResult.OK;
            // No credentials are checked on this path, and the entered user name and password are
            // ignored.
            ActiveDirectoryLoginResult = new ActiveDirectoryLoginResult(true, false);
            CloseKeyboard();
            Close();
        }

        private void OnBtnOKClick(object? sender, EventArgs? e)
        {
            // Despite its caption, OK is the cancel path: it reports Cancel with a (false, false)
            // result.
            DialogResult = DialogResult.Cancel;
            ActiveDirectoryLoginResult = new ActiveDirectoryLoginResult(false, false);
            CloseKeyboard();
            Close();
        }

        private void OnIndicateReturnOnTextBoxClick(object? sender, KeyEventArgs e)
        {
            // Keys other than Return pass through to the text box unchanged.
            if (e.KeyCode == Keys.Return)
            {
                ValidateUser();
                // Marks the key as handled so the text box does not process Return itself; the
                // keyboard is closed even if validation fails.
                e.Handled = true;
                CloseKeyboard();
            }
        }

        private void OnTryValidateUser(object? sender, EventArgs? e)
        {
            ValidateUser();
        }

        private void ValidateUser()
        {
            // The result is stored even on failure, so Show can still return the failed result if
            // the dialog is closed another way.
            result = validationFunc(tbUserName.Text, tbPassword.Text);

            // On failure the dialog stays open with both fields kept, so the user can retry.
            if (result.LoginSuccesful)
            {
                DialogResult = DialogResult.OK;
                CloseKeyboard();
                Close();
            }
        }

        #endregion
        #region UI

        private Peldevio.ApplicationFramework.Controls.Controls.Button btnOK;
        private Peldevio.ApplicationFramework.Controls.Controls.Button btnLogIn;
        private Peldevio.ApplicationFramework.Controls.Controls.Button btnLogInLocal;
        private Peldevio.ApplicationFramework.Controls.Symbol.PictureCF picLogo;
        private Peldevio.ApplicationFramework.Controls.Controls.Label lblUserName;
        private Peldevio.ApplicationFramework.Controls.Security.PasswordTextBoxCF tbPassword;
        private Peldevio.ApplicationFramework.Controls.Controls.Label lblPassword;
        private Peldevio.ApplicationFramework.Controls.Controls.TextBox tbUserName;
        private Peldevio.ApplicationFramework.Controls.Controls.Label lblInformation;

        #endregion
    }
}
