/*
 * Wraps a COM driver-update tool behind IUpdateDriverService. The constructor resolves the brand,
 * application settings and lazy IDE options from the service container, marks the tool as 3x and
 * immediately runs a driver update. Each read of UpdateDriverTool reapplies the brand registry
 * key, configuration addresses, folder, category and flag settings before handing the COM object
 * back. File and internet updates therefore run with the current brand and option values.
 */
using System;
using System.Windows.Interop;
using Core.Api.Service;
using Core.Api.Utilities;
using log4net;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interop.UpdateDriverTool;
using Peldevio.ApplicationFramework.Tools.Brand;
using Peldevio.ApplicationFramework.Tools.UpdateManager;

namespace Peldevio.ApplicationFramework.Tools.ControllerManager
{
	public class UpdateDriverService : IUpdateDriverService, IDisposable
	{
		private static readonly ILog m_Logger = LogManager.GetLogger(typeof(IUpdateDriverService));

		private IBeUpdateDriverTool7 m_IBeUpdateDriverTool7;

		private IBrandService m_brandService;
		private IApplicationSettings m_applicationSettings;
		private ILazy<IIDEOptionsService> optionsService;

		private const int APP_VERSION_OFFSET = 5;

		/// <summary>
		/// Configuration failures are logged and swallowed, so the returned object may be only
		/// partly configured. It is null if the cast to IBeUpdateDriverTool7 failed.
		/// </summary>
		public IBeUpdateDriverTool7 UpdateDriverTool
		{
			get
			{
				try
				{
					if (m_IBeUpdateDriverTool7 == null)
					{
						m_IBeUpdateDriverTool7 = new BeUpdateDriverToolClass() as IBeUpdateDriverTool7;
					}

					m_IBeUpdateDriverTool7.LocalMachineSoftwareKey = ( @"SOFTWARE\" + m_brandService.BrandName + @"\PeldevioTool\" );

					m_IBeUpdateDriverTool7.AddSearchCategory(Common.DriverCategories.PeldevioDriverCategory);
					m_IBeUpdateDriverTool7.GEN2ConfigurationFile = m_brandService.UpdateGEN2DriverWWWAddress;
					m_IBeUpdateDriverTool7.ConfigurationFile = m_brandService.UpdateDriverWWWAddress;
					m_IBeUpdateDriverTool7.InstalledDriverConfigFolder = m_applicationSettings.FolderInfo.InstalledDriverConfigFolder;
					m_IBeUpdateDriverTool7.DownloadGEN2File = 0;
					m_IBeUpdateDriverTool7.ShowOnlyBeppDrivers = 0;
					m_IBeUpdateDriverTool7.RemoveSearchCategory(Common.DriverCategories.WelderaDriverCategory);
					m_IBeUpdateDriverTool7.AllowGEN2DriverDownload = 0;
					m_IBeUpdateDriverTool7.SupportedPlatformsFlags = 54;
					m_IBeUpdateDriverTool7.ApplicationFlags = m_brandService.SupportedDrivers;
					m_IBeUpdateDriverTool7.AddSearchCategory(Common.DriverCategories.PeldevioImportModuleCategory);

					// A failure while reading the options is logged on its own and only leaves
					// certificate verification unset.
					try
					{
						// When the brand supports software updates, the user option decides;
						// otherwise verification is forced on, with Convert.ToInt32(true) giving
						// 1.
						if (BrandToolHelper.Instance.SupportsSoftwareUpdate)
						{
							m_IBeUpdateDriverTool7.EnableCertificateVerification = Convert.ToInt32(optionsService.Value.GetOption<UpdateSoftwareOptions>().EnableCertificateVerification);
						}
						else
						{
							m_IBeUpdateDriverTool7.EnableCertificateVerification = Convert.ToInt32(true);
						}
					}
					catch (Exception e)
					{
						m_Logger.Error(e.Message);
					}
				}
				catch (Exception e)
				{
					m_Logger.Error(e.Message);
				}

				return m_IBeUpdateDriverTool7;
			}
		}

		public UpdateDriverService()
		{
			m_IBeUpdateDriverTool7 = new BeUpdateDriverToolClass() as IBeUpdateDriverTool7;

			// These must resolve before the getter runs below; a null brand or settings service
			// makes the getter log an error and return an unconfigured tool.
			m_brandService = ServiceContainerCF.GetService<IBrandService>();
			m_applicationSettings = ServiceContainerCF.GetService<IApplicationSettings>();

			optionsService = ServiceContainerCF.GetServiceLazy<IIDEOptionsService>();

			// Is3x is set here, and UpdateDrivers is called through the getter so the brand
			// and folder settings are applied first.
			m_IBeUpdateDriverTool7.Is3x = 1;
			UpdateDriverTool.UpdateDrivers();

		}

		protected virtual void UpdateDriversFromFile()
		{
			// Each mention of UpdateDriverTool runs the getter, so the null check and the call
			// each reapply the full configuration.
			if (UpdateDriverTool != null)
			{
				UpdateDriverTool.UpdateDriversFromFile();
			}
		}

		protected virtual void UpdateDriversFromInternet()
		{
			if (UpdateDriverTool != null)
			{
				UpdateDriverTool.UpdateDriversFromInternet();
			}
		}

		/// <summary>
		/// Interface calls route to the protected virtual methods so that a subclass can replace
		/// the update behaviour.
		/// </summary>
		void IUpdateDriverService.UpdateDriversFromFile() => UpdateDriversFromFile();

		void IUpdateDriverService.UpdateDriversFromInternet() => UpdateDriversFromInternet();

		protected virtual void Dispose()
		{
		}

		void IDisposable.Dispose() => Dispose();
	}
}
