/*
 * Runs a three-page modal wizard that picks a domain login type (none, Active Directory domain,
 * Microsoft Entra ID or ADFS), edits that type's settings, and maps each security group to domain
 * groups before saving to the security service. The constructor builds the controls, attaches
 * handlers, fills the group table and then checks the radio that matches the stored login type,
 * whose CheckedChanged handler loads the stored values into the text boxes. Next and back buttons
 * move between pages through ShowPage, which sets the title, the visible controls and the button
 * states. Save compares the edits with the stored configuration, asks for confirmation when a user
 * is logged in, writes the type, its settings and the group mappings, and closes with OK or
 * Ignore.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Security;
using Peldevio.ApplicationFramework.Controls;
using Peldevio.ApplicationFramework.Common.MultiLanguage;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Controls.Controls;
using Peldevio.ApplicationFramework.Controls.Symbol;
using Peldevio.ApplicationFramework.Controls.TouchListBox;
using Peldevio.ApplicationFramework.Controls.Extensions;
using Peldevio.ApplicationFramework.Common.Graphics.Logic;
using Peldevio.ApplicationFramework.Common.Extensions;
using Button = Peldevio.ApplicationFramework.Controls.Controls.Button;
using GroupBox = Peldevio.ApplicationFramework.Controls.Controls.GroupBox;
using Label = Peldevio.ApplicationFramework.Controls.Controls.Label;
using RadioButton = Peldevio.ApplicationFramework.Controls.Controls.RadioButton;
using TextBox = Peldevio.ApplicationFramework.Controls.Controls.TextBox;

namespace Peldevio.ApplicationFramework.Tools.Security
{
    using Controls = Peldevio.ApplicationFramework.Controls; // Tools.Controls (the needle tools) would hide it
	using Core.Api.Service;

	public class DomainLoginConfigurationWizardForm : DialogForm
	{
		/// <summary>
		/// Pages in wizard order: Next moves Selection to Entry to Mapping, and btnConfigureAD
		/// steps back one page.
		/// </summary>
		private enum WizardPage
		{
			Selection,
			Entry,
			Mapping
		}

		private readonly ISecurityServiceCF securityService;
		private readonly IMessageBoxServiceCF messageBoxService;
		private readonly ComponentResourceManager resources;
		/// <summary>
		/// Rows of tthDomainTable, one wrapper per security group in GroupName order, shown through
		/// their "Name" member.
		/// </summary>
		private readonly BindingList<SecurityGroupWrapper> bltSecurityGroups = new BindingList<SecurityGroupWrapper>();
		/// <summary>
		/// Holds per group the domain group lists that the mapping dialog edits. IsModified and
		/// SaveServiceDomainLoginConfiguration index it with every group of securityService.Groups,
		/// which works because InitializeDomainTable fills it from that same collection.
		/// </summary>
		private readonly Dictionary<SecurityGroups, DomainLoginConfigurationSecurityGroup> securityGroups = new Dictionary<SecurityGroups, DomainLoginConfigurationSecurityGroup>();
		/// <summary>
		/// The Entra ID or ADFS configuration taken from the service when that radio is checked;
		/// the text boxes are filled from it, AdIsModified compares with it and SaveOIdc writes
		/// into it. It stays null until one of those two radios is checked.
		/// </summary>
		private IOidcProviderConfiguration backupOidcConfig;
		private IContainer components;

		private Label lblTitle;
		private TouchListBoxHostCF tthDomainTable;
		private Button btnCancel;
		private Button btnSaveName;
		private PictureCF pictureCF1;
		private Button btnNext;
		private Button btnConfigureAD;
		private Button btnDefaultRoles;
		private Label lblDomainName;
		private TextBox txtLoginDomain;
		private Label lblAuthority;
		private TextBox txtAuthority;
		private Label lblClientID;
		private TextBox txtClientID;
		private Label lblRedirectUri;
		private TextBox txtRedirectUri;
		private Label lblGroupClaim;
		private TextBox txtGroupClaimName;
		private Label lblScope;
		private TextBox txtScope;
		private GroupBox grpDomainOptions;
		private FlowLayoutPanel flpDomainOptions;
		private RadioButton radNone;
		private RadioButton radAzureAD;
		private RadioButton radRemoteADFS;
		private RadioButton radUserDomain;

		/// <summary>
		/// Page now shown; SetButtonsState and the navigation handlers switch on it.
		/// </summary>
		private WizardPage CurrentForm { get; set; }
		/// <summary>
		/// Chooses the single domain box over the OIDC boxes; every other type, None included,
		/// counts as OIDC here.
		/// </summary>
		private bool IsDomainLogin => GetCurrentDomainLoginType == DomainLoginType.ActiveDirectory;

		/// <summary>
		/// True when the chosen type differs from the stored one or, for any type but None, when
		/// the entered settings or any group's domain groups differ. Lists are sorted before
		/// comparing, so order is ignored but duplicates count: stored {"b","a"} against {"a","b"}
		/// is unchanged, {"a"} against {"a","a"} is changed.
		/// </summary>
		private bool IsModified
		{
			get
			{
				var isModified = false;
				var loginType = GetCurrentDomainLoginType;

				isModified |= securityService.DomainLoginConfiguration.DomainLoginType != loginType;

				if (loginType != DomainLoginType.None)
				{
					if (loginType == DomainLoginType.ActiveDirectory)
					{
						isModified |= DomainLoginIsModified;
					}
					else
					{
						// Both Entra ID and ADFS are compared with backupOidcConfig, which the
						// radio handler set to the chosen provider's configuration.
						isModified |= AdIsModified;
					}

					foreach (var securityGroup in securityService.Groups)
					{
						isModified |= !securityGroup.DomainGroups.OrderBy(group => group)
							.ToList()
							.SequenceEqual(securityGroups[securityGroup.Group].DomainGroups.OrderBy(group => group)
								.ToList());
					}
				}

				return isModified;
			}
		}

		private bool DomainLoginIsModified => securityService.DomainLoginConfiguration.ActiveDirectoryConfiguration.Domain !=
											  txtLoginDomain.Text;

		/// <summary>
		/// Scope takes part even for Entra ID, where txtScope stays hidden but still holds the
		/// value loaded from backupOidcConfig.
		/// </summary>
		private bool AdIsModified => backupOidcConfig.AuthorityUri != txtAuthority.Text ||
									 backupOidcConfig.Scope != txtScope.Text ||
									 backupOidcConfig.ClientID != txtClientID.Text ||
									 backupOidcConfig.RedirectUri != txtRedirectUri.Text ||
									 backupOidcConfig.GroupClaim != txtGroupClaimName.Text;

		#region Initializations

		/// <summary>
		/// InitializeComponent must run first because every later step uses the controls it
		/// creates.
		/// </summary>
		public DomainLoginConfigurationWizardForm()
		{
			InitializeComponent();
			this.CenterOnScreen();
			InitializeForm();

			securityService = ServiceContainerCF.GetService<ISecurityServiceCF>();
			messageBoxService = ServiceContainerCF.GetService<IMessageBoxServiceCF>();
			resources = new ComponentResourceManager(typeof(DomainLoginConfigurationWizardForm));

			// ShowPage needs resources, assigned above, for the title. The radios are checked only
			// after InitializeForm attached their handlers, so the CheckedChanged of the stored
			// type's radio can load its values and refresh the buttons.
			ShowPage(WizardPage.Selection);
			LoadSystemTexts();
			InitializeDomainTable();
			LoadSecurityServiceConfiguration();

			pictureCF1?.LoadSystemImage(StringResolver.Resolve("", 58016));

			RepositionForResolution();
		}

		protected override FontObject HeaderObject => lblTitle;

		/// <summary>
		/// Only the container's components are disposed here; the base class handles the rest.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				components?.Dispose();
			}

			base.Dispose(disposing);
		}

		/// <summary>
		/// All four radios share one handler, and every text box except txtScope shares
		/// TextBox_TextChanged, so editing the scope never re-checks Next.
		/// </summary>
		private void InitializeForm()
		{
			radNone.CheckedChanged += RadioButton_CheckedChanged;
			btnCancel.Click += BtnCancelSeletion_Click;
			radUserDomain.CheckedChanged += RadioButton_CheckedChanged;
			btnSaveName.Click += BtnSaveName_Click;
			txtAuthority.TextChanged += TextBox_TextChanged;
			btnConfigureAD.Click += BtnConfigureAD_Click;
			radRemoteADFS.CheckedChanged += RadioButton_CheckedChanged;
			radAzureAD.CheckedChanged += RadioButton_CheckedChanged;
			txtRedirectUri.TextChanged += TextBox_TextChanged;
			txtClientID.TextChanged += TextBox_TextChanged;
			btnNext.Click += BtnNext_Click;
			btnDefaultRoles.Click += BtnDefaultRoles_Click;
			txtLoginDomain.TextChanged += TextBox_TextChanged;
			txtGroupClaimName.TextChanged += TextBox_TextChanged;
		}

		/// <summary>
		/// Each text is looked up under the English culture and then passed through GetTranslation;
		/// ApplyResourcesOnForm runs after all of them.
		/// </summary>
		private void LoadSystemTexts()
		{
			lblTitle.Text = resources.GetString("lblTitle", MultiLanguageCFExtension.EnglishCulture).GetTranslation();

			radNone.Text = resources.GetString("radNone", MultiLanguageCFExtension.EnglishCulture).GetTranslation();
			radAzureAD.Text = resources.GetString("radAzureAD", MultiLanguageCFExtension.EnglishCulture).GetTranslation();
			radRemoteADFS.Text = resources.GetString("radRemoteADFS", MultiLanguageCFExtension.EnglishCulture).GetTranslation();

			lblClientID.Text = resources.GetString("lblClientID", MultiLanguageCFExtension.EnglishCulture).GetTranslation();
			lblDomainName.Text = resources.GetString("lblDomainName", MultiLanguageCFExtension.EnglishCulture).GetTranslation();
			lblAuthority.Text = resources.GetString("lblAuthority", MultiLanguageCFExtension.EnglishCulture).GetTranslation();
			lblRedirectUri.Text = resources.GetString("lblRedirectUri", MultiLanguageCFExtension.EnglishCulture).GetTranslation();
			lblScope.Text = resources.GetString("lblScope", MultiLanguageCFExtension.EnglishCulture).GetTranslation();
			lblGroupClaim.Text = resources.GetString("lblGroupClaim", MultiLanguageCFExtension.EnglishCulture).GetTranslation();

			btnCancel.Text = resources.GetString("btnCancel", MultiLanguageCFExtension.EnglishCulture).GetTranslation();
			btnSaveName.Text = resources.GetString("btnSaveName", MultiLanguageCFExtension.EnglishCulture).GetTranslation();
			btnNext.Text = resources.GetString("btnNext", MultiLanguageCFExtension.EnglishCulture).GetTranslation();
			btnConfigureAD.Text = resources.GetString("btnConfigureAD", MultiLanguageCFExtension.EnglishCulture).GetTranslation();
			btnDefaultRoles.Text = resources.GetString("btnDefaultRoles", MultiLanguageCFExtension.EnglishCulture).GetTranslation();

			grpDomainOptions.Text = resources.GetString(StringResolver.Resolve("", 58003), MultiLanguageCFExtension.EnglishCulture).GetTranslation();

			this.ApplyResourcesOnForm();
		}

		private void InitializeDomainTable()
		{
			// Bound list and dictionary come from the same sorted loop; two groups with the same
			// Group key would make Dictionary.Add throw.
			foreach (var group in securityService.Groups.OrderBy(group => group.GroupName))
			{
				bltSecurityGroups.Add(new SecurityGroupWrapper(group));
				securityGroups.Add(group.Group, new DomainLoginConfigurationSecurityGroup(group));
			}

			this.tthDomainTable.IsCheckedListBox = false;
			this.tthDomainTable.DataSource = this.bltSecurityGroups;
			this.tthDomainTable.DataMemberName = "Name";
		}

		#endregion

		#region Loading Methods

		/// <summary>
		/// Each radio is set by equality with the stored type, so at most one of the four ends up
		/// checked.
		/// </summary>
		private void LoadSecurityServiceConfiguration()
		{
			radNone.Checked = securityService.DomainLoginConfiguration.DomainLoginType == DomainLoginType.None;
			radAzureAD.Checked = securityService.DomainLoginConfiguration.DomainLoginType == DomainLoginType.MicrosoftEntraID;
			radRemoteADFS.Checked = securityService.DomainLoginConfiguration.DomainLoginType == DomainLoginType.ADFS;
			radUserDomain.Checked = securityService.DomainLoginConfiguration.DomainLoginType == DomainLoginType.ActiveDirectory;
		}

		private void FillOIDCTextBoxes()
		{
			txtAuthority.Text = backupOidcConfig.AuthorityUri;
			txtClientID.Text = backupOidcConfig.ClientID;
			txtRedirectUri.Text = backupOidcConfig.RedirectUri;
			txtGroupClaimName.Text = backupOidcConfig.GroupClaim;
			txtScope.Text = backupOidcConfig.Scope;
		}

		#endregion

		#region Event Handlers

		/// <summary>
		/// Entra ID, ADFS and Active Directory are tested in that order; None loads nothing.
		/// Checking a radio reloads that type's stored values, overwriting whatever was typed into
		/// those boxes before.
		/// </summary>
		private void RadioButton_CheckedChanged(object sender, EventArgs e)
		{
			#region Log In Type

			if (radAzureAD.Checked)
			{
				backupOidcConfig = securityService.DomainLoginConfiguration.MicrosoftEntraIDConfiguration;
				FillOIDCTextBoxes();
			}
			else if (radRemoteADFS.Checked)
			{
				backupOidcConfig = securityService.DomainLoginConfiguration.AdfsConfiguration;
				FillOIDCTextBoxes();
			}
			else if (radUserDomain.Checked)
			{
				txtLoginDomain.Text = securityService.DomainLoginConfiguration.ActiveDirectoryConfiguration.Domain;
			}

			#endregion

			SetButtonsState();
		}

		/// <summary>
		/// Only Next is re-evaluated; Save does not depend on the text boxes.
		/// </summary>
		private void TextBox_TextChanged(object sender, EventArgs e)
		{
			btnNext.Enabled = ValidateNextButton();
		}

		private void BtnCancelSeletion_Click(object sender, EventArgs e)
		{
			Close();
		}

		/// <summary>
		/// Nothing happens on Mapping, where SetButtonsState disables Next.
		/// </summary>
		private void BtnNext_Click(object sender, EventArgs e)
		{
			var currentPage = CurrentForm;

			if (currentPage == WizardPage.Selection)
			{
				ShowPage(WizardPage.Entry);
			}
			else if (currentPage == WizardPage.Entry)
			{
				ShowPage(WizardPage.Mapping);
			}
		}

		/// <summary>
		/// Works as Back; nothing happens on Selection, where the button is disabled.
		/// </summary>
		private void BtnConfigureAD_Click(object sender, EventArgs e)
		{
			var currentPage = CurrentForm;

			if (currentPage == WizardPage.Entry)
			{
				ShowPage(WizardPage.Selection);
			}
			else if (currentPage == WizardPage.Mapping)
			{
				ShowPage(WizardPage.Entry);
			}
		}

		/// <summary>
		/// Without a selected group row it does nothing. The dialog edits that group's entry in
		/// securityGroups, which IsModified and saving read later; its result is not checked.
		/// </summary>
		private void BtnDefaultRoles_Click(object sender, EventArgs e)
		{
			if (!(tthDomainTable.SelectedItem is SecurityGroupWrapper selected)) return;

			var adForm = new DomainGroupMappingForm(securityGroups[selected.SecurityGroup.Group]);
			adForm.ShowDialog();
		}

		/// <summary>
		/// IsModified is read once before saving, because saving writes the very values it
		/// compares. The confirmation appears only when something changed and a user is logged in;
		/// Yes is the default, and No returns with the wizard still open. OK reports a change,
		/// Ignore reports none.
		/// </summary>
		private void BtnSaveName_Click(object sender, EventArgs e)
		{
			var isModified = IsModified;
			if (isModified && CurrentUserIsAlreadyLoggedIn() &&
				messageBoxService.Show(
					resources.GetString("messProceedWarning", MultiLanguageCFExtension.EnglishCulture).GetTranslation(),
					string.Empty,
					PeldevioMessageBoxButtons.YesNo,
					PeldevioMessageBoxIcon.Information,
					PeldevioDialogResult.Yes) == PeldevioDialogResult.No)
			{
				return;
			}

			SaveServiceDomainLoginConfiguration();
			DialogResult = isModified ? DialogResult.OK : DialogResult.Ignore;
			Close();
		}

		/// <summary>
		/// A CurrentUser that is null, empty or only whitespace counts as nobody logged in.
		/// </summary>
		private bool CurrentUserIsAlreadyLoggedIn() => !string.IsNullOrWhiteSpace(securityService.CurrentUser);

		#endregion

		#region Form helper functions

		/// <summary>
		/// CurrentForm is set before the helpers because SetButtonsState switches on it.
		/// </summary>
		private void ShowPage(WizardPage page)
		{
			CurrentForm = page;

			SetTitle(page);
			SetLayout(page);
			SetButtonsState();
		}

		private void SetTitle(WizardPage page)
		{
			switch (page)
			{
				case WizardPage.Selection:
					lblTitle.Text = resources.GetString(StringResolver.Resolve("", 62730), MultiLanguageCFExtension.EnglishCulture).GetTranslation();
					break;

				case WizardPage.Entry:
					lblTitle.Text = resources.GetString(StringResolver.Resolve("", 59824), MultiLanguageCFExtension.EnglishCulture).GetTranslation();
					break;

				case WizardPage.Mapping:
					lblTitle.Text = resources.GetString(StringResolver.Resolve("", 57362), MultiLanguageCFExtension.EnglishCulture).GetTranslation();
					break;
			}
		}

		/// <summary>
		/// The Entry page shows either the domain box or the OIDC boxes, chosen by IsDomainLogin,
		/// and Scope only for ADFS. For example, Entra ID on Entry shows authority, client ID,
		/// redirect URI and group claim, but not scope.
		/// </summary>
		private void SetLayout(WizardPage showOption)
		{
			CloseKeyboard();

			grpDomainOptions.Visible = showOption == WizardPage.Selection;
			radNone.Visible = showOption == WizardPage.Selection;
			radAzureAD.Visible = showOption == WizardPage.Selection;
			radRemoteADFS.Visible = showOption == WizardPage.Selection;

			var showDomain = showOption == WizardPage.Entry && IsDomainLogin;
			var showOidc = showOption == WizardPage.Entry && !IsDomainLogin;

			lblDomainName.Visible = showDomain;
			txtLoginDomain.Visible = showDomain;

			lblAuthority.Visible = showOidc;
			txtAuthority.Visible = showOidc;
			lblClientID.Visible = showOidc;
			txtClientID.Visible = showOidc;
			lblRedirectUri.Visible = showOidc;
			txtRedirectUri.Visible = showOidc;
			lblGroupClaim.Visible = showOidc;
			txtGroupClaimName.Visible = showOidc;
			lblScope.Visible = showOidc && radRemoteADFS.Checked;
			txtScope.Visible = showOidc && radRemoteADFS.Checked;

			tthDomainTable.Visible = showOption == WizardPage.Mapping;
			btnDefaultRoles.Visible = showOption == WizardPage.Mapping;

			Invalidate();
		}

		/// <summary>
		/// Next needs a type other than None on Selection and valid input on Entry; on Mapping it
		/// is disabled and btnConfigureAD keeps its earlier state. Save is offered on Mapping or
		/// whenever None is checked, so None can be saved straight from Selection.
		/// </summary>
		private void SetButtonsState()
		{
			switch (CurrentForm)
			{
				case WizardPage.Selection:
					btnConfigureAD.Enabled = false;
					btnNext.Enabled = !radNone.Checked;
					break;

				case WizardPage.Entry:
					btnConfigureAD.Enabled = true;
					btnNext.Enabled = ValidateNextButton();
					break;

				case WizardPage.Mapping:
					btnNext.Enabled = false;
					break;
			}

			btnSaveName.Enabled = CurrentForm == WizardPage.Mapping || radNone.Checked;
			Invalidate();
		}

		/// <summary>
		/// Active Directory needs a non-blank domain. OIDC needs a non-blank client ID and group
		/// claim and absolute URIs for authority and redirect; scope is never checked. For example,
		/// an authority of "login/tenant" fails the absolute TryCreate, so Next stays disabled.
		/// </summary>
		private bool ValidateNextButton()
		{
			if (IsDomainLogin)
			{
				return !string.IsNullOrWhiteSpace(txtLoginDomain.Text);
			}

			if (string.IsNullOrWhiteSpace(txtClientID.Text) || !Uri.TryCreate(txtAuthority.Text, UriKind.Absolute, out _) ||
				!Uri.TryCreate(txtRedirectUri.Text, UriKind.Absolute, out _) ||
				string.IsNullOrWhiteSpace(txtGroupClaimName.Text))
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// When a height delta applies, the dialog grows by it, the bottom buttons and
		/// btnDefaultRoles move down by the same amount and the table stretches; otherwise nothing
		/// changes.
		/// </summary>
		private void RepositionForResolution()
		{
			if (!this.TryGetDeltaHeightForResizingDialogDependingOnScreenResolution(out var deltaHeight))
				return;

			this.Height += deltaHeight;
			this.btnCancel.Top += deltaHeight;
			this.btnNext.Top += deltaHeight;
			this.btnConfigureAD.Top += deltaHeight;
			this.tthDomainTable.Height += deltaHeight;
			this.btnDefaultRoles.Top += deltaHeight;
			this.btnSaveName.Top += deltaHeight;
		}

		private void SaveAd()
		{
			securityService.DomainLoginConfiguration.ActiveDirectoryConfiguration.Domain = txtLoginDomain.Text;
		}

		/// <summary>
		/// Writes into the provider configuration object that the radio handler fetched; it is
		/// called only for Entra ID or ADFS, when backupOidcConfig has been set.
		/// </summary>
		private void SaveOIdc()
		{
			backupOidcConfig.AuthorityUri = txtAuthority.Text;
			backupOidcConfig.RedirectUri = txtRedirectUri.Text;
			backupOidcConfig.Scope = txtScope.Text;
			backupOidcConfig.ClientID = txtClientID.Text;
			backupOidcConfig.GroupClaim = txtGroupClaimName.Text;
		}

		#endregion

		/// <summary>
		/// Priority is Entra ID, then ADFS, then Active Directory; with no radio checked the result
		/// is None.
		/// </summary>
		private DomainLoginType GetCurrentDomainLoginType
		{
			get
			{
				if (radAzureAD.Checked)
				{
					return DomainLoginType.MicrosoftEntraID;
				}
				if (radRemoteADFS.Checked)
				{
					return DomainLoginType.ADFS;
				}
				return radUserDomain.Checked ? DomainLoginType.ActiveDirectory : DomainLoginType.None;
			}
		}

		/// <summary>
		/// The type is written first and then selects what else is saved. None returns before the
		/// loop, so group mappings are saved only for the other three types, each group getting the
		/// list held in its securityGroups entry.
		/// </summary>
		private void SaveServiceDomainLoginConfiguration()
		{
			securityService.DomainLoginConfiguration.DomainLoginType = this.GetCurrentDomainLoginType;

			switch (securityService.DomainLoginConfiguration.DomainLoginType)
			{
				case DomainLoginType.MicrosoftEntraID:
				case DomainLoginType.ADFS:
					SaveOIdc();
					break;

				case DomainLoginType.ActiveDirectory:
					SaveAd();
					break;

				default:
					return;
			}

			foreach (var group in securityService.Groups)
			{
				group.DomainGroups = this.securityGroups[group.Group].DomainGroups;
			}
		}

		/// <summary>
		/// Creates every control, sets its look and position, and registers the drawn ones in
		/// DrawingPrimitives between BeginInit and EndInit. Controls of different pages share
		/// positions (the options group, the table, the authority and domain labels all sit at top
		/// 118) because SetLayout shows only the current page's set. The radios sit in a top-down
		/// flow panel inside the options group and are also registered as drawing primitives.
		/// </summary>
		protected override void OnInitializeComponent()
		{
			components = new Container();
			tthDomainTable = new TouchListBoxHostCF();
			btnCancel = new Button();
			btnSaveName = new Button();
			pictureCF1 = new PictureCF();
			lblTitle = new Label();
			btnNext = new Button();
			btnConfigureAD = new Button();
			btnDefaultRoles = new Button();
			radNone = new RadioButton();
			radAzureAD = new RadioButton();
			radRemoteADFS = new RadioButton();
			radUserDomain = new RadioButton();
			lblDomainName = new Label();
			lblAuthority = new Label();
			lblClientID = new Label();
			lblRedirectUri = new Label();
			lblScope = new Label();
			lblGroupClaim = new Label();
			txtLoginDomain = new TextBox();
			txtAuthority = new TextBox();
			txtClientID = new TextBox();
			txtRedirectUri = new TextBox();
			txtScope = new TextBox();
			txtGroupClaimName = new TextBox();
			grpDomainOptions = new GroupBox();
			flpDomainOptions = new FlowLayoutPanel();
			((ISupportInitialize)tthDomainTable).BeginInit();
			((ISupportInitialize)btnCancel).BeginInit();
			((ISupportInitialize)btnSaveName).BeginInit();
			((ISupportInitialize)radNone).BeginInit();
			((ISupportInitialize)radAzureAD).BeginInit();
			((ISupportInitialize)radRemoteADFS).BeginInit();
			((ISupportInitialize)radUserDomain).BeginInit();
			((ISupportInitialize)pictureCF1).BeginInit();
			((ISupportInitialize)lblTitle).BeginInit();
			((ISupportInitialize)btnNext).BeginInit();
			((ISupportInitialize)btnDefaultRoles).BeginInit();
			((ISupportInitialize)btnConfigureAD).BeginInit();
			((ISupportInitialize)lblDomainName).BeginInit();
			((ISupportInitialize)lblAuthority).BeginInit();
			((ISupportInitialize)lblClientID).BeginInit();
			((ISupportInitialize)lblRedirectUri).BeginInit();
			((ISupportInitialize)lblScope).BeginInit();
			((ISupportInitialize)lblGroupClaim).BeginInit();
			((ISupportInitialize)txtLoginDomain).BeginInit();
			((ISupportInitialize)txtAuthority).BeginInit();
			((ISupportInitialize)txtClientID).BeginInit();
			((ISupportInitialize)txtRedirectUri).BeginInit();
			((ISupportInitialize)txtScope).BeginInit();
			((ISupportInitialize)txtGroupClaimName).BeginInit();
			((ISupportInitialize)grpDomainOptions).BeginInit();
			SuspendLayout();

			Background = new BrushCF(Color.FromArgb(0, 114, 188), Color.FromArgb(86, 188, 255), FillDirection.TopLeftBottomRight);
			this.BorderStyle = ScreenBorderStyle.FixedSingle;
			ClientSize = new Size(425, 250);
			ControlBox = false;

			// tthDomainTable
			tthDomainTable.AlternateBackground = new BrushCF(Color.FromArgb(164, 161, 161), Color.FromArgb(107, 107, 107), FillDirection.TopBottom);
			tthDomainTable.AlternateForeground = Color.FromArgb(232, 232, 232);
			tthDomainTable.Background = new BrushCF(Color.White, Color.FromArgb(236, 236, 236), FillDirection.TopBottom);
			tthDomainTable.BorderColor = Color.White;
			tthDomainTable.BorderThickness = 1;
			tthDomainTable.FontName = StringResolver.Resolve("", 59779);
			tthDomainTable.FontSize = 18;
			tthDomainTable.Foreground = Color.Black;
			tthDomainTable.IsSeparatorVisible = true;
			tthDomainTable.ItemHeight = 30;
			tthDomainTable.Left = 10;
			tthDomainTable.Top = 118;
			tthDomainTable.Name = StringResolver.Resolve("", 58620);
			tthDomainTable.ScrollBarWidth = 20;
			tthDomainTable.SelectedBackground = new BrushCF(Color.FromArgb(15, 136, 255), Color.Empty, FillDirection.None);
			tthDomainTable.SelectedForeground = Color.White;
			tthDomainTable.SeparatorColor = Color.White;
			tthDomainTable.Width = 405;
			tthDomainTable.Height = 102;
			tthDomainTable.TouchScrollSensitivity = 8;
			Controls.Add(tthDomainTable);

			// btnCancel
			btnCancel.Background = new BrushCF(Color.FromArgb(127, 127, 127), Color.FromArgb(0, 0, 0), FillDirection.TopBottom);
			btnCancel.BorderBrush = new BrushCF(Color.FromArgb(0, 0, 0), Color.Empty, FillDirection.None);
			btnCancel.BorderThickness = new ThicknessCF(1, 1, 1, 1);
			btnCancel.FontSizePixels = 12;
			btnCancel.Foreground = Color.FromArgb(255, 255, 255);
			btnCancel.Height = 40;
			btnCancel.IndicatorMargin = null;
			btnCancel.Left = 317;
			btnCancel.Name = StringResolver.Resolve("", 61425);
			btnCancel.ScreenOwnerName = StringResolver.Resolve("", 59058);
			btnCancel.TextHeight = 14;
			btnCancel.TextValue = 0;
			btnCancel.TextWidth = 91;
			btnCancel.Top = 201;
			btnCancel.Value = 0;
			btnCancel.Width = 97;

			// btnSaveName
			btnSaveName.Background = new BrushCF(Color.FromArgb(127, 127, 127), Color.FromArgb(0, 0, 0), FillDirection.TopBottom);
			btnSaveName.BorderBrush = new BrushCF(Color.FromArgb(0, 0, 0), Color.Empty, FillDirection.None);
			btnSaveName.BorderThickness = new ThicknessCF(1, 1, 1, 1);
			btnSaveName.FontSizePixels = 12;
			btnSaveName.Foreground = Color.FromArgb(255, 255, 255);
			btnSaveName.Height = 40;
			btnSaveName.IndicatorMargin = null;
			btnSaveName.Left = 215;
			btnSaveName.Name = StringResolver.Resolve("", 60424);
			btnSaveName.ScreenOwnerName = StringResolver.Resolve("", 59058);
			btnSaveName.TextHeight = 14;
			btnSaveName.TextValue = 0;
			btnSaveName.TextWidth = 91;
			btnSaveName.Top = 201;
			btnSaveName.Value = 0;
			btnSaveName.Width = 97;

			// pictureCF1
			pictureCF1.Height = 106;
			pictureCF1.Left = 8;
			pictureCF1.Name = StringResolver.Resolve("", 60636);
			pictureCF1.ScreenOwnerName = StringResolver.Resolve("", 59058);
			pictureCF1.SymbolName = StringResolver.Resolve("", 57510);
			pictureCF1.Top = 2;
			pictureCF1.Transparent = true;
			pictureCF1.Width = 104;

			// lblTitle
			lblTitle.FontSizePixels = 22;
			lblTitle.Foreground = Color.FromArgb(255, 255, 255);
			lblTitle.Height = 21;
			lblTitle.Left = 116;
			lblTitle.Name = StringResolver.Resolve("", 63135);
			lblTitle.ScreenOwnerName = StringResolver.Resolve("", 59058);
			lblTitle.Top = 44;
			lblTitle.Width = 51;

			// btnNext
			btnNext.Background = new BrushCF(Color.FromArgb(127, 127, 127), Color.FromArgb(0, 0, 0), FillDirection.TopBottom);
			btnNext.BorderBrush = new BrushCF(Color.FromArgb(0, 0, 0), Color.Empty, FillDirection.None);
			btnNext.BorderThickness = new ThicknessCF(1, 1, 1, 1);
			btnNext.FontSizePixels = 12;
			btnNext.Foreground = Color.FromArgb(255, 255, 255);
			btnNext.Height = 40;
			btnNext.IndicatorMargin = null;
			btnNext.Left = 113;
			btnNext.Name = StringResolver.Resolve("", 57750);
			btnNext.ScreenOwnerName = StringResolver.Resolve("", 59058);
			btnNext.TextHeight = 14;
			btnNext.TextValue = 0;
			btnNext.TextWidth = 91;
			btnNext.Top = 201;
			btnNext.Value = 0;
			btnNext.Width = 97;

			// btnConfigureAD
			btnConfigureAD.Background = new BrushCF(Color.FromArgb(127, 127, 127), Color.FromArgb(0, 0, 0), FillDirection.TopBottom);
			btnConfigureAD.BorderBrush = new BrushCF(Color.FromArgb(0, 0, 0), Color.Empty, FillDirection.None);
			btnConfigureAD.BorderThickness = new ThicknessCF(1, 1, 1, 1);
			btnConfigureAD.FontSizePixels = 12;
			btnConfigureAD.Foreground = Color.FromArgb(255, 255, 255);
			btnConfigureAD.Height = 40;
			btnConfigureAD.IndicatorMargin = null;
			btnConfigureAD.Left = 11;
			btnConfigureAD.Name = StringResolver.Resolve("", 62449);
			btnConfigureAD.ScreenOwnerName = StringResolver.Resolve("", 59058);
			btnConfigureAD.TextHeight = 14;
			btnConfigureAD.TextValue = 0;
			btnConfigureAD.TextWidth = 91;
			btnConfigureAD.Top = 201;
			btnConfigureAD.Value = 0;
			btnConfigureAD.Width = 97;

			// btnDefaultRoles
			btnDefaultRoles.Background = new BrushCF(Color.FromArgb(127, 127, 127), Color.FromArgb(0, 0, 0), FillDirection.TopBottom);
			btnDefaultRoles.BorderBrush = new BrushCF(Color.FromArgb(0, 0, 0), Color.Empty, FillDirection.None);
			btnDefaultRoles.BorderThickness = new ThicknessCF(1, 1, 1, 1);
			btnDefaultRoles.FontSizePixels = 12;
			btnDefaultRoles.Foreground = Color.FromArgb(255, 255, 255);
			btnDefaultRoles.Height = 40;
			btnDefaultRoles.IndicatorMargin = null;
			btnDefaultRoles.Left = 10;
			btnDefaultRoles.Name = StringResolver.Resolve("", 58836);
			btnDefaultRoles.ScreenOwnerName = StringResolver.Resolve("", 59058);
			btnDefaultRoles.TextHeight = 14;
			btnDefaultRoles.TextValue = 0;
			btnDefaultRoles.TextWidth = 91;
			btnDefaultRoles.Top = 109;
			btnDefaultRoles.Value = 0;
			btnDefaultRoles.Width = 405;

			// lblAuthority
			lblAuthority.FontSizePixels = 14;
			lblAuthority.Foreground = Color.FromArgb(255, 255, 255);
			lblAuthority.Height = 21;
			lblAuthority.Left = 10;
			lblAuthority.Name = StringResolver.Resolve("", 61005);
			lblAuthority.ScreenOwnerName = StringResolver.Resolve("", 59058);
			lblAuthority.Top = 118;
			lblAuthority.Width = 57;

			// lblClientID
			lblClientID.FontSizePixels = 14;
			lblClientID.Foreground = Color.FromArgb(255, 255, 255);
			lblClientID.Height = 21;
			lblClientID.Left = 10;
			lblClientID.Name = StringResolver.Resolve("", 58528);
			lblClientID.ScreenOwnerName = StringResolver.Resolve("", 59058);
			lblClientID.Top = 166;
			lblClientID.Width = 57;

			// lblRedirectUri
			lblRedirectUri.FontSizePixels = 14;
			lblRedirectUri.Foreground = Color.FromArgb(255, 255, 255);
			lblRedirectUri.Height = 21;
			lblRedirectUri.Left = 10;
			lblRedirectUri.Name = StringResolver.Resolve("", 58091);
			lblRedirectUri.ScreenOwnerName = StringResolver.Resolve("", 59058);
			lblRedirectUri.Top = 214;
			lblRedirectUri.Width = 57;

			// lblScope
			lblScope.FontSizePixels = 14;
			lblScope.Foreground = Color.FromArgb(255, 255, 255);
			lblScope.Height = 21;
			lblScope.Left = 10;
			lblScope.Name = StringResolver.Resolve("", 59787);
			lblScope.ScreenOwnerName = StringResolver.Resolve("", 59058);
			lblScope.Top = 310;
			lblScope.Width = 57;

			// lblGroupClaim
			lblGroupClaim.FontSizePixels = 14;
			lblGroupClaim.Foreground = Color.FromArgb(255, 255, 255);
			lblGroupClaim.Height = 21;
			lblGroupClaim.Left = 10;
			lblGroupClaim.Name = StringResolver.Resolve("", 59614);
			lblGroupClaim.ScreenOwnerName = StringResolver.Resolve("", 59058);
			lblGroupClaim.Top = 262;
			lblGroupClaim.Width = 57;

			// txtAuthority
			txtAuthority.Background = new BrushCF(Color.FromArgb(255, 255, 255), Color.Empty, FillDirection.None);
			txtAuthority.BorderBrush = new BrushCF(Color.FromArgb(143, 164, 190), Color.Empty, FillDirection.None);
			txtAuthority.BorderThickness = new ThicknessCF(1, 1, 1, 1);
			txtAuthority.FontSizePixels = 11;
			txtAuthority.Height = 28;
			txtAuthority.IsNumeric = false;
			txtAuthority.Left = 10;
			txtAuthority.Name = StringResolver.Resolve("", 57534);
			txtAuthority.ScreenOwnerName = StringResolver.Resolve("", 59058);
			txtAuthority.TextVerticalAlignment = StringResolver.Resolve("", 61909);
			txtAuthority.Top = 139;
			txtAuthority.Width = 405;

			// txtClientID
			txtClientID.Background = new BrushCF(Color.FromArgb(255, 255, 255), Color.Empty, FillDirection.None);
			txtClientID.BorderBrush = new BrushCF(Color.FromArgb(143, 164, 190), Color.Empty, FillDirection.None);
			txtClientID.BorderThickness = new ThicknessCF(1, 1, 1, 1);
			txtClientID.FontSizePixels = 11;
			txtClientID.Height = 28;
			txtClientID.IsNumeric = false;
			txtClientID.Left = 10;
			txtClientID.Name = StringResolver.Resolve("", 59318);
			txtClientID.ScreenOwnerName = StringResolver.Resolve("", 59058);
			txtClientID.TextVerticalAlignment = StringResolver.Resolve("", 61909);
			txtClientID.Top = 187;
			txtClientID.Width = 405;

			// txtRedirectUri
			txtRedirectUri.Background = new BrushCF(Color.FromArgb(255, 255, 255), Color.Empty, FillDirection.None);
			txtRedirectUri.BorderBrush = new BrushCF(Color.FromArgb(143, 164, 190), Color.Empty, FillDirection.None);
			txtRedirectUri.BorderThickness = new ThicknessCF(1, 1, 1, 1);
			txtRedirectUri.FontSizePixels = 11;
			txtRedirectUri.Height = 28;
			txtRedirectUri.IsNumeric = false;
			txtRedirectUri.Left = 10;
			txtRedirectUri.Name = StringResolver.Resolve("", 63181);
			txtRedirectUri.ScreenOwnerName = StringResolver.Resolve("", 59058);
			txtRedirectUri.TextVerticalAlignment = StringResolver.Resolve("", 61909);
			txtRedirectUri.Top = 235;
			txtRedirectUri.Width = 405;

			// txtScope
			txtScope.Background = new BrushCF(Color.FromArgb(255, 255, 255), Color.Empty, FillDirection.None);
			txtScope.BorderBrush = new BrushCF(Color.FromArgb(143, 164, 190), Color.Empty, FillDirection.None);
			txtScope.BorderThickness = new ThicknessCF(1, 1, 1, 1);
			txtScope.FontSizePixels = 11;
			txtScope.Height = 28;
			txtScope.IsNumeric = false;
			txtScope.Left = 10;
			txtScope.Name = StringResolver.Resolve("", 63622);
			txtScope.ScreenOwnerName = StringResolver.Resolve("", 59058);
			txtScope.TextVerticalAlignment = StringResolver.Resolve("", 61909);
			txtScope.Top = 331;
			txtScope.Width = 405;

			// txtGroupClaimName
			txtGroupClaimName.Background = new BrushCF(Color.FromArgb(255, 255, 255), Color.Empty, FillDirection.None);
			txtGroupClaimName.BorderBrush = new BrushCF(Color.FromArgb(143, 164, 190), Color.Empty, FillDirection.None);
			txtGroupClaimName.BorderThickness = new ThicknessCF(1, 1, 1, 1);
			txtGroupClaimName.FontSizePixels = 11;
			txtGroupClaimName.Height = 28;
			txtGroupClaimName.IsNumeric = false;
			txtGroupClaimName.Left = 10;
			txtGroupClaimName.Name = StringResolver.Resolve("", 58742);
			txtGroupClaimName.ScreenOwnerName = StringResolver.Resolve("", 59058);
			txtGroupClaimName.TextVerticalAlignment = StringResolver.Resolve("", 61909);
			txtGroupClaimName.Top = 283;
			txtGroupClaimName.Width = 405;

			// lblDomainName
			lblDomainName.FontSizePixels = 14;
			lblDomainName.Foreground = Color.FromArgb(255, 255, 255);
			lblDomainName.Height = 21;
			lblDomainName.Left = 10;
			lblDomainName.Name = StringResolver.Resolve("", 59068);
			lblDomainName.ScreenOwnerName = StringResolver.Resolve("", 59058);
			lblDomainName.Top = 118;
			lblDomainName.Width = 57;

			// txtLoginDomain
			txtLoginDomain.Background = new BrushCF(Color.FromArgb(255, 255, 255), Color.Empty, FillDirection.None);
			txtLoginDomain.BorderBrush = new BrushCF(Color.FromArgb(143, 164, 190), Color.Empty, FillDirection.None);
			txtLoginDomain.BorderThickness = new ThicknessCF(1, 1, 1, 1);
			txtLoginDomain.FontSizePixels = 11;
			txtLoginDomain.Height = 28;
			txtLoginDomain.IsNumeric = false;
			txtLoginDomain.Left = 10;
			txtLoginDomain.Name = StringResolver.Resolve("", 62215);
			txtLoginDomain.ScreenOwnerName = StringResolver.Resolve("", 59058);
			txtLoginDomain.TextVerticalAlignment = StringResolver.Resolve("", 61909);
			txtLoginDomain.Top = 139;
			txtLoginDomain.Width = 405;

			// grpDomainOptions
			grpDomainOptions.BackColor = Color.FromArgb(0, 255, 255, 255);
			grpDomainOptions.Width = 405;
			grpDomainOptions.Height = 196;
			grpDomainOptions.FontSizePixels = 14;
			grpDomainOptions.Left = 10;
			grpDomainOptions.Name = StringResolver.Resolve("", 60686);
			grpDomainOptions.Top = 118;
			grpDomainOptions.Controls.Add(flpDomainOptions);
			Controls.Add(grpDomainOptions);

			// flpDomainOptions
			flpDomainOptions.Dock = DockStyle.Fill;
			flpDomainOptions.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
			flpDomainOptions.Name = StringResolver.Resolve("", 63048);
			flpDomainOptions.Controls.Add(radNone);
			flpDomainOptions.Controls.Add(radUserDomain);
			flpDomainOptions.Controls.Add(radAzureAD);
			flpDomainOptions.Controls.Add(radRemoteADFS);

			// radNone
			radNone.FontSizePixels = 14;
			radNone.Height = 35;
			radNone.Width = 305;
			radNone.Name = StringResolver.Resolve("", 63238);

			// radAzureAD
			radAzureAD.FontSizePixels = 14;
			radAzureAD.Height = 35;
			radAzureAD.Width = 305;
			radAzureAD.Name = StringResolver.Resolve("", 62138);

			// radRemoteADFS
			radRemoteADFS.FontSizePixels = 14;
			radRemoteADFS.Height = 35;
			radRemoteADFS.Width = 305;
			radRemoteADFS.Name = StringResolver.Resolve("", 60437);

			// radUserDomain
			radUserDomain.FontSizePixels = 14;
			radUserDomain.Height = 35;
			radUserDomain.Width = 305;
			radUserDomain.Name = StringResolver.Resolve("", 59582);

			DrawingPrimitives.Add(btnCancel);
			DrawingPrimitives.Add(btnSaveName);
			DrawingPrimitives.Add(pictureCF1);
			DrawingPrimitives.Add(lblTitle);
			DrawingPrimitives.Add(btnNext);
			DrawingPrimitives.Add(btnConfigureAD);
			DrawingPrimitives.Add(btnDefaultRoles);
			DrawingPrimitives.Add(radNone);
			DrawingPrimitives.Add(radAzureAD);
			DrawingPrimitives.Add(radRemoteADFS);
			DrawingPrimitives.Add(radUserDomain);
			DrawingPrimitives.Add(lblDomainName);
			DrawingPrimitives.Add(lblAuthority);
			DrawingPrimitives.Add(lblClientID);
			DrawingPrimitives.Add(lblRedirectUri);
			DrawingPrimitives.Add(lblScope);
			DrawingPrimitives.Add(lblGroupClaim);
			DrawingPrimitives.Add(txtLoginDomain);
			DrawingPrimitives.Add(txtAuthority);
			DrawingPrimitives.Add(txtClientID);
			DrawingPrimitives.Add(txtRedirectUri);
			DrawingPrimitives.Add(txtScope);
			DrawingPrimitives.Add(txtGroupClaimName);

			FormBorderStyle = FormBorderStyle.FixedDialog;
			InstanceName = null;
			Location = new Point(0, 0);
			ModalScreen = true;
			Name = StringResolver.Resolve("", 59058);
			PopupScreen = true;
			this.ScreenID = null;
			this.ScreenTitle = "";
			this.StyleName = StringResolver.Resolve("", 58640);
			WindowState = FormWindowState.Normal;

			((ISupportInitialize)tthDomainTable).EndInit();
			((ISupportInitialize)btnCancel).EndInit();
			((ISupportInitialize)btnSaveName).EndInit();
			((ISupportInitialize)pictureCF1).EndInit();
			((ISupportInitialize)lblTitle).EndInit();
			((ISupportInitialize)btnNext).EndInit();
			((ISupportInitialize)btnConfigureAD).EndInit();
			((ISupportInitialize)btnDefaultRoles).EndInit();
			((ISupportInitialize)radNone).EndInit();
			((ISupportInitialize)radAzureAD).EndInit();
			((ISupportInitialize)radRemoteADFS).EndInit();
			((ISupportInitialize)radUserDomain).EndInit();
			((ISupportInitialize)lblDomainName).EndInit();
			((ISupportInitialize)lblAuthority).EndInit();
			((ISupportInitialize)lblClientID).EndInit();
			((ISupportInitialize)lblRedirectUri).EndInit();
			((ISupportInitialize)lblScope).EndInit();
			((ISupportInitialize)lblGroupClaim).EndInit();
			((ISupportInitialize)txtLoginDomain).EndInit();
			((ISupportInitialize)txtAuthority).EndInit();
			((ISupportInitialize)txtClientID).EndInit();
			((ISupportInitialize)txtRedirectUri).EndInit();
			((ISupportInitialize)txtScope).EndInit();
			((ISupportInitialize)txtGroupClaimName).EndInit();
			((ISupportInitialize)grpDomainOptions).EndInit();
			ResumeLayout(false);
		}
	}
}
