/*
 * Shows the subject, thumbprint and validity period of a set of X.509 certificates in a modal
 * dialog and asks the user to trust them permanently, trust them once, or reject them. The
 * certificate constructor stores the collection, fills the translated texts and certificate
 * details, applies form resources, adapts the layout to the screen, centers the form and then
 * wires the three button handlers. Each handler sets Decision and DialogResult and closes the
 * form, so callers read Decision after the dialog returns. Dispose removes the handlers again.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Windows.Forms;
using Peldevio.ApplicationFramework.Common.Dynamics;
using Peldevio.ApplicationFramework.Common.Graphics.Logic;
using Peldevio.ApplicationFramework.Common.MultiLanguage;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Controls.Controls;
using Peldevio.ApplicationFramework.Interfaces;
using Button = Peldevio.ApplicationFramework.Controls.Controls.Button;
using Label = Peldevio.ApplicationFramework.Controls.Controls.Label;

namespace Peldevio.ApplicationFramework.Tools.OpcUaClient.CertificateHandling
{
    internal class CertificateTrustForm : DialogForm
    {
        #region Fields

        /// <summary>
        /// Assigned only by the certificate constructor; when null or empty, the details box gets
        /// an empty string.
        /// </summary>
        private readonly X509Certificate2Collection m_Certificates;
        private IContainer components;

        private Label m_Header;
        private Label m_DescriptionLabel;
        private Button m_TrustPermanentlyButton;
        private Button m_TrustOnceButton;
        private Button m_RejectButton;
        private ReadOnlyNoSelectionTextBox m_CertificateDetails;
        #endregion Fields

        #region Properties

        /// <summary>
        /// Starts as Reject, so it only changes when one of the two trust buttons is clicked.
        /// </summary>
        public CertificateTrustDecision Decision { get; private set; } = CertificateTrustDecision.Reject;

        /// <summary>
        /// Gives the DialogForm base access to the header label.
        /// </summary>
        protected override FontObject HeaderObject
        {
            get { return m_Header; }
        }

        #endregion Properties

        #region Constructors

        public CertificateTrustForm()
        {
            //this is required by the windows form designer
            InitializeComponent();
        }

        /// <summary>
        /// The collection must be stored before ApplyLanguageInternal runs, because that method
        /// builds the details text from m_Certificates.
        /// </summary>
        public CertificateTrustForm(X509Certificate2Collection certificates)
            : this()
        {
            m_Certificates = certificates;

            ApplyLanguageInternal();
            this.ApplyResourcesOnForm();
            ResizeDialogDependingOnScreenResolution();
            this.CenterOnScreen();
            HookUpEvents();
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Refreshes this form's own texts, including the rebuilt certificate details, before the
        /// base class applies its part of the language change.
        /// </summary>
        protected override void ApplyLanguage()
        {
            ApplyLanguageInternal();
            base.ApplyLanguage();
        }

        private void HookUpEvents()
        {
            m_TrustPermanentlyButton.Click += OnTrustPermanentlyButtonClick;
            m_TrustOnceButton.Click += OnTrustOnceButtonClick;
            m_RejectButton.Click += OnRejectButtonClick;
        }

        /// <summary>
        /// Each text is looked up under the English culture and then passed through GetTranslation.
        /// The three certificate labels are fed into BuildCertificateText, so a language change
        /// also rebuilds the certificate details.
        /// </summary>
        private void ApplyLanguageInternal()
        {
            var resources = new ComponentResourceManager(typeof(CertificateTrustForm));

            m_Header.Text = resources.GetString("m_Header.Text", MultiLanguageCFExtension.EnglishCulture).GetTranslation();

            m_DescriptionLabel.Text = resources.GetString("m_DescriptionLabel.Text", MultiLanguageCFExtension.EnglishCulture).GetTranslation();

            m_TrustPermanentlyButton.Text = resources.GetString("m_TrustPermanentlyButton.Text", MultiLanguageCFExtension.EnglishCulture).GetTranslation();

            m_TrustOnceButton.Text = resources.GetString("m_TrustOnceButton.Text", MultiLanguageCFExtension.EnglishCulture).GetTranslation();

            m_RejectButton.Text = resources.GetString("m_RejectButton.Text", MultiLanguageCFExtension.EnglishCulture).GetTranslation();

            var subjectLabel = resources.GetString("CertificateSubjectLabel", MultiLanguageCFExtension.EnglishCulture).GetTranslation();
            var thumbprintLabel = resources.GetString("CertificateThumbprintLabel", MultiLanguageCFExtension.EnglishCulture).GetTranslation();
            var validLabel = resources.GetString("CertificateValidLabel", MultiLanguageCFExtension.EnglishCulture).GetTranslation();

            m_CertificateDetails.Text = BuildCertificateText(m_Certificates, subjectLabel, thumbprintLabel, validLabel);

            this.ApplyResourcesOnForm();
        }

        /// <summary>
        /// First grows the dialog by the height delta, if any. The buttons move down and the
        /// details box grows by the same delta, so the buttons keep their place under the box.
        /// </summary>
        private void ResizeDialogDependingOnScreenResolution()
        {
            if (TryGetDeltaHeightForResizingDialogDependingOnScreenResolution(out var delta))
            {
                Height += delta;

                m_TrustPermanentlyButton.Top += delta;
                m_CertificateDetails.Height += delta;
                m_TrustOnceButton.Top += delta;
                m_RejectButton.Top += delta;
            }

            var screenSize = MainScreenSize;
            // On a main screen at least 540 wide, the form is widened until its client area is
            // exactly 540, e.g. a 425 client width adds 115 to Width. The 510 wide controls then
            // leave a 15 margin on each side (15 + 510 + 15 = 540). The buttons sit at 15, 186 and
            // 358 with widths 166, 167 and 167, which leaves 5 pixel gaps and a 15 pixel right
            // margin.
            if (screenSize.Width >= 540)
            {
                Width = Width + (540 - ClientSize.Width);

                m_Header.Width = 510;
                m_DescriptionLabel.Width = 510;
                m_TrustPermanentlyButton.Width = 166;
                m_TrustPermanentlyButton.Height = 40;
                m_TrustPermanentlyButton.Top += 10;
                m_TrustOnceButton.Top += 10;
                m_RejectButton.Top += 10;
                
                m_CertificateDetails.Width = 510;

                m_RejectButton.Left = 358;
                m_TrustOnceButton.Left = 186;
                m_TrustOnceButton.Width = 167;
                m_RejectButton.Width = 167;
                m_TrustOnceButton.Height = 40;
                m_RejectButton.Height = 40;
            }
        }

        /// <summary>
        /// Writes three lines per certificate (subject, thumbprint, validity range) followed by a
        /// blank line, so two certificates give eight lines. Dates use the "g" pattern of the
        /// current culture.
        /// </summary>
        private static string BuildCertificateText(X509Certificate2Collection certificates, string subjectLabel, string thumbprintLabel, string validLabel)
        {
            if (certificates == null || certificates.Count == 0)
            {
                return string.Empty;
            }

            var builder = new StringBuilder();
            foreach (var certificate in certificates)
            {
                builder.AppendLine($"{subjectLabel}: {certificate.Subject}");
                builder.AppendLine($"{thumbprintLabel}: {certificate.Thumbprint}");
                builder.AppendLine($"{validLabel}: {certificate.NotBefore.ToString("g", CultureInfo.CurrentCulture)} - {certificate.NotAfter.ToString("g", CultureInfo.CurrentCulture)}");
                builder.AppendLine();
            }

            return builder.ToString();
        }

        /// <summary>
        /// Both trust choices return DialogResult.OK. Callers must therefore check Decision to tell
        /// permanent trust apart from trust for this one time.
        /// </summary>
        private void OnTrustPermanentlyButtonClick(object sender, EventArgs e)
        {
            Decision = CertificateTrustDecision.TrustPermanently;

            DialogResult = DialogResult.OK;
            Close();
        }

        private void OnTrustOnceButtonClick(object sender, EventArgs e)
        {
            Decision = CertificateTrustDecision.TrustOnce;

            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// Only the reject path returns Cancel.
        /// </summary>
        private void OnRejectButtonClick(object sender, EventArgs e)
        {
            Decision = CertificateTrustDecision.Reject;

            DialogResult = DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Handlers and the components container are released only on an explicit Dispose call,
            // not during finalization.
            if (disposing)
            {
                UnhookEvents();

                components?.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// The null checks let this run even if a button field was never assigned.
        /// </summary>
        private void UnhookEvents()
        {
            if (m_TrustPermanentlyButton != null)
            { m_TrustPermanentlyButton.Click -= OnTrustPermanentlyButtonClick; }
            if (m_TrustOnceButton != null)
            { m_TrustOnceButton.Click -= OnTrustOnceButtonClick; }
            if (m_RejectButton != null)
            { m_RejectButton.Click -= OnRejectButtonClick; }
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        protected override void OnInitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            var m_TrustOnceButton_SymbolIntervalMapper = new SymbolIntervalMapper();
            var m_TrustPermanentlyButton_SymbolIntervalMapper = new SymbolIntervalMapper();
            var dpm_RejectButton_SymbolIntervalMapper = new SymbolIntervalMapper();
            this.m_Header = new Peldevio.ApplicationFramework.Controls.Controls.Label();
            this.m_DescriptionLabel = new Peldevio.ApplicationFramework.Controls.Controls.Label();
            this.m_TrustPermanentlyButton = new Peldevio.ApplicationFramework.Controls.Controls.Button();
            this.m_TrustOnceButton = new Peldevio.ApplicationFramework.Controls.Controls.Button();
            this.m_RejectButton = new Peldevio.ApplicationFramework.Controls.Controls.Button();
            this.m_CertificateDetails = new ReadOnlyNoSelectionTextBox();
            ((System.ComponentModel.ISupportInitialize)(this.m_Header)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_DescriptionLabel)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_TrustPermanentlyButton)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_TrustOnceButton)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_RejectButton)).BeginInit();
            this.SuspendLayout();
            //
            // m_Header
            //
            this.m_Header.FontSizePixels = 20;
            this.m_Header.Foreground = System.Drawing.Color.White;
            this.m_Header.Height = 25;
            this.m_Header.Left = 15;
            this.m_Header.Name = "m_Header";
            this.m_Header.ScreenOwnerName = "";
            this.m_Header.Top = 5;
            this.m_Header.Width = 395;
            //
            // m_DescriptionLabel
            //
            this.m_DescriptionLabel.AutoSize = false;
            this.m_DescriptionLabel.FontSizePixels = 12;
            this.m_DescriptionLabel.Foreground = Color.White;
            this.m_DescriptionLabel.Height = 50;
            this.m_DescriptionLabel.Left = 15;
            this.m_DescriptionLabel.MultiLine = true;
            this.m_DescriptionLabel.Name = "m_DescriptionLabel";
            this.m_DescriptionLabel.ScreenOwnerName = "";
            this.m_DescriptionLabel.Top = 35;
            this.m_DescriptionLabel.Width = 395;
            this.m_DescriptionLabel.WordWrap = true;
            //
            // m_TrustPermanentlyButton
            //
            this.m_TrustPermanentlyButton.Background = new Peldevio.ApplicationFramework.Common.Graphics.Logic.BrushCF(System.Drawing.Color.FromArgb(127, 127, 127), Color.FromArgb(0, 0, 0), Peldevio.ApplicationFramework.Interfaces.FillDirection.BottomToTop);
            this.m_TrustPermanentlyButton.BorderBrush = new Peldevio.ApplicationFramework.Common.Graphics.Logic.BrushCF(System.Drawing.Color.FromArgb(0, 0, 0), System.Drawing.Color.Empty, Peldevio.ApplicationFramework.Interfaces.FillDirection.Solid);
            this.m_TrustPermanentlyButton.BorderThickness = new ThicknessCF(1, 1, 1, 1);
            this.m_TrustPermanentlyButton.FontSizePixels = 11;
            this.m_TrustPermanentlyButton.Foreground = Color.White;
            this.m_TrustPermanentlyButton.Height = 55;
            this.m_TrustPermanentlyButton.IndicatorMargin = null;
            this.m_TrustPermanentlyButton.Left = 15;
            this.m_TrustPermanentlyButton.MultiLine = true;
            this.m_TrustPermanentlyButton.Name = "m_TrustPermanentlyButton";
            this.m_TrustPermanentlyButton.ScreenOwnerName = "";
            this.m_TrustPermanentlyButton.SymbolIntervalMapper = m_TrustPermanentlyButton_SymbolIntervalMapper;
            this.m_TrustPermanentlyButton.TextHeight = 14;
            this.m_TrustPermanentlyButton.TextValue = 0D;
            this.m_TrustPermanentlyButton.TextWidth = 113;
            this.m_TrustPermanentlyButton.Top = 185;
            this.m_TrustPermanentlyButton.Value = 0D;
            this.m_TrustPermanentlyButton.Width = 128;
            this.m_TrustPermanentlyButton.WordWrap = true;
            //
            // m_TrustOnceButton
            //
            this.m_TrustOnceButton.Background = new Peldevio.ApplicationFramework.Common.Graphics.Logic.BrushCF(System.Drawing.Color.FromArgb(127, 127, 127), Color.FromArgb(0, 0, 0), Peldevio.ApplicationFramework.Interfaces.FillDirection.BottomToTop);
            this.m_TrustOnceButton.BorderBrush = new Peldevio.ApplicationFramework.Common.Graphics.Logic.BrushCF(System.Drawing.Color.FromArgb(0, 0, 0), System.Drawing.Color.Empty, Peldevio.ApplicationFramework.Interfaces.FillDirection.Solid);
            this.m_TrustOnceButton.BorderThickness = new ThicknessCF(1, 1, 1, 1);
            this.m_TrustOnceButton.FontSizePixels = 11;
            this.m_TrustOnceButton.Foreground = Color.White;
            this.m_TrustOnceButton.Height = 55;
            this.m_TrustOnceButton.IndicatorMargin = null;
            this.m_TrustOnceButton.Left = 148;
            this.m_TrustOnceButton.MultiLine = true;
            this.m_TrustOnceButton.Name = "m_TrustOnceButton";
            this.m_TrustOnceButton.ScreenOwnerName = "";
            this.m_TrustOnceButton.SymbolIntervalMapper = m_TrustOnceButton_SymbolIntervalMapper;
            this.m_TrustOnceButton.TextHeight = 14;
            this.m_TrustOnceButton.TextValue = 0D;
            this.m_TrustOnceButton.TextWidth = 113;
            this.m_TrustOnceButton.Top = 185;
            this.m_TrustOnceButton.Value = 0D;
            this.m_TrustOnceButton.Width = 128;
            this.m_TrustOnceButton.WordWrap = true;
            //
            // m_RejectButton
            //
            this.m_RejectButton.Background = new Peldevio.ApplicationFramework.Common.Graphics.Logic.BrushCF(System.Drawing.Color.FromArgb(127, 127, 127), Color.FromArgb(0, 0, 0), Peldevio.ApplicationFramework.Interfaces.FillDirection.BottomToTop);
            this.m_RejectButton.BorderBrush = new Peldevio.ApplicationFramework.Common.Graphics.Logic.BrushCF(System.Drawing.Color.FromArgb(0, 0, 0), System.Drawing.Color.Empty, Peldevio.ApplicationFramework.Interfaces.FillDirection.Solid);
            this.m_RejectButton.BorderThickness = new ThicknessCF(1, 1, 1, 1);
            this.m_RejectButton.FontSizePixels = 11;
            this.m_RejectButton.Foreground = Color.White;
            this.m_RejectButton.Height = 55;
            this.m_RejectButton.IndicatorMargin = null;
            this.m_RejectButton.Left = 281;
            this.m_RejectButton.MultiLine = true;
            this.m_RejectButton.Name = "m_RejectButton";
            this.m_RejectButton.ScreenOwnerName = "";
            this.m_RejectButton.SymbolIntervalMapper = dpm_RejectButton_SymbolIntervalMapper;
            this.m_RejectButton.TextHeight = 14;
            this.m_RejectButton.TextValue = 0D;
            this.m_RejectButton.TextWidth = 114;
            this.m_RejectButton.Top = 185;
            this.m_RejectButton.Value = 0D;
            this.m_RejectButton.Width = 129;
            this.m_RejectButton.WordWrap = true;
            //
            // m_CertificateDetails
            //
            this.m_CertificateDetails.BackColor = Color.White;
            this.m_CertificateDetails.Enabled = true;
            this.m_CertificateDetails.Font = new Font("Segoe UI", 9F);
            this.m_CertificateDetails.Location = new Point(15, 90);
            this.m_CertificateDetails.Multiline = true;
            this.m_CertificateDetails.Name = "m_CertificateDetails";
            this.m_CertificateDetails.ReadOnly = true;
            this.m_CertificateDetails.ScrollBars = ScrollBars.Vertical;
            this.m_CertificateDetails.Size = new Size(395, 85);
            this.m_CertificateDetails.TabIndex = 0;
            this.m_CertificateDetails.TabStop = false;
            this.Controls.Add(this.m_CertificateDetails);
            //
            // CertificateTrustForm
            //
            this.Background = new Peldevio.ApplicationFramework.Common.Graphics.Logic.BrushCF(System.Drawing.Color.FromArgb(0, 114, 188), Color.FromArgb(86, 188, 255), Peldevio.ApplicationFramework.Interfaces.FillDirection.RightDiagonal);
            this.BorderStyle = ScreenBorderStyle.SizableToolWindow;
            this.ClientSize = new System.Drawing.Size(425, 250);
            this.ControlBox = false;
            this.DrawingPrimitives.Add(this.m_Header);
            this.DrawingPrimitives.Add(this.m_DescriptionLabel);
            this.DrawingPrimitives.Add(this.m_TrustPermanentlyButton);
            this.DrawingPrimitives.Add(this.m_TrustOnceButton);
            this.DrawingPrimitives.Add(this.m_RejectButton);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.InstanceName = null;
            this.Location = new Point(0, 0);
            this.ModalScreen = true;
            this.Name = "";
            this.PopupScreen = true;
            this.ScreenID = null;
            this.ScreenTitle = "";
            this.StyleName = "";
            this.WindowState = FormWindowState.Normal;
            ((System.ComponentModel.ISupportInitialize)(this.m_Header)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_DescriptionLabel)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_TrustPermanentlyButton)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_TrustOnceButton)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_RejectButton)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion
        #endregion Methods
    }
}
