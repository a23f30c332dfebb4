/*
 * Shows a modal popup hosting an embedded browser at the model's start address, with a cancel
 * button and, only when the model enables local users, an "or" label and a login button below it.
 * The constructor gives the model this form's Close as its close action, builds the controls,
 * grows the dialog to fit the screen and sets captions. It then routes button clicks and browser
 * navigation to the model. Cancel calls the model's Close with false and the login button calls it
 * with true.
 */
using Peldevio.ApplicationFramework.Common.Dynamics;
using Peldevio.ApplicationFramework.Common.Graphics.Logic;
using Peldevio.ApplicationFramework.Common.MultiLanguage;
using Peldevio.ApplicationFramework.Controls.Controls;
using Peldevio.ApplicationFramework.Controls.WebBrowser;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.Security;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

class OidcLoginForm : DialogForm
{
    #region Fields

    private readonly OidcLoginFormModel formModel;

    private Peldevio.ApplicationFramework.Controls.Controls.Label labelHeader;
    private WebBrowserControlCF webBrowser;
    private Peldevio.ApplicationFramework.Controls.Controls.Button buttonAutoLogin;
    private Peldevio.ApplicationFramework.Controls.Controls.Button buttonCancel;
    private Peldevio.ApplicationFramework.Controls.Controls.Label labelOr;

    #endregion

    #region Constructor

    public OidcLoginForm(OidcLoginFormModel formModel)
    {
        // The model is stored first because the control layout reads its EnableLocalUsers and
        // StartUri.
        this.formModel = formModel;
        this.formModel.CloseAction = this.Close;
        this.InitializeComponent();
        this.MakeFormResizeable();
        this.SetText();
        this.AddEventListeners();
        this.webBrowser.Navigating += this.formModel.WebBrowserNavigating;
    }

    #endregion

    #region Protected Properties

    protected override FontObject HeaderObject
    {
        get { return this.labelHeader; }
    }

    #endregion

    #region Private Methods

    private void SetText()
    {
        // Captions are looked up in the English resources and then passed through GetTranslation.
        var resources = new ComponentResourceManager(typeof(OidcLoginForm));
        this.labelHeader.Text = string.Empty;
        this.buttonAutoLogin.Text = resources.GetString(Constants.OIDButtonResource, MultiLanguageCFExtension.EnglishCulture).GetTranslation();
        this.labelOr.Text = resources.GetString(Constants.OrResource, MultiLanguageCFExtension.EnglishCulture).GetTranslation();
        this.buttonCancel.Text = resources.GetString(Constants.CancelResource, MultiLanguageCFExtension.EnglishCulture).GetTranslation();
    }

    private void MakeFormResizeable()
    {
        // The target height is the screen height capped at 650. For example, a 768-pixel screen
        // and a 400-pixel client area give a difference of 250. The browser grows by that amount
        // and the controls below it move down by the same amount.
        var heightDiff = (this.MainScreenSize.Height < 650 ? this.MainScreenSize.Height : 650) - this.ClientSize.Height;

        // A target at or below the current client height leaves the layout unchanged, so the
        // dialog never shrinks.
        if (heightDiff <= 0)
        {
            return;
        }

        this.Height += heightDiff;
        this.webBrowser.Height += heightDiff;
        this.labelOr.Top += heightDiff;
        this.buttonCancel.Top += heightDiff;
        this.buttonAutoLogin.Top += heightDiff;
    }

    private void AddEventListeners()
    {
        this.buttonAutoLogin.Click += this.ButtonAutoLoginClick;
        this.buttonCancel.Click += this.ButtonCancelClick;
    }

    private void ButtonCancelClick(object sender, EventArgs e)
    {
        this.formModel.Close(false);
    }

    private void ButtonAutoLoginClick(object sender, EventArgs e)
    {
        this.formModel.Close(true);
    }

    #endregion

    #region Windows Form Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    protected override void OnInitializeComponent()
    {
        this.labelHeader = new Peldevio.ApplicationFramework.Controls.Controls.Label();
        this.webBrowser = new Peldevio.ApplicationFramework.Controls.WebBrowser.WebBrowserControlCF();
        this.buttonAutoLogin = new Peldevio.ApplicationFramework.Controls.Controls.Button();
        this.buttonCancel = new Peldevio.ApplicationFramework.Controls.Controls.Button();
        this.labelOr = new Peldevio.ApplicationFramework.Controls.Controls.Label();
        Peldevio.ApplicationFramework.Common.Dynamics.SymbolIntervalMapper symbolIntervalMapper1 = new Peldevio.ApplicationFramework.Common.Dynamics.SymbolIntervalMapper();
        Peldevio.ApplicationFramework.Common.Dynamics.SymbolIntervalMapper symbolIntervalMapper2 = new Peldevio.ApplicationFramework.Common.Dynamics.SymbolIntervalMapper();
        ((System.ComponentModel.ISupportInitialize)(this.labelHeader)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.webBrowser)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.labelOr)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.buttonAutoLogin)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.buttonCancel)).BeginInit();
        this.SuspendLayout();
        // 
        // OidcLoginForm
        // 
        this.InstanceName = null;
        this.Location = new System.Drawing.Point(0, 0);
        this.WindowState = System.Windows.Forms.FormWindowState.Normal;
        this.ScreenTitle = "";
        this.StyleName = Constants.DefaultDialogFormColorsStyleGuidName;
        this.PopupScreen = true;
        this.ScreenID = null;
        this.ClientSize = new System.Drawing.Size(600, 400);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
        this.Background = new Peldevio.ApplicationFramework.Common.Graphics.Logic.BrushCF(System.Drawing.Color.FromArgb(0, 114, 188), System.Drawing.Color.FromArgb(86, 188, 255), Peldevio.ApplicationFramework.Interfaces.FillDirection.DiagonalForward);
        this.BorderStyle = Peldevio.ApplicationFramework.Interfaces.ScreenBorderStyle.RoundedEdge;
        this.ModalScreen = true;
        this.Name = "OidcLoginForm";
        // 
        // webBrowser
        // 
        this.webBrowser.BackColor = System.Drawing.Color.White;
        this.webBrowser.Dock = DockStyle.Fill;
        this.webBrowser.Size = new System.Drawing.Size(this.ClientSize.Width - 12, this.formModel.EnableLocalUsers ? this.ClientSize.Height - 84 : this.ClientSize.Height - 65);
        this.webBrowser.FontSize = 12;
        this.webBrowser.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
        this.webBrowser.Location = new System.Drawing.Point(6, 6);
        this.webBrowser.Name = "webBrowser";
        this.webBrowser.Address = this.formModel.StartUri;
        this.webBrowser.ShowBackButton = false;
        this.webBrowser.ShowGoButton = false;
        this.webBrowser.ShowHomeButton = false;
        this.webBrowser.ShowNextButton = false;
        this.webBrowser.AddressReadOnly = true;
        this.Controls.Add(this.webBrowser);
        if (this.formModel.EnableLocalUsers)
        {
            // 
            // labelOr
            // 
            this.labelOr.FontSizePixels = 14;
            this.labelOr.Foreground = System.Drawing.Color.FromArgb(255, 255, 255);
            this.labelOr.Height = 21;
            this.labelOr.Name = "labelOr";
            this.labelOr.ScreenOwnerName = "OidcLoginForm";
            this.labelOr.Top = this.webBrowser.Size.Height + 10;
            this.labelOr.Width = 10;
            this.labelOr.Left = this.Width / 2 - this.labelOr.Width / 2;
            this.labelOr.TextHorizontalAlignment = "Center";
            this.DrawingPrimitives.Add(this.labelOr);
            // 
            // buttonAutoLogin
            // 
            this.buttonAutoLogin.Background = new Peldevio.ApplicationFramework.Common.Graphics.Logic.BrushCF(System.Drawing.Color.FromArgb(127, 127, 127), System.Drawing.Color.FromArgb(0, 0, 0), Peldevio.ApplicationFramework.Interfaces.FillDirection.Down);
            this.buttonAutoLogin.BorderBrush = new Peldevio.ApplicationFramework.Common.Graphics.Logic.BrushCF(System.Drawing.Color.FromArgb(0, 0, 0));
            this.buttonAutoLogin.BorderThickness = new Peldevio.ApplicationFramework.Common.Graphics.Logic.ThicknessCF(1, 1, 1, 1);
            this.buttonAutoLogin.FontSizePixels = 12;
            this.buttonAutoLogin.Foreground = System.Drawing.Color.FromArgb(255, 255, 255);
            this.buttonAutoLogin.Height = 40;
            this.buttonAutoLogin.IndicatorMargin = null;
            this.buttonAutoLogin.Name = "buttonLogin";
            this.buttonAutoLogin.ScreenOwnerName = "OidcLoginForm";
            this.buttonAutoLogin.TextHeight = 14;
            this.buttonAutoLogin.TextValue = 0;
            this.buttonAutoLogin.TextWidth = 150;
            this.buttonAutoLogin.Top = this.webBrowser.Size.Height + this.labelOr.Height + 15;
            this.buttonAutoLogin.Value = 0;
            this.buttonAutoLogin.Width = 200;
            this.buttonAutoLogin.Left = this.Width / 2 - this.buttonAutoLogin.Width / 2;
            this.buttonAutoLogin.Text = "@LANG:002_MODAL_BUTTON_LOGIN";
            this.buttonAutoLogin.SymbolIntervalMapper = symbolIntervalMapper1;
            this.DrawingPrimitives.Add(this.buttonAutoLogin);
        }
        // 
        // buttonCancel
        // 
        this.buttonCancel.Background = new Peldevio.ApplicationFramework.Common.Graphics.Logic.BrushCF(System.Drawing.Color.FromArgb(127, 127, 127), System.Drawing.Color.FromArgb(0, 0, 0), Peldevio.ApplicationFramework.Interfaces.FillDirection.Down);
        this.buttonCancel.BorderBrush = new Peldevio.ApplicationFramework.Common.Graphics.Logic.BrushCF(System.Drawing.Color.FromArgb(0, 0, 0));
        this.buttonCancel.BorderThickness = new Peldevio.ApplicationFramework.Common.Graphics.Logic.ThicknessCF(1, 1, 1, 1);
        this.buttonCancel.FontSizePixels = 12;
        this.buttonCancel.Foreground = System.Drawing.Color.FromArgb(255, 255, 255);
        this.buttonCancel.Height = 40;
        this.buttonCancel.IndicatorMargin = null;
        this.buttonCancel.Name = "buttonCancel";
        this.buttonCancel.ScreenOwnerName = "OidcLoginForm";
        this.buttonCancel.TextHeight = 14;
        this.buttonCancel.TextValue = 0;
        this.buttonCancel.TextWidth = 150;
        this.buttonCancel.Top = this.webBrowser.Size.Height + (this.formModel.EnableLocalUsers ? this.labelOr.Height : 0) + 15;
        this.buttonCancel.Value = 0;
        this.buttonCancel.Width = 100;
        this.buttonCancel.Left = this.Width - this.buttonCancel.Width - 15;
        this.buttonCancel.Text = "@LANG:002_MODAL_BUTTON_CANCEL";
        this.buttonCancel.SymbolIntervalMapper = symbolIntervalMapper2;
        this.DrawingPrimitives.Add(this.buttonCancel);
        ((System.ComponentModel.ISupportInitialize)(this.labelHeader)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.webBrowser)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.labelOr)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.buttonAutoLogin)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.buttonCancel)).EndInit();
        this.ResumeLayout(false);
    }

    #endregion
} // class
