/*
 * Backs a wizard page where the user picks a project data source: a controller brand and protocol,
 * a classic OPC server (local or on a remote node), or an OPC UA server URL. SetSelectedProtocol
 * pushes saved IProjectSettings into the controls, and GetSelectedProtocol writes the current
 * choice back into IProjectSettings. UpdateSupportedFunctions stores the terminal in
 * ControllerData, and SupportsOpcClassic then reads it to show or hide the classic OPC options.
 * The system generation service is built lazily. It gets a target provider that reads that same
 * ControllerData object, so it sees the terminal assigned later.
 */
namespace Peldevio.ApplicationFramework.Tools.Wizards.CreateNewProjectWizard 
{
	using System;
	using System.Linq;
	using System.CodeDom;
	using System.Windows;
	using System.Windows.Controls;
	using System.Collections.Generic;

	using Interfaces;
	using Common.Utilities;
	using Resources.Texts;
	using Core.Api.Service;
	using Core.Api.Utilities;
	using Tools.ControllerManager;
	using Tools.OpcUaClient;
	using Utilities;
	using Core.Api.Platform;
	using Core.Api.ProjectTarget;
	using Attributes;
	using System.Reflection;

	public partial class ControllerSelectionScene : Grid, IValidator
	{
		/// <summary>
		/// Wrapped in LazyWrapper, so the service and its brand and feature providers are built
		/// only on the first Value access, which comes from SupportsOpcClassic.
		/// </summary>
		private readonly ILazy<ISystemGenerationService> m_SystemGeneration;
		/// <summary>
		/// Created on the first ControllerData access and kept for the scene's lifetime; the target
		/// provider holds this same instance.
		/// </summary>
		private ControllerDataObject m_SelectedControllerData;
		private string m_OPCServersComboboxPreviewText;
		private bool m_IsValid;
		private string m_ErrorMessage;

		public ControllerSelectionScene() : this(ServiceContainerCF.GetServiceLazy<vNext.ISystemGenerationServiceSetup>())
		{
		}

		internal ControllerSelectionScene(ILazy<vNext.ISystemGenerationServiceSetup> systemGenerationService)
		{
			InitializeComponent();
			InitializeComponent_EventHandlers();

			DataContext = this;

			// ControllerData is passed when the factory runs, not here, so the provider and the
			// scene share one ControllerDataObject.
			m_SystemGeneration = new LazyWrapper<ISystemGenerationService>(() => CreateSystemGeneration(systemGenerationService));
		}

		private ISystemGenerationService CreateSystemGeneration(ILazy<vNext.ISystemGenerationServiceSetup> systemGenerationService)
		{
			return new vNext.SystemGenerationService(systemGenerationService.Value.GetBrandProvider(), systemGenerationService.Value.GetFeatureProvider(), new WizardTargetProvider(ControllerData));
		}

		public ControllerDataObject ControllerData
		{
			get
			{
				// Lazy creation guarantees callers never get null, even before any terminal is
				// set.
				if(m_SelectedControllerData == null)
				{
					m_SelectedControllerData = new ControllerDataObject();
				}
				return m_SelectedControllerData;
			}
		}

		private void InitializeComponent_EventHandlers()
		{
			m_BrandListBox.Loaded += BrandListBox_Loaded;
			m_RemoteServerRadioButton.Checked += RemoteServerRadioButton_Checked;

			m_ControllerRadiobutton.Checked += ViewSelectedChanged;
			m_LocalHostRadioButton.Checked += LocalHostRadioButton_Checked;
			m_OPCServersCombobox.DropDownOpened += m_OPCServersCombobox_DropDownOpened;
			m_ThirdPartyOPCServerRadiobutton.Checked += ViewSelectedChanged;
			m_OpcUaServerRadiobutton.Checked += OpcUaServerRadiobutton_Checked;
		}

		#region ipromisecontrollerdata implementation

		private string GetOPCServerName(IOPCServer opcserver)
		{
			// Strips a leading node name from a remote server name, ignoring case. With Node "PC1"
			// and Name PC1:"Srv.1", Substring(4, 7) skips the node plus one separator character
			// and gives "Srv.1" in quotes, and Trim gives Srv.1. A name equal to Node, or one
			// without that prefix, is returned unchanged.
			if (!string.IsNullOrEmpty(Node) && opcserver.Name.StartsWith(Node, StringComparison.CurrentCultureIgnoreCase))
			{
				if (!opcserver.Name.Equals(Node, StringComparison.CurrentCultureIgnoreCase))
				{
					return opcserver.Name.Substring(Node.Length + 1, opcserver.Name.Length - Node.Length - 1).Trim('"');
				}
			}
			return opcserver.Name;
		}

		/// <summary>
		/// Make changes to the IProjectSettings interfac
		/// </summary>
		public void GetSelectedProtocol(IProjectSettings projectSettings)
		{
			// Drivers and the OPC server name are reset first, so a choice from an earlier call
			// never survives a change of data source type.
			projectSettings.Drivers.Clear();
			projectSettings.OPCServerName = string.Empty;

			if (IsControllerSelected)
			{
				// For a controller, the OPC UA URL and node are blanked and the single selected
				// protocol becomes the only driver; SelectedProtocol is never null on this path.
				projectSettings.OpcUaUrl = string.Empty;
				projectSettings.Node = string.Empty;

				projectSettings.Drivers.Add(SelectedProtocol);
				projectSettings.DataSourceType = DataSourceType.Controller;
				return;
			}

			if (IsUaOpcServerSelected)
			{
				projectSettings.OpcUaUrl = OpcUaUrl;
				projectSettings.DataSourceType = DataSourceType.DataSourceOpcUaExternal;
			}
			else
			{
				projectSettings.DataSourceType = DataSourceType.DataSourceOpcClassicExternal;

				var supportedProtocol = SelectedOPCServer;
				if (supportedProtocol != null)
				{
					projectSettings.OPCServerName = supportedProtocol.Name;

					// For a remote node, the node is stored separately and the server name is
					// stored without its node prefix.
					if (IsRemoteServerSelected)
					{
						projectSettings.Node = Node;
						projectSettings.OPCServerName = GetOPCServerName(supportedProtocol);
					}
					else
					{
						projectSettings.OPCServerName = supportedProtocol.Name;
					}
				}

				projectSettings.Drivers.Clear();
			}
		}

		private void SetThirdPartyOPCServerSettings(IProjectSettings projectSettings)
		{
			var isNodeEmpty = string.IsNullOrEmpty(projectSettings.Node);
			m_LocalHostRadioButton.IsChecked = isNodeEmpty;
			m_RemoteServerRadioButton.IsChecked = !isNodeEmpty;

			if (isNodeEmpty)
				PopulateOPCServers();

			m_RemoteServerNodeTextbox.Text = projectSettings.Node;
			m_OPCServersCombobox.Text = projectSettings.OPCServerName;
			m_OPCServersCombobox.IsEditable = true;
		}

		private void SetOpcUaSettings(IProjectSettings projectSettings)
		{
			m_OpcUaServerUrlTextbox.Text = projectSettings.OpcUaUrl;
		}

		public void SetSelectedProtocol(IProjectSettings projectSettings)
		{
			if(projectSettings == null)
			{
				return;
			}

			// Runs before the switch so the terminal, and with it the OPC classic visibility, is
			// in place before any radio button is checked.
			UpdateSupportedFunctions(projectSettings.Terminal);

			switch (projectSettings.DataSourceType)
			{
				case DataSourceType.Controller:
					m_ControllerRadiobutton.IsChecked = true;
					if (projectSettings.Drivers.Count > 0)
					{
						var driver = projectSettings.Drivers[0];
						SelectBrand(driver.BrandName);
						// GEN2 drivers are matched in the protocol list by their initialization
						// string, and other formats by ProgId.
						SetDriversToGui((driver.DriverFormat == Interfaces.Constants.DriverFormat.GEN2) ? driver.DriverInitializationString : driver.ProgId );
					}
					break;
				case DataSourceType.DataSourceOpcClassicExternal:
					m_ThirdPartyOPCServerRadiobutton.IsChecked = true;
					SetThirdPartyOPCServerSettings(projectSettings);
					break;
				case DataSourceType.DataSourceOpcUaExternal:
					m_OpcUaServerRadiobutton.IsChecked = true;
					SetOpcUaSettings(projectSettings);
					break;
				default:
					break;
			}
		}

		private void SelectBrand(string brand)
		{
			// Matches on exact, case-sensitive BrandName; if nothing matches, the current
			// selection is left as it is.
			for (int i = 0; i < m_BrandListBox.Items.Count; i++)
			{
				BrandInfo controllerBrand = m_BrandListBox.Items[i] as BrandInfo;
				if (controllerBrand != null)
				{
					if (controllerBrand.BrandName == brand)
					{
						m_BrandListBox.SelectedItem = controllerBrand;
						return;
					}
				}
			}
		}

		public bool IsControllerSelected
		{
			// Reads IsChecked.Value, so an indeterminate (null) state would throw
			// InvalidOperationException; the same holds for the other radio-button properties
			// below.
			get { return m_ControllerRadiobutton.IsChecked.Value; }
		}
		
		public bool IsThirdPartyOPCServerSelected
		{
			get { return m_ThirdPartyOPCServerRadiobutton.IsChecked.Value; }
		}

		public string Node
		{
			get { return m_RemoteServerNodeTextbox.Text; }
		}

		public string OpcUaUrl
		{
			get { return m_OpcUaServerUrlTextbox.Text; }
			private set { m_OpcUaServerUrlTextbox.Text = value; }
		}

		private bool IsRemoteServerSelected
		{
			get { return m_RemoteServerRadioButton.IsChecked.Value; }
		}

		private bool IsUaOpcServerSelected
		{
			get { return m_OpcUaServerRadiobutton.IsChecked.Value; }
		}

		public string OPCServersComboboxPreviewText
		{
			get { return m_OPCServersComboboxPreviewText; }
			set { m_OPCServersComboboxPreviewText = value; }
		}

		public bool IsThirdPartyOPCServerSettingsValid
		{
			get
			{
				string opcServerText = string.Empty;
				if (m_OPCServersCombobox.SelectedValue != null)
				{
					opcServerText = m_OPCServersCombobox.SelectedValue.ToString();
				}

				// Without OPC classic support the settings are never valid. With it, any preview
				// text or typed combobox text is enough; otherwise only a non-null SelectedValue
				// counts.
				if (SupportsOpcClassic)
				{
					if (string.IsNullOrEmpty(OPCServersComboboxPreviewText) && string.IsNullOrEmpty(m_OPCServersCombobox.Text))
					{
						return !string.IsNullOrEmpty(opcServerText);
					}
					return true;
				}
				return false;
			}
		}

		public IOPCServer SelectedOPCServer
		{
			get
			{
				// With no list item chosen, a new OPCServer is built from the typed text, plus the
				// node text when remote is checked and an empty string for localhost.
				if (m_OPCServersCombobox.SelectedItem != null)
				{
					return m_OPCServersCombobox.SelectedItem as IOPCServer;
				}

				var remoteServer = string.Empty;
				if (IsRemoteServerSelected)
				{
					remoteServer = m_RemoteServerNodeTextbox.Text;
				}
				return new OPCServer(m_OPCServersCombobox.Text, remoteServer);
			}
		}
		/// <summary>
		/// Get the second screen (Protocol Selection) Controller data
		/// </summary>
		public IControllerProtocol SelectedProtocol
		{
			get
			{
				if (IsControllerSelected)
				{
					// Returns an empty ControllerProtocol when nothing is selected, so callers
					// adding it as a driver always get an object; it returns null only when
					// another data source is chosen.
					var selectedProtocol = m_ProtocolListBox.SelectedItem as IControllerProtocol;
					if (selectedProtocol == null)
					{
						return new ControllerProtocol();
					}
					return selectedProtocol;
				}
				return null;
			}
		}
		#endregion

		#region PopulateOPCServers

		private void PopulateOPCServers()
		{
			var remoteServer = string.Empty;
			if (IsRemoteServerSelected)
			{
				remoteServer = m_RemoteServerNodeTextbox.Text;
			}

			// The list is cleared before the lookup, so a failed or empty lookup leaves it empty
			// rather than stale.
			m_OPCServersCombobox.Items.Clear();
			using(new WaitCursor())
			{
				foreach (var opcServer in GetOPCServerList(remoteServer))
				{
					// Entries whose lower-cased name contains "opc.net" are left out of the list.
					if (!opcServer.Name.ToLower().Contains("opc.net"))
					{
						m_OPCServersCombobox.Items.Add(opcServer);
					}
				}
			}
		}

		private IList<IOPCServer> GetOPCServerList(string remoteServer)
		{
			var controllerDiscoveryService = ServiceContainerCF.GetServiceSafe<IControllerManagerService>();

			IList<IOPCServer> listOfInstalledOpcProviders = new List<IOPCServer>();
			// Returns an empty list when the service is not registered or throws
			// ArgumentException, which is shown to the user; other exception types propagate.
			if (controllerDiscoveryService != null)
			{
				try
				{
					listOfInstalledOpcProviders = controllerDiscoveryService.GetListOfInstalledOPCServers(remoteServer);
				}
				catch (ArgumentException ex)
				{
					MessageBoxService.Show(ex.Message);
				}
			}
			return listOfInstalledOpcProviders;
		}

		#endregion PopulateOPCServers

		#region Validate

		protected virtual bool IsValid
		{
			get { return m_IsValid; }
			set { m_IsValid = value; }
		}

		protected virtual string ErrorMessage
		{
			get { return m_ErrorMessage; }
			set { m_ErrorMessage = value; }
		}

		protected virtual void Validate()
		{
			// Validity is reset on each call and only the OPC UA choice is checked; every other
			// choice passes. ErrorMessage is set only on failure, so an older message stays after
			// a later success.
			IsValid = true;
			if(m_OpcUaServerRadiobutton.IsChecked == true)
			{
				string extractedUrl = "";
				string error = "";
				if (!DataSourceOpcUa.ValidateAndCorrectUrl(OpcUaUrl, out extractedUrl, out error))
				{
					ErrorMessage = error;
					IsValid = false;
				}
				else
				{
					// The corrected URL is written back to the textbox, so later reads of OpcUaUrl
					// return the corrected form.
					OpcUaUrl = extractedUrl;
				}
			}
		}

		#endregion Validate

		void IValidator.Validate()
		{
			Validate();
		}

		bool IValidator.IsValid
		{
			get
			{
				return IsValid;
			}
		}

		string IValidator.ErrorMessage
		{
			get
			{
				return ErrorMessage;
			}
			set
			{
				ErrorMessage = value;
			}
		}

		private void BrandListBox_Loaded(object sender, RoutedEventArgs e)
		{
			if (m_BrandListBox.SelectedItem != null)
			{
				m_BrandListBox.ScrollIntoView(m_BrandListBox.SelectedItem);
			}

			m_BrandListBox.Focus();
		}

		private void ViewSelectedChanged(object sender, RoutedEventArgs e)
		{
			// Shared by the controller and third-party radio buttons; it lists local servers only
			// while no remote node is entered.
			if (string.IsNullOrEmpty(Node))
			{
				PopulateOPCServers();
			}
		}

		private void RemoteServerRadioButton_Checked(object sender, RoutedEventArgs e)
		{
			// Clears the local list when switching to remote; remote servers are listed only
			// through the browse button.
			m_OPCServersCombobox.Items.Clear();
		}

		private void LocalHostRadioButton_Checked(object sender, RoutedEventArgs e)
		{
			PopulateOPCServers();
		}

		private void m_OPCServersCombobox_DropDownOpened(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// Update the GUI to reflect the supported functionalities of the current terminal.
		/// </summary>
		public void UpdateSupportedFunctions(ITerminal terminal)
		{
			if (terminal == null)
				return;

			// The terminal is stored before SupportsOpcClassic is read, because that property
			// depends on ControllerData.Terminal.
			this.ControllerData.Terminal = terminal;

			// The OPC server group and its radio button follow the terminal's OPC classic support.
			bool supportsOpcClassic = SupportsOpcClassic;
			m_OPCServerGroupbox.Visibility = supportsOpcClassic ? Visibility.Visible : Visibility.Collapsed;

			m_ThirdPartyOPCServerRadiobutton.IsEnabled = supportsOpcClassic;
		}

		[VNextGap(true, true)]
		public bool SupportsOpcClassic
		{
			get
			{
				// Returns false for a Linux platform, or when the generation service treats this
				// property as a gap. The property passes its own PropertyInfo, which carries
				// VNextGap. The first call builds the lazy service.
				if(ControllerData.Terminal.PlatformVersion == TargetPlatformVersion.Linux || m_SystemGeneration.Value.IsSubjectConsideredGap(this.GetType().GetProperty(nameof(SupportsOpcClassic))))
				{
					return false;
				}

				return true;
			}
		}

		//event handlers
		private void BrowseForRemoteServerButton_Click(object sender, RoutedEventArgs e)
		{
			FolderBrowser browser = new FolderBrowser();
			browser.StartLocation = FolderBrowser.FolderID.NetworkNeighborhood;
			// A chosen network path is stored in UNC form with a leading double backslash.
			// Cancelling clears the node, so listing falls back to an empty node name.
			if (browser.ShowDialog() == System.Windows.Forms.DialogResult.OK)
			{
				if (!String.IsNullOrEmpty(browser.DirectoryPath))
				{
					m_RemoteServerNodeTextbox.Text = String.Format(@"\\{0}", browser.DirectoryPath);
				}
			}
			else
			{
				m_RemoteServerNodeTextbox.Text = String.Empty;
			}
		}

		private IMessageBoxServiceIde MessageBoxService
		{
			// Resolved from the service container on every access rather than cached.
			get { return ServiceContainerCF.GetService<IMessageBoxServiceIde>(); }
		}

		private void BrowseForRemoteOpcServerButton_Click(object sender, RoutedEventArgs e)
		{
			// The typed text is saved before PopulateOPCServers clears and refills the list, so it
			// can be matched against the new entries.
			var savedText = m_OPCServersCombobox.Text; //find keep the saved value

			PopulateOPCServers();
			if (m_OPCServersCombobox.Items.Count == 0)
			{
				// When nothing is found, the user is told and the selection is left unset.
				MessageBoxService.Show(TextsIde.FailedToFindOPCServers, TextsIde.Information, PeldevioMessageBoxButtons.OK, PeldevioMessageBoxIcon.Information, PeldevioDialogResult.Ok);
			}
			else
			{
				// Selection is by matching the saved text against the server names. If this
				// finds no match, the first server is selected instead.
				m_OPCServersCombobox.SelectedItem = m_OPCServersCombobox.Items.OfType<IOPCServer>().FirstOrDefault(s => s.Name == savedText || GetOPCServerName(s) == savedText);
				if (m_OPCServersCombobox.SelectedIndex == -1)
				{
					m_OPCServersCombobox.SelectedIndex = 0;
				}
			}
		}

		#region Event Handling
		#region RadioBox Events

		private void OpcUaServerRadiobutton_Checked(object sender, System.Windows.RoutedEventArgs e)
		{
			// Pre-fills only the URL scheme prefix, and only when the box is empty, so an entered
			// or loaded URL is kept.
			if (string.IsNullOrEmpty(OpcUaUrl))
			{
				OpcUaUrl = "opc.tcp://";
			}
		}
		#endregion RadioBox Events
		#endregion Event Handling

		/// <summary>
		/// Gives the generation service the wizard's current platform and falls back to Windows
		/// when there is no controller data or terminal yet. The platform is read on each access,
		/// so it follows later terminal changes.
		/// </summary>
		private sealed class WizardTargetProvider : vNext.ITargetProvider
		{
			private readonly ControllerDataObject m_ControllerData;

			public WizardTargetProvider(ControllerDataObject controllerData)
			{
				m_ControllerData = controllerData;
			}

			TargetPlatform vNext.ITargetProvider.PlatformID
			{
				get { return m_ControllerData?.Terminal?.Platform ?? TargetPlatform.Windows; }
			}
		}
	}
}
