/*
 * Edits the OPC UA client settings of a data source container through observable fields for a
 * property page. Initialize copies the container's values into the observables. Validate checks
 * the URL, the login and the separator, and stores the corrected URL. Apply then writes the edited
 * values back, so it depends on a successful Validate for both the URL and a non-empty separator.
 * A callback wired in the constructor keeps the security policy in step with the message security
 * mode.
 */
using Peldevio.ApplicationFramework.Common.Data;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.OpcUaCommon;
using Peldevio.ApplicationFramework.Resources.Texts;
using System;
using System.Linq;

using Core.Api.Service;
using Core.Api.Utilities;

namespace Peldevio.ApplicationFramework.Tools.OpcUaClient.ViewModels
{
	/// <summary>
	/// 	<para><para><para>
	/// Defines the </para>OpcUaClientSettingsPropertyPageViewModel</para>
	/// </para>
	/// </summary>
	public class OpcUaClientSettingsPropertyPageViewModel
	{

		/// <summary>
		/// Set only by Initialize; it is null when the page object is not a data source container,
		/// and Validate and Apply both dereference it.
		/// </summary>
		private IDataSourceContainer dataSourceContainer;

		/// <summary>
		/// Corrected URL produced by Validate and written by Apply; it stays null until Validate
		/// has run.
		/// </summary>
		private string dataSourceContainerUrl;
		/// <summary>
		/// The message box service is resolved only when a validation error has to be shown.
		/// </summary>
		private readonly ILazy<IMessageBoxServiceIde> lazyMessageBoxServiceIde;
		/// <summary>
		/// 	<para><para><para>
		/// Initializes a new instance of the Peldevio.ApplicationFramework.Tools.OpcUaClient.ViewModels.OpcUaClientSettingsPropertyPageViewModel class.</para>
		/// 	</para>
		/// </para>
		/// </summary>
		public OpcUaClientSettingsPropertyPageViewModel()
			: this(ServiceContainerCF.GetServiceLazy<IMessageBoxServiceIde>())
		{
		}

		/// <summary>
		/// Takes the message box service as a parameter, which the parameterless constructor
		/// resolves from the service container. Text fields start as empty strings, password login
		/// starts off, and the mode starts at None.
		/// </summary>
		public OpcUaClientSettingsPropertyPageViewModel(ILazy<IMessageBoxServiceIde> messageBoxServiceIde)
		{
			this.lazyMessageBoxServiceIde = messageBoxServiceIde;
			this.Url = new Observable<string>(string.Empty);
			this.UserName = new Observable<string>(string.Empty);
			this.Password = new Observable<string>(string.Empty);
			this.UsePasswordLogin = new Observable<bool>(false);
			this.OpcUaNamespaceNameBrowseNameSeparator = new Observable<string>(string.Empty);
			this.OpcUaDefaultNamespaceName = new Observable<string>(string.Empty);
			this.OpcUaNamespaceInfos = new Observable<IOpcUaNamespaceInfos>();
			// The mode observable receives this_MessageSecurityModeChanged as its callback, which
			// couples the security policy to the chosen mode.
			this.MessageSecurityMode = new Observable<OpcUaMessageSecurityMode>(OpcUaMessageSecurityMode.None, this.this_MessageSecurityModeChanged);
			this.SecurityPolicy = new Observable<OpcUaSecurityPolicy?>();
		}

		/// <summary>
		/// 	<para><para><para>
		/// Gets the Url.</para>
		/// 	</para>
		/// </para>
		/// </summary>
		public Observable<string> Url { get; private set; }

		/// <summary>
		/// 	<para><para><para>
		/// Gets the UserName.</para>
		/// 	</para>
		/// </para>
		/// </summary>
		public Observable<string> UserName { get; private set; }

		/// <summary>
		/// 	<para><para><para>
		/// Gets the Password.</para>
		/// 	</para>
		/// </para>
		/// </summary>
		public Observable<string> Password { get; private set; }

		/// <summary>
		/// 	<para><para><para>
		/// Gets the UsePasswordLogin.</para>
		/// 	</para>
		/// </para>
		/// </summary>
		public Observable<bool> UsePasswordLogin { get; private set; }

		/// <summary>
		/// 	<para><para><para>
		/// Gets the OpcUaNamespaceNameBrowseNameSeparator.</para>
		/// 	</para>
		/// </para>
		/// </summary>
		public Observable<string> OpcUaNamespaceNameBrowseNameSeparator { get; private set; }

		/// <summary>
		/// 	<para><para><para>
		/// Gets the OpcUaDefaultNamespaceName.</para>
		/// 	</para>
		/// </para>
		/// </summary>
		public Observable<string> OpcUaDefaultNamespaceName { get; private set; }

		/// <summary>
		/// 	<para><para><para>
		/// Gets the OpcUaNamespaceInfos.</para>
		/// 	</para>
		/// </para>
		/// </summary>
		public Observable<IOpcUaNamespaceInfos> OpcUaNamespaceInfos { get; private set; }

		/// <summary>
		/// 	<para><para><para>
		/// Gets the MessageSecurityMode.</para>
		/// 	</para>
		/// </para>
		/// </summary>
		public Observable<OpcUaMessageSecurityMode> MessageSecurityMode { get; private set; }

		/// <summary>
		/// 	<para><para><para>
		/// Gets the SecurityPolicy.</para>
		/// 	</para>
		/// </para>
		/// </summary>
		public Observable<OpcUaSecurityPolicy?> SecurityPolicy { get; private set; }


		/// <summary>
		/// 	<para><para><para>
		/// Gets the DataSourceContainer.</para>
		/// 	</para>
		/// </para>
		/// </summary>
		public IDataSourceContainer DataSourceContainer
		{
			get
			{
				return this.dataSourceContainer;
			}
			// Only Initialize assigns this.
			private set
			{
				this.dataSourceContainer = value;
			}
		}

		public void Initialize(object propertyObject)
		{
			// For any other object type, as yields null, and the observables keep their
			// constructor values.
			this.DataSourceContainer = propertyObject as IDataSourceContainer;
			if (this.DataSourceContainer == null)
			{
				return;
			}

			this.Url.Value = this.DataSourceContainer.Url;
			//always show userName and password
			this.UserName.Value = this.DataSourceContainer.UserName ?? string.Empty;
			this.Password.Value = this.DataSourceContainer.Password ?? string.Empty;
			this.MessageSecurityMode.Value = this.DataSourceContainer.OpcUaMessageSecurityMode;
			// Password login counts as on when the stored user name is non-empty: "op" gives true,
			// while "" or null gives false.
			this.UsePasswordLogin.Value = !string.IsNullOrEmpty(this.DataSourceContainer.UserName);
			this.OpcUaDefaultNamespaceName.Value = this.DataSourceContainer.OpcUaDefaultNamespaceName;
			this.SecurityPolicy.Value = this.DataSourceContainer.OpcUaSecurityPolicy;
			// The container holds the separator as a char, and the page shows it as a
			// one-character string.
			this.OpcUaNamespaceNameBrowseNameSeparator.Value = this.DataSourceContainer.OpcUaNamespaceNameBrowseNameSeparator.ToString();
			// Edits go to a clone, so the container's list changes only if Apply finds a
			// difference. The cast requires the list to implement ICloneable.
			this.OpcUaNamespaceInfos.Value = ((ICloneable)this.DataSourceContainer.OpcUaNamespaceInfos).Clone() as IOpcUaNamespaceInfos;
		}

		public bool Validate()
		{
			// On success, the out parameter receives the corrected URL that Apply later writes. On
			// failure, the returned message is shown and the method returns false.
			if (!this.DataSourceContainer.ValidateAndCorrectUrl(this.Url.Value, out this.dataSourceContainerUrl, out var validationMessage))
			{
				this.lazyMessageBoxServiceIde.Value.Show(validationMessage, TextsIde.Error, PeldevioMessageBoxButtons.OK, PeldevioMessageBoxIcon.Error, PeldevioDialogResult.OK);
				return false;
			}

			// A user name is required only when password login is on; an empty password passes.
			if (this.UsePasswordLogin.Value && string.IsNullOrEmpty(this.UserName.Value))
			{
				this.lazyMessageBoxServiceIde.Value.Show(TextsIde.UserNameMustNotBeEmpty, TextsIde.Error, PeldevioMessageBoxButtons.OK, PeldevioMessageBoxIcon.Error, PeldevioDialogResult.OK);
				return false;
			}

			// Returns false without a message when the separator is empty or whitespace. This
			// check is also what keeps Apply's first-character read from failing on an empty
			// string.
			if (string.IsNullOrWhiteSpace(this.OpcUaNamespaceNameBrowseNameSeparator.Value))
			{
				return false;
			}

			return true;
		}

		public void Apply()
		{
			// Writes the URL that Validate corrected, not the raw Url.Value, so Validate must
			// succeed first.
			this.DataSourceContainer.Url = this.dataSourceContainerUrl;
			// With password login off, both credentials are cleared even if the fields hold text.
			if (this.UsePasswordLogin.Value)
			{
				this.DataSourceContainer.UserName = this.UserName.Value;
				this.DataSourceContainer.Password = this.Password.Value;
			}
			else
			{
				this.DataSourceContainer.UserName = string.Empty;
				this.DataSourceContainer.Password = string.Empty;
			}

			// The container's namespace list is replaced only when a name or URI differs;
			// otherwise its existing object is kept.
			if (!this.AreOpcUaNamespaceInfosEqual())
			{
				this.DataSourceContainer.OpcUaNamespaceInfos = this.OpcUaNamespaceInfos.Value;
			}

			// Only the first character is stored; for example, "::" is saved as ':'.
			this.DataSourceContainer.OpcUaNamespaceNameBrowseNameSeparator = this.OpcUaNamespaceNameBrowseNameSeparator.Value.ToCharArray()[0];
			this.DataSourceContainer.OpcUaMessageSecurityMode = this.MessageSecurityMode.Value;
			this.DataSourceContainer.OpcUaDefaultNamespaceName = this.OpcUaDefaultNamespaceName.Value;
			// A security policy is stored only for a mode other than None; None writes null.
			if (this.MessageSecurityMode.Value == OpcUaMessageSecurityMode.None)
			{
				this.DataSourceContainer.OpcUaSecurityPolicy = null;
			}
			else
			{
				this.DataSourceContainer.OpcUaSecurityPolicy = this.SecurityPolicy.Value;
			}
		}

		/// <summary>
		/// Compares the edited namespace list with the container's list, first by count and then by
		/// Name and Uri at each index. Because of this, a reordering counts as a change: [A,B]
		/// against [B,A] differs at index 0.
		/// </summary>
		private bool AreOpcUaNamespaceInfosEqual()
		{
			if (this.OpcUaNamespaceInfos.Value.Count != this.DataSourceContainer.OpcUaNamespaceInfos.Count)
			{
				return false;
			}

			for (int i = 0; i < this.OpcUaNamespaceInfos.Value.Count; i++)
			{
				if (this.OpcUaNamespaceInfos.Value[i].Name != this.DataSourceContainer.OpcUaNamespaceInfos[i].Name)
				{
					return false;
				}

				if (this.OpcUaNamespaceInfos.Value[i].Uri != this.DataSourceContainer.OpcUaNamespaceInfos[i].Uri)
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Choosing None clears the policy. Any other mode supplies Basic256Sha256 only when no
		/// policy is set, so a policy the user already chose is kept.
		/// </summary>
		private void this_MessageSecurityModeChanged(OpcUaMessageSecurityMode value)
		{
			if (value == OpcUaMessageSecurityMode.None)
			{
				this.SecurityPolicy.Value = null;
			}
			else
			{
				if (this.SecurityPolicy.Value == null)
				{
					this.SecurityPolicy.Value = OpcUaSecurityPolicy.Basic256Sha256;
				}
			}
		}
	}
}
