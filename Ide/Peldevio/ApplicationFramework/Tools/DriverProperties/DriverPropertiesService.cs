/*
 * Opens a driver's property dialog for a data source container and chooses the route by data
 * source type. OPC Classic in-process sources get a property sheet wrapper with help and about
 * callbacks, and OPC UA external sources are handed to IPropertySheetService. Any other type or
 * non-container object is ignored. The container shown through the wrapper is kept in a field so
 * those callbacks can act on it. The license service is resolved lazily, only when the about
 * button is used.
 */
namespace Peldevio.ApplicationFramework.Tools.DriverProperties;

using System;
using System.Runtime.CompilerServices;
using System.Windows;
using Core.Api.Service;
using Core.Api.Utilities;

using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.Brand;
using Peldevio.ApplicationFramework.Tools.Help;
using Peldevio.ApplicationFramework.Interop.DataSource;

public class DriverPropertiesService : IDriverPropertiesService, IDisposable
{
	/// <summary>
	/// Overwritten on each OPC Classic show and read by OpenHelpFile and OpenLicenseFile; it stays
	/// null until the first such show.
	/// </summary>
	private IDataSourceContainer dataSourceContainer;
	private readonly ILazy<IDriverLicenseServiceIde> driverLicenseServiceIdeLazy;

	public DriverPropertiesService()
		: this(ServiceContainerCF.GetServiceLazy<IDriverLicenseServiceIde>())
	{
	}

	private DriverPropertiesService(ILazy<IDriverLicenseServiceIde> driverLicenseServiceIdeLazy)
	{
		this.driverLicenseServiceIdeLazy = driverLicenseServiceIdeLazy;
	}

	#region IDriverPropertiesService implementation

	void IDriverPropertiesService.Show(object dataSourceContainerObject, int timeoutInMilliseconds)
	{
		this.Show(dataSourceContainerObject, timeoutInMilliseconds);
	}

	protected void Show(object dataSourceContainerObject, int timeoutInMilliseconds)
	{
		if (dataSourceContainerObject is not IDataSourceContainer dataSourceContainerObject1)
		{
			return;
		}

		if (dataSourceContainerObject1.DataSourceType == DataSourceType.DataSourceOpcClassicInprocess)
		{
			this.ShowOpcClientPropertySheet(dataSourceContainerObject1, timeoutInMilliseconds);
			return;
		}

		if (dataSourceContainerObject1.DataSourceType == DataSourceType.DataSourceOpcUaExternal)
		{
			this.ShowSimpleOpcPropertySheet(dataSourceContainerObject1);
		}
	}

	#endregion

	#region Private methods

	private void ShowOpcClientPropertySheet(IDataSourceContainer dataSourceContainer, int timeoutInMilliseconds)
	{
		if (dataSourceContainer.DriverObject == null)
		{
			return;
		}

		// This must be assigned before the sheet opens, because the help and about callbacks fire
		// while the sheet is displayed.
		this.dataSourceContainer = dataSourceContainer; // to make driver help work
		// The using block disposes the wrapper once either show call returns.
		using (var driverPropertySheet = new PropertySheetWrapper())
		{
			driverPropertySheet.Driver = dataSourceContainer.DriverObject;
			driverPropertySheet.OpenHelpFile += this.OpenHelpFile;
			driverPropertySheet.HelpDirectory = $@"{PeldevioApplicationDT.ApplicationInstallFolderPath}\{DataDesignerDT.AppHelpFolderName}";
			driverPropertySheet.DriverName = dataSourceContainer.Driver;
			driverPropertySheet.HelpFileName = DataDesignerDT.AppHelpFileName;
			// The main WPF window's handle becomes the sheet's parent window.
			var workaroundWindowHandler = Application.Current.MainWindow.GetWindowHandle();
			driverPropertySheet.EnableAboutButton = true;
			driverPropertySheet.OpenAboutFile += this.OpenLicenseFile;
			driverPropertySheet.ParentWindow = workaroundWindowHandler.ToInt32();

			if (BrandToolHelper.Instance.UseNewHelpfiles)
			{
				driverPropertySheet.UseChmFile = false;
			}

			// A positive timeout shows the sheet with ShowWithTimeout and leaves the container
			// unmarked. Zero or a negative value shows it modally and then marks the container
			// dirty.
			if (timeoutInMilliseconds > 0)
			{
				driverPropertySheet.ShowWithTimeout(timeoutInMilliseconds);
			}
			else
			{
				driverPropertySheet.ShowModal();
				dataSourceContainer.SetDirty();
			}
		}
	}

	private void OpenHelpFile()
	{
		var driverHelpService = ServiceContainerCF.GetService<IDriverHelpService>();
		// If no IDriverHelpService is registered, nothing happens.
		driverHelpService?.GetDriverHelp(this.dataSourceContainer);
	}

	private async void OpenLicenseFile()
	{
		await this.driverLicenseServiceIdeLazy.Value.DisplayLicenseFile(this.dataSourceContainer);
	}

	private void ShowSimpleOpcPropertySheet(IDataSourceContainer dataSourceContainer)
	{
		ServiceContainerCF.GetService<IPropertySheetService>().Show(dataSourceContainer);
	}

	#endregion

	#region IDispose

	/// <summary>
	/// Disposal only suppresses finalization; the explicit IDisposable member routes here so that
	/// subclasses can override it.
	/// </summary>
	protected virtual void Dispose()
	{
		GC.SuppressFinalize(this);
	}

	void IDisposable.Dispose()
	{
		this.Dispose();
	}

	#endregion
}
