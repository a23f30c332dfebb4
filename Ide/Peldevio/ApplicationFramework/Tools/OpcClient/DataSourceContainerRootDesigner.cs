/*
 * Designer for a data source container component: it reads the container through the base
 * designer's Component and passes driver-settings loading and saving on to it. When the designer
 * saves, it first writes target system information into the driver and then saves the settings.
 * For an internal OPC Classic source, SaveDriverSettingsIfNeeded reads the project's ".otcfg" file
 * and saves the settings again only when that file no longer matches the container. New data items
 * get names from the name creation service, and license updates go to a service that is resolved
 * lazily.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Peldevio.ApplicationFramework.Interfaces;
using Core.Api.Service;
using Core.Api.Utilities;

namespace Peldevio.ApplicationFramework.Tools.OpcClient
{
	public class DataSourceContainerRootDesigner : ControllerRootDesigner
	{
		/// <summary>
		/// Held lazily, so the license service is only resolved when
		/// UpdateDriverLicenseIfNeededAsync first reads Value.
		/// </summary>
		private readonly ILazy<IDriverLicenseServiceIde> driverLicenseService;

		public DataSourceContainerRootDesigner() : base(typeof(DataSourceControllerDesignerView))
		{
			driverLicenseService = ServiceContainerCF.GetServiceLazy<IDriverLicenseServiceIde>();
		}

		/// <summary>
		/// External OPC Classic and OPC UA sources count as loaded whatever the container's own
		/// IsDriverLoaded reports.
		/// </summary>
		public bool IsDriverLoaded => (DataSourceContainer.DataSourceType == DataSourceType.DataSourceOpcClassicExternal) || (DataSourceContainer.DataSourceType == DataSourceType.DataSourceOpcUaExternal) || DataSourceContainer.IsDriverLoaded;

		public void LoadDriverSettings()
		{
			DataSourceContainer.LoadDriverSettings();
		}

		public void SaveDriverSettings()
		{
			DataSourceContainer.SaveDriverSettings();
		}

		internal void SaveDriverSettingsIfNeeded()
		{
			if (DataSourceContainer.DataSource is DataSourceOpcClassicInternal internalOpcClassicSource)
			{
				string gdcFilePath = Path.Combine(internalOpcClassicSource.GetProjectPath(), DataSourceContainer.Name + ".otcfg");
				string driverConfiguration = GDCHelper.GetGenericDriverConfigFromCfgFile(gdcFilePath);
				// Saves again in three cases: a COMPLEX format whose file holds no configuration
				// text, a DISCRETE format whose file does hold some, or a differing driver type.
				if ((DataSourceContainer.DriverFormat == GenericDriverConfigs.eServerEnumConstants.COMPLEX && string.IsNullOrEmpty(driverConfiguration))
					|| (DataSourceContainer.DriverFormat == GenericDriverConfigs.eServerEnumConstants.DISCRETE && !string.IsNullOrEmpty(driverConfiguration))
					|| IsDriverTypeChanged(gdcFilePath))
				{
					DataSourceContainer.SaveDriverSettings();
				}
			}
		}

		protected override IControllerBase Controller => DataSourceContainer;

        protected override void SavingDesigner(object sender, EventArgs e)
        {
			// Target system information goes into the driver before the save, so the saved
			// settings carry it.
			DataSourceContainer.PutTargetSystemInformationToDriver();
			DataSourceContainer.SaveDriverSettings();
			base.SavingDesigner(sender, e);
		}

		protected override void ComponentRemoving(object sender, ComponentEventArgs e)
		{
			// Base removal runs first; server name and driver are then cleared only when the
			// sender is itself an IDataSourceContainer, and any exception from that clearing is
			// swallowed.
			base.ComponentRemoving(sender, e);

			try
			{
				var removeDataNode = sender as IDataSourceContainer;
				if (DataSourceContainer != null)
				{
					if (removeDataNode != null)
					{
						DataSourceContainer.ServerName = string.Empty;
						DataSourceContainer.Driver = string.Empty;
					}
				}
			}
			catch (Exception) { }
		}

        protected override IDataItemBase CreateNewDataItem<T>()
        {
            return (IDataItemBase)Activator.CreateInstance<T>();
        }

        protected override bool AddDataItem(OpcClientManager opcClientManager, IDataItemBase dataItem, string name, string itemID)
        {
            return opcClientManager.AddDataItem(dataItem, dataItem.Name, itemID);
		}

		internal override IDataItemBase CreateDataItem<T0>()
		{
			IDataItemBase dataitembase = CreateNewDataItem<T0>();
			GetDesignerHost();
			IDesignerHost designerhost = (IDesignerHost)DesignerHost;
			Peldevio.ApplicationFramework.Interfaces.INameCreationService namecreationservice = GetNameCreationService();
			// The name is created against the host's container for the DataItem type, so it is
			// picked with the components already in that container in view.
			dataitembase.Name = namecreationservice.CreateName(designerhost.Container, typeof(DataItem));
			return dataitembase;
		}

		private IDataSourceContainer DataSourceContainer
		{
			get => (IDataSourceContainer)Component;
		}

		private bool IsDriverTypeChanged(string gdcFilePath)
		{
			string ReadDriverConfigurationType(string configurationFilePath)
			{
				// Only the file's first line is matched; without a match the type is an empty
				// string.
				var regex = new Regex(@"""DriverConfigurationHolder"" type=""(?<type>.+?)""");
				using (var reader = new StreamReader(configurationFilePath))
				{
					var match = regex.Match(reader.ReadLine());
					return match.Success ? match.Groups["type"].Value : string.Empty;
				}
			}

			// Only COMPLEX formats compare types, using the second comma-separated part of each,
			// e.g. Driver "Drv, AsmA" against file type "Holder, AsmB" compares " AsmA" with "
			// AsmB" and reports a change.
			if (DataSourceContainer.DriverFormat == GenericDriverConfigs.eServerEnumConstants.COMPLEX)
			{
				var remoteType = DataSourceContainer.Driver.Split(',')[1];
				var projectType = ReadDriverConfigurationType(gdcFilePath).Split(',')[1];
				if (string.IsNullOrWhiteSpace(projectType))
				{
					return false;
				}

				return string.Equals(remoteType, projectType) ? false : true;
			}

			return false;
		}

		internal async Task UpdateDriverLicenseIfNeededAsync()
		{
			// Awaits the license service's update for this container.
			await driverLicenseService.Value.UpdateDriverLicenseIfNeededAsync(DataSourceContainer);
		}
	}
}
