/*
 * Shows a modal login dialog that takes a user name and password and passes them to the security
 * service from the service container. The constructor builds the controls, translates their texts,
 * fills the name combo box from the service's user list and wires the button and Enter-key
 * handlers. A preset user name instead locks the name into a disabled, read-only text box. When
 * the full and visible user counts differ, clicking the header swaps the combo box for a free-text
 * name box. A successful login closes the dialog with DialogResult.OK, and closing it any other
 * way leaves DialogResult.Cancel.
 */
using Peldevio.ApplicationFramework.Common.MultiLanguage;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Controls.Controls;
using Peldevio.ApplicationFramework.Controls.Extensions;
using Peldevio.ApplicationFramework.Interfaces;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace Peldevio.ApplicationFramework.Tools.Security
{
    using Controls = Peldevio.ApplicationFramework.Controls; // Tools.Controls (the needle tools) would hide it
    /// <summary>
    /// The ILoginParams given at construction supply the preset user name and the two flags that
    /// tell the security service which login result dialogs to show.
    /// </summary>
    public class LoginForm : DialogForm
    {
        #region Fields
        private IMessageBoxServiceCF _messageBoxService;
        /// <summary>
        /// True when the service's Users and VisibleUsers counts differ, and only then can the
        /// header click toggle the name input.
        /// </summary>
        private bool _multipleVisibleControls;
        /// <summary>
        /// Holds the preset user name and stays null when none is given, in which case Username
        /// reads the visible input control.
        /// </summary>
        private readonly string _oldUserName;
        private readonly ILoginParams _loginParams;
        /// <summary>
        /// Starts true and becomes false only when a preset name is given, which freezes the name
        /// input and fixes Username to the preset.
        /// </summary>
        private readonly bool _useDefaultPreference;
        private IContainer components;
        private Controls.TouchComboBox.TouchComboBoxHostCF usersComboBox;
        private Controls.Controls.Button okButton;
        private Controls.Controls.Button cancelButton;
        private Controls.Symbol.PictureCF pictureCF1;
        private Controls.Controls.Label userComboLabel;
        private Controls.Controls.Label passwordLabel;
        private Controls.Controls.Label headerLabel;
        private Controls.Security.PasswordTextBoxCF passwordTextBoxCF;

        private Controls.Controls.TextBox userEditBox;
        #endregion
        #region Prop
        private bool UseDefaultPreference
        {
            get { return _useDefaultPreference; }
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Each convenience constructor wraps its arguments in a new LoginParams and delegates to
        /// the ILoginParams constructor.
        /// </summary>
        public LoginForm()
          : this(new LoginParams())
        {

        }
        public LoginForm(string userName)
          : this(new LoginParams { UserName = userName })
        {

        }
        public LoginForm(bool showLoginSucceededDialog)
          : this(new LoginParams { ShowLoginSucceededDialog = showLoginSucceededDialog })
        {
        }
        public LoginForm(string userName, bool showLoginSucceededDialog)
          : this(new LoginParams { UserName = userName, ShowLoginSucceededDialog = showLoginSucceededDialog })
        {
        }

        public LoginForm(ILoginParams loginParams)
        {
            _loginParams = loginParams;
            _useDefaultPreference = true;

            InitializeComponent();
            // Must follow InitializeComponent, which sets AutoSizeItemHeight to false.
            usersComboBox.AutoSizeItemHeight = true;

            // The resource name is built from the entry assembly's name, so an entry assembly
            // named App loads App.res.UsernameIcon.png.
            if (pictureCF1 != null)
                pictureCF1.LoadSystemImage(System.Reflection.Assembly.GetEntryAssembly().GetName().Name + ".res.UsernameIcon.png");

            ApplyTexts();

            this.CenterOnScreen();

            // Throws ApplicationException when no ISecurityServiceCF is registered, so the form
            // cannot be built without one.
            InitializePreferences();
            // The combo box is the default name input, and the edit box appears only through the
            // header toggle or a preset name.
            userEditBox.Visible = false;

            // A preset name overrides the default layout by hiding the combo box and showing the
            // name in a read-only, disabled edit box.
            if (!string.IsNullOrEmpty(_loginParams.UserName))
            {
                _useDefaultPreference = false;
                _oldUserName = _loginParams.UserName;
                userEditBox.Text = _oldUserName;
                userEditBox.ReadOnly = true;
                usersComboBox.Visible = false;
                userEditBox.Visible = true;
                userEditBox.Enabled = false;
            }
        }
        #endregion

        #region Control Methods
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
            CloseKeyboard();
        }

        /// <summary>
        /// Does nothing when a preset name is in use or when the user counts match. Otherwise it
        /// swaps which name input is visible and invalidates the form so the swap is repainted.
        /// </summary>
        private void ChangeVisibility()
        {
            if (!_useDefaultPreference)
                return;

            if (!_multipleVisibleControls)
                return;

            userEditBox.Visible = !userEditBox.Visible;
            usersComboBox.Visible = !usersComboBox.Visible;
            Invalidate();
        }

        private void HeaderLabelClick(object sender, System.EventArgs e)
        {
            ChangeVisibility();
        }

        private void ApplyTexts()
        {
            // Each string is read for the English culture from the form's resources and then
            // passed through GetTranslation.
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LoginForm));

            cancelButton.Text = resources.GetString("cancelButton.Text", MultiLanguageCFExtension.EnglishCulture).GetTranslation();
            okButton.Text = resources.GetString("okButton.Text", MultiLanguageCFExtension.EnglishCulture).GetTranslation();
            passwordLabel.Text = resources.GetString("passwordLabel.Text", MultiLanguageCFExtension.EnglishCulture).GetTranslation();
            userComboLabel.Text = resources.GetString("userComboLabel.Text", MultiLanguageCFExtension.EnglishCulture).GetTranslation();
            headerLabel.Text = resources.GetString("headerTextBox.Text", MultiLanguageCFExtension.EnglishCulture).GetTranslation();

            this.ApplyResourcesOnForm();
        }

        /// <summary>
        /// Texts are reapplied before the base class runs its own language handling.
        /// </summary>
        protected override void ApplyLanguage()
        {
            ApplyTexts();
            base.ApplyLanguage();
        }
        protected override Peldevio.ApplicationFramework.Controls.Controls.FontObject HeaderObject
        {
            get { return headerLabel; }
        }

        #endregion

        #region Public and protected
        /// <summary>
        /// Gets security service
        /// </summary>
        protected ISecurityServiceCF SecurityService
        {
            // Resolved from the service container on every access rather than cached, so one login
            // attempt may query the container several times.
            get { return Core.Api.Service.ServiceContainerCF.GetService<ISecurityServiceCF>(); }
        }

        /// <summary>
        /// Logins
        /// </summary>
        protected void Login()
        {
            // With no security service, Login returns without touching DialogResult, so the dialog
            // stays open.
            if (SecurityService == null)
                return;

            Login(Username, Password);
        }

        /// <summary>
        /// Logins
        /// </summary>
        protected void Login(string username, string password)
        {
            // Only a true result sets OK and closes the form. On false the form stays open for
            // another attempt.
            if (SecurityService.LoginUser(username, password, _loginParams.ShowLoginSucceededDialog, _loginParams.ShowLoginFailedDialog))
            {
                DialogResult = System.Windows.Forms.DialogResult.OK;
                Close();
            }
        }

        private void InitializePreferences()
        {
            Preferences();
            // Sets the default result so that closing the dialog without a successful login
            // reports Cancel.
            DialogResult = System.Windows.Forms.DialogResult.Cancel;
            SetDataSources();
            // Must run after Preferences, because it subscribes the header click only when
            // _multipleVisibleControls is already set.
            SetDefaultPreferences();
        }

        private void cancelButton_Click(object sender, System.EventArgs e)
        {
            DialogResult = System.Windows.Forms.DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// Gets the MessageBoxService implementation
        /// </summary>
        public IMessageBoxServiceCF MessageBoxService
        {
            get
            {
                // Cached once found, and a null result is looked up again on the next access.
                if (_messageBoxService == null)
                    _messageBoxService = Core.Api.Service.ServiceContainerCF.GetService<IMessageBoxServiceCF>();

                return _messageBoxService;
            }
        }

        public string Username
        {
            get
            {
                // Precedence runs from the preset name, to the edit box while it is showing, to
                // the combo box text.
                if (!UseDefaultPreference)
                    return _oldUserName;

                if (userEditBox.Visible)
                    return userEditBox.Text;

                return usersComboBox.Text;
            }
        }

        public string Password
        {
            get { return passwordTextBoxCF.Password; }
        }

        private void Preferences()
        {
            if (SecurityService == null)
                throw new System.ApplicationException("NotLoadedSecurityServiceException");

            // For example, 5 users with 3 visible gives true, while equal counts give false and
            // leave the header toggle disabled.
            _multipleVisibleControls = !SecurityService.Users.Count.Equals(SecurityService.VisibleUsers.Count);
        }

        private void SetDataSources()
        {
            if (SecurityService == null)
                throw new System.ApplicationException("NotLoadedSecurityServiceException");

            // Emergency users are left out of the combo box even when they are visible.
            List<string> visibleUserNames = SecurityService.VisibleUsers.Where(x => !x.IsEmergencyUser)
                .Select(x => x.Username).ToList();
            usersComboBox.SetRawTexts(visibleUserNames);
        }

        private void SetDefaultPreferences()
        {
            okButton.Click += new System.EventHandler(this.okButton_Click);
            cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
            passwordTextBoxCF.KeyDown += new KeyEventHandler(PasswordTextBoxEnterKey);
            if (_multipleVisibleControls)
            {
                headerLabel.Click += new System.EventHandler(HeaderLabelClick);
            }
        }

        /// <summary>
        /// Enter submits the login, marks the key handled and closes the keyboard, and other keys
        /// pass through untouched.
        /// </summary>
        private void PasswordTextBoxEnterKey(object sender, KeyEventArgs e)
        {
            if (e.KeyCode != Keys.Enter)
                return;

            Login();
            e.Handled = true;
            CloseKeyboard();
        }

        private void okButton_Click(object sender, System.EventArgs e)
        {
            Login();
        }
        #endregion


        /// <summary>
        /// Creates the controls and sets their layout and look between the BeginInit/SuspendLayout
        /// and EndInit/ResumeLayout calls. Only the user combo box is added to Controls, and the
        /// other controls go into DrawingPrimitives. The AutoSizeItemHeight value of false set here
        /// is switched back on by the constructor.
        /// </summary>
        protected override void OnInitializeComponent()
        {

            #region Init
            this.components = new System.ComponentModel.Container();
            Peldevio.ApplicationFramework.Common.Dynamics.SymbolIntervalMapper cancelButtonSymbolMapper = new Peldevio.ApplicationFramework.Common.Dynamics.SymbolIntervalMapper();
            Peldevio.ApplicationFramework.Common.Dynamics.SymbolIntervalMapper okButtonSymbolMapper = new Peldevio.ApplicationFramework.Common.Dynamics.SymbolIntervalMapper();
            this.cancelButton = new Controls.Controls.Button();
            this.okButton = new Controls.Controls.Button();
            this.usersComboBox = new Peldevio.ApplicationFramework.Controls.TouchComboBox.TouchComboBoxHostCF();
            this.pictureCF1 = new Peldevio.ApplicationFramework.Controls.Symbol.PictureCF();
            this.userComboLabel = new Peldevio.ApplicationFramework.Controls.Controls.Label();
            this.passwordLabel = new Peldevio.ApplicationFramework.Controls.Controls.Label();
            this.headerLabel = new Peldevio.ApplicationFramework.Controls.Controls.Label();
            this.passwordTextBoxCF = new Peldevio.ApplicationFramework.Controls.Security.PasswordTextBoxCF();
            this.userEditBox = new Controls.Controls.TextBox();
            ((System.ComponentModel.ISupportInitialize)(this.usersComboBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cancelButton)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.okButton)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureCF1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.userComboLabel)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.passwordLabel)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.headerLabel)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.passwordTextBoxCF)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.userEditBox)).BeginInit();
            this.SuspendLayout();

            #endregion

            #region Scroll Container Properties
            // 
            // this
            // 
            this.Background = new Peldevio.ApplicationFramework.Common.Graphics.Logic.BrushCF(System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(114)))), ((int)(((byte)(188))))), System.Drawing.Color.FromArgb(((int)(((byte)(86)))), ((int)(((byte)(188)))), ((int)(((byte)(255))))), Peldevio.ApplicationFramework.Interfaces.FillDirection.Degree225);
            this.BorderStyle = Peldevio.ApplicationFramework.Interfaces.ScreenBorderStyle.ThinOutSet;
            this.ClientSize = new System.Drawing.Size(460, 210);
            this.ControlBox = false;
            // 
            // usersComboBox
            // 
            this.usersComboBox.AlternateBackground = new Peldevio.ApplicationFramework.Common.Graphics.Logic.BrushCF(System.Drawing.Color.FromArgb(((int)(((byte)(164)))), ((int)(((byte)(161)))), ((int)(((byte)(161))))), System.Drawing.Color.FromArgb(((int)(((byte)(107)))), ((int)(((byte)(107)))), ((int)(((byte)(107))))), Peldevio.ApplicationFramework.Interfaces.FillDirection.Horizontal);
            this.usersComboBox.AlternateForeground = System.Drawing.Color.FromArgb(((int)(((byte)(232)))), ((int)(((byte)(232)))), ((int)(((byte)(232)))));
            #endregion

            #region Button1
            this.cancelButton.Left = 350;
            this.cancelButton.Name = "enterButton";
            this.cancelButton.ScreenOwnerName = "";
            this.cancelButton.TextHeight = 14;
            this.cancelButton.TextValue = 0D;
            this.cancelButton.TextWidth = 91;
            this.cancelButton.Top = 162;
            this.cancelButton.Value = 0D;
            this.cancelButton.Width = 97;
            this.cancelButton.Height = 40;
            this.cancelButton.FontSizePixels = 12;
            this.cancelButton.Foreground = System.Drawing.Color.FromArgb(255, 255, 255);
            this.cancelButton.BorderThickness = new Peldevio.ApplicationFramework.Common.Graphics.Logic.ThicknessCF(1d, 1d, 1d, 1d);
            this.cancelButton.Background = new Peldevio.ApplicationFramework.Common.Graphics.Logic.BrushCF(System.Drawing.Color.FromArgb(((int)(((byte)(127)))), ((int)(((byte)(127)))), ((int)(((byte)(127))))), System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0))))), Peldevio.ApplicationFramework.Interfaces.FillDirection.Horizontal);
            this.cancelButton.BorderBrush = new Peldevio.ApplicationFramework.Common.Graphics.Logic.BrushCF(System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0))))), System.Drawing.Color.Empty, Peldevio.ApplicationFramework.Interfaces.FillDirection.Degree0);
            this.cancelButton.SymbolIntervalMapper = cancelButtonSymbolMapper;
            this.cancelButton.IndicatorMargin = null;
            #endregion

            #region Button2
            this.okButton.Left = 247;
            this.okButton.Name = "cancelButton";
            this.okButton.ScreenOwnerName = "";
            this.okButton.TextHeight = 14;
            this.okButton.TextValue = 0D;
            this.okButton.TextWidth = 91;
            this.okButton.Top = 162;
            this.okButton.Value = 0D;
            this.okButton.Width = 97;
            this.okButton.Height = 40;
            this.okButton.FontSizePixels = 12; ;
            this.okButton.Foreground = System.Drawing.Color.FromArgb(255, 255, 255);
            this.okButton.BorderThickness = new Peldevio.ApplicationFramework.Common.Graphics.Logic.ThicknessCF(1d, 1d, 1d, 1d);
            this.okButton.Background = new Peldevio.ApplicationFramework.Common.Graphics.Logic.BrushCF(System.Drawing.Color.FromArgb(((int)(((byte)(127)))), ((int)(((byte)(127)))), ((int)(((byte)(127))))), System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0))))), Peldevio.ApplicationFramework.Interfaces.FillDirection.Horizontal);
            this.okButton.BorderBrush = new Peldevio.ApplicationFramework.Common.Graphics.Logic.BrushCF(System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0))))), System.Drawing.Color.Empty, Peldevio.ApplicationFramework.Interfaces.FillDirection.Degree0);
            this.okButton.SymbolIntervalMapper = okButtonSymbolMapper;
            this.okButton.IndicatorMargin = null;
            #endregion

            #region Dynamics
            Peldevio.ApplicationFramework.Common.Dynamics.StringIntervalMapperCF dynamicStringMapper = new Common.Dynamics.StringIntervalMapperCF();
            dynamicStringMapper.DefaultValue = null;
            this.usersComboBox.IntervalMapper = dynamicStringMapper;
            #endregion

            #region Preferences
            this.usersComboBox.ArrowBoxWidth = 30;
            this.usersComboBox.AutoSizeItemHeight = false;
            this.usersComboBox.Background = new Peldevio.ApplicationFramework.Common.Graphics.Logic.BrushCF(System.Drawing.Color.White, System.Drawing.Color.FromArgb(((int)(((byte)(236)))), ((int)(((byte)(236)))), ((int)(((byte)(236))))), Peldevio.ApplicationFramework.Interfaces.FillDirection.Horizontal);
            this.usersComboBox.BorderColor = System.Drawing.SystemColors.WindowFrame;
            this.usersComboBox.BorderThickness = 1;
            this.usersComboBox.FontName = "Verdana";
            this.usersComboBox.FontSize = 16D;
            this.usersComboBox.Foreground = System.Drawing.Color.Black;
            this.usersComboBox.IsSeparatorVisible = true;
            this.usersComboBox.ItemHeight = 35;
            this.usersComboBox.Location = new System.Drawing.Point(127, 68);
            this.usersComboBox.Name = "usersComboBox";
            this.usersComboBox.ScrollBarWidth = 20;
            this.usersComboBox.SelectedBackground = new Peldevio.ApplicationFramework.Common.Graphics.Logic.BrushCF(System.Drawing.Color.FromArgb(((int)(((byte)(15)))), ((int)(((byte)(136)))), ((int)(((byte)(255))))), System.Drawing.Color.Empty, Peldevio.ApplicationFramework.Interfaces.FillDirection.Degree0);
            this.usersComboBox.SelectedForeground = System.Drawing.Color.White;
            this.usersComboBox.SeparatorColor = System.Drawing.Color.White;
            this.usersComboBox.Size = new System.Drawing.Size(321, 34);
            this.usersComboBox.TabIndex = int.MaxValue;
            this.usersComboBox.TouchScrollSensitivity = 8;

            this.pictureCF1.Left = 17;
            this.pictureCF1.Name = "pictureCF1";
            this.pictureCF1.ScreenOwnerName = "";
            this.pictureCF1.SymbolName = "UsernameIcon";
            this.pictureCF1.Top = 44;
            this.pictureCF1.Width = 91;
            this.pictureCF1.Height = 108;
            this.pictureCF1.Transparent = true;

            this.userComboLabel.Left = 122;
            this.userComboLabel.Name = "userComboLabel";
            this.userComboLabel.ScreenOwnerName = "";
            this.userComboLabel.Top = 45;
            this.userComboLabel.Width = 57;
            this.userComboLabel.FontSizePixels = 14;
            this.userComboLabel.Foreground = System.Drawing.Color.FromArgb(255, 255, 255);
            this.userComboLabel.Height = 21;

            this.passwordLabel.Left = 122;
            this.passwordLabel.Name = "passwordLabel";
            this.passwordLabel.ScreenOwnerName = "";
            this.passwordLabel.Top = 102;
            this.passwordLabel.Width = 60;
            this.passwordLabel.FontSizePixels = 14;
            this.passwordLabel.Foreground = System.Drawing.Color.FromArgb(255, 255, 255);
            this.passwordLabel.Height = 21;

            this.headerLabel.Name = "headerLabel";
            this.headerLabel.ScreenOwnerName = "";
            this.headerLabel.Top = 2;
            this.headerLabel.Width = 33;
            this.headerLabel.FontSizePixels = 22;
            this.headerLabel.Foreground = System.Drawing.Color.FromArgb(255, 255, 255);
            this.headerLabel.Height = 21;
            this.headerLabel.Left = 118;

            this.passwordTextBoxCF.Background = new Peldevio.ApplicationFramework.Common.Graphics.Logic.BrushCF(System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255))))), System.Drawing.Color.Empty, Peldevio.ApplicationFramework.Interfaces.FillDirection.Degree0);
            this.passwordTextBoxCF.BorderBrush = new Peldevio.ApplicationFramework.Common.Graphics.Logic.BrushCF(System.Drawing.Color.FromArgb(((int)(((byte)(143)))), ((int)(((byte)(164)))), ((int)(((byte)(190))))), System.Drawing.Color.Empty, Peldevio.ApplicationFramework.Interfaces.FillDirection.Degree0);
            this.passwordTextBoxCF.BorderThickness = new Peldevio.ApplicationFramework.Common.Graphics.Logic.ThicknessCF(1d, 1d, 1d, 1d);
            this.passwordTextBoxCF.Name = "passwordTextBoxCF";
            this.passwordTextBoxCF.Left = 126;
            this.passwordTextBoxCF.SelectionStart = 0;
            this.passwordTextBoxCF.SelectionLength = 0;
            this.passwordTextBoxCF.ScreenOwnerName = "";
            this.passwordTextBoxCF.FontSizePixels = 10;
            this.passwordTextBoxCF.Height = 28;
            this.passwordTextBoxCF.Width = 321;
            this.passwordTextBoxCF.Top = 123;
            this.passwordTextBoxCF.TextVerticalAlignment = "Middle";
            this.passwordTextBoxCF.IsNumeric = false;

            this.userEditBox.Background = new Peldevio.ApplicationFramework.Common.Graphics.Logic.BrushCF(System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255))))), System.Drawing.Color.Empty, Peldevio.ApplicationFramework.Interfaces.FillDirection.Degree0);
            this.userEditBox.BorderBrush = new Peldevio.ApplicationFramework.Common.Graphics.Logic.BrushCF(System.Drawing.Color.FromArgb(((int)(((byte)(143)))), ((int)(((byte)(164)))), ((int)(((byte)(190))))), System.Drawing.Color.Empty, Peldevio.ApplicationFramework.Interfaces.FillDirection.Degree0);
            this.userEditBox.BorderThickness = new Peldevio.ApplicationFramework.Common.Graphics.Logic.ThicknessCF(1d, 1d, 1d, 1d);
            this.userEditBox.Name = "userEditBox";
            this.userEditBox.Left = 126;
            this.userEditBox.ScreenOwnerName = "";
            this.userEditBox.FontSizePixels = 10;
            this.userEditBox.Height = 28;
            this.userEditBox.Top = 68;
            this.userEditBox.Width = 321;
            this.userEditBox.TextVerticalAlignment = "Middle";
            this.userEditBox.IsNumeric = false;
            #endregion

            #region Scroll Contains
            this.DrawingPrimitives.Add(this.cancelButton);
            this.DrawingPrimitives.Add(this.okButton);
            this.DrawingPrimitives.Add(this.pictureCF1);
            this.DrawingPrimitives.Add(this.userComboLabel);
            this.DrawingPrimitives.Add(this.passwordLabel);
            this.DrawingPrimitives.Add(this.headerLabel);
            this.DrawingPrimitives.Add(this.passwordTextBoxCF);
            this.DrawingPrimitives.Add(this.userEditBox);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.InstanceName = null;
            this.Location = new System.Drawing.Point(0, 0);
            this.ModalScreen = true;
            this.Name = "GreetingsLoginForm";
            this.PopupScreen = true;
            this.ScreenID = null;
            this.ScreenTitle = "";
            this.StyleName = "Style_Default";
            this.WindowState = System.Windows.Forms.FormWindowState.Normal;
            this.Controls.Add(this.usersComboBox);
            #endregion

            #region End
            ((System.ComponentModel.ISupportInitialize)(this.usersComboBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cancelButton)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.okButton)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureCF1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.userComboLabel)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.passwordLabel)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.headerLabel)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.passwordTextBoxCF)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.userEditBox)).EndInit();

            this.ResumeLayout(false);
            #endregion

        }
    }
}
