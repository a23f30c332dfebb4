/*
 * Decides the panel runtime's license status on top of LicenseServiceBase by checking design mode,
 * brand, simulation mode and then a capacity reservation. LicenseFound requests a reservation
 * sized to the larger data-item count, keeps the returned holder and subscribes StatusChanged.
 * Later pushes from the holder update the shared status field, which UpdateLicenseStatus maps onto
 * CurrentLicenseStatus and ForceDemoMode. The registry reads of the brand ID and of the highest
 * PCT version each run once, through Lazy fields.
 */
using log4net;
using Core.Api.Feature;
using Core.Api.ProjectTarget;
using Core.Api.Service;
using Core.Controls.Api.Designer;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;
using System;
using System.Windows.Forms;
using Core.Api.DI.PlatformFactory;
using Core.Api.Event;
using Core.Api.Utilities;
using Core.Api.Platform;
using Peldevio.ApplicationFramework.Interfaces.License;

namespace Peldevio.ApplicationFramework.Tools.License
{
	[PlatformFactory(typeof(LicenseService), typeof(ILicenseService), null, PlatformFactoryFlags.None)]
	[PlatformFactoryUsage(default(TargetPlatform), CpuArchitecture.All64Bit | CpuArchitecture.All32Bit)]
	public class LicenseService : LicenseServiceBase
	{
		private const int DataItemQuantityWarningBuffer = 4000;
		private const int NoLimitation = -1;
		private readonly static ILog log = LogManager.GetLogger(typeof(LicenseService));

		/// <summary>
		/// Each registry value is read on first access and cached, so this instance does not see
		/// registry changes made after that.
		/// </summary>
		private readonly Lazy<bool> isDedicatedBrand;
		private readonly Lazy<Version> highestPCT;
		private readonly ILazy<IFeatureSecurityService> featureSecurityServiceLazy;
		private readonly ILazy<IBrandService> brandServiceLazy;
		private readonly ILazy<IMessageBoxService> messageBoxServiceLazy;
		private readonly Lazy<PcPanelLicenceManager> pcPanelLicenceManagerReader;

		private ITargetService targetService;

		/// <summary>
		/// Starts at -1, which differs from any non-negative data-item count, so the first
		/// reservation check requests a holder.
		/// </summary>
		private int targetQuantity = -1;
		private ICapacityReservationStatusHolder holder;
		/// <summary>
		/// Set from the holder's initial status in LicenseFound, and after that by StatusChanged.
		/// </summary>
		private CommonLicenseStatus status;

		public LicenseService()
			: this(ServiceContainerCF.GetServiceLazy<IFeatureSecurityService>(), ServiceContainerCF.GetServiceLazy<IBrandService>(), ServiceContainerCF.GetServiceLazy<IMessageBoxService>())
		{
		}

		private LicenseService(ILazy<IFeatureSecurityService> securityService, ILazy<IBrandService> brandService, ILazy<IMessageBoxService> messageBoxService)
		{
			featureSecurityServiceLazy = securityService;
			highestPCT = new Lazy<Version>(CheckHighestPctInRegistry);
			isDedicatedBrand = new Lazy<bool>(CheckPanelBrandIdInRegistry);
			pcPanelLicenceManagerReader = new Lazy<PcPanelLicenceManager>();
			brandServiceLazy = brandService;
			messageBoxServiceLazy = messageBoxService;
		}

		protected override ILog Log
		{
			get
			{
				return log;
			}
		}

		/// <summary>
		/// Returns early when the runtime and registry versions agree; on a mismatch, control still
		/// has to pass the showWarning gate before any message box appears.
		/// </summary>
		protected virtual void CheckAndWarnForMismatchingVersion()
		{
			var targetPctMismatch = CheckTargetPctVersionComparedToHighestPctVersionInRegistry();
			if (!targetPctMismatch)
			{
				return;
			}

			var showWarning = false;
			if (!showWarning)
			{
				return;
			}

			var header = Texts.CheckAndWarnForMismatchingVersion;
			var body = Texts.CheckAndWarnForMismatchingVersionHeader;
			ShowMessageBox(header, body);
		}

		private void ShowMessageBox(string header, string body)
		{
			messageBoxServiceLazy.Value.Show(header, body, PeldevioMessageBoxButtons.OK, PeldevioMessageBoxIcon.Exclamation, PeldevioDialogResult.OK);
		}

		protected override bool IsPanelBrandIdValid()
		{
			if (base.IsPanelBrandIdValid())
			{
				return true;
			}

			return isDedicatedBrand.Value;
		}

		/// <summary>
		/// In design mode this returns false without changing any state; an unsupported brand sets
		/// the status to Invalid and still returns true.
		/// </summary>
		protected override bool LicenseFound()
		{
			var designMode = PeldevioDesignerProperties.IsInDesignMode;
			if (designMode)
			{
				return false;
			}

			var supported = IsPanelBrandIdValid();

			if (supported == false)
			{
				CurrentLicenseStatus = LicenseStatus.Invalid;
				return true;
			}

			// Simulation is always license-granted
			if (PeldevioApplication.IsInCESimulationMode)
			{
				ForceDemoMode = false;
				CurrentLicenseStatus = LicenseStatus.Valid;
				return true;
			}

			// create the winapi object for the BeDevice / BeCapReservation 
			if (pcPanelLicenceManagerReader.Value.IsBeDidDataPresent() == false)
			{
				// Without device data no reservation is requested, and the status fields keep
				// their previous values.
				return false;
			}

			try
			{
				int quantity = GetQuantityOfUnconnectedDataItems();
				// A new reservation is requested only when the quantity changes. Example: a count
				// of 120 on two calls reuses one holder, whose cached status StatusChanged may
				// have updated in between; a later count of 150 detaches the old holder and
				// requests a new one for 150.
				if (quantity != targetQuantity)
				{
					if (holder != null)
					{
						// The old holder is detached first so that its events cannot overwrite
						// status for the new quantity.
						holder.ReservationStatusChangedEventHandler -= StatusChanged;
					}

					targetQuantity = quantity;
					holder = featureSecurityServiceLazy.Value.GetCapacityReservationStatusHolder(featureSecurityServiceLazy.Value.Feature<PCRTTagLevelFeature>().SecuredFeature.ExternalId, targetQuantity); // start the request
					status = holder.InitialStatus;//read back the first status immediately

					holder.ReservationStatusChangedEventHandler += StatusChanged; // for further updates a eventhandler is needed.
				}

				var existRes = status == CommonLicenseStatus.ReservationPossible;
				UpdateLicenseStatus(existRes, status);
				return existRes;

			}
			catch (Exception ex)
			{
				// Any failure is logged and reported as no license, and UpdateLicenseStatus is not
				// called.
				Log.Error("LicenseService.LicenseFound() error: " + ex.Message);
				return false;
			}
		}

		protected override void CheckLicenseThreadLoop()
		{
			CheckAndWarnForMismatchingVersion();
			base.CheckLicenseThreadLoop();
		}

		/// <summary>
		/// Non-PC terminals keep the base limit. In every other case simulation mode returns
		/// NoLimitation; outside simulation, a PC whose PanelTypeGroup isn't Hidden gets 40, and a
		/// Hidden group or missing target info gets 1.
		/// </summary>
		protected override int MaxLimitDataitems
		{
			get
			{
				bool isLimitedTarget = false;
				if (TargetService != null && TargetService.CurrentTargetInfo != null && TargetService.CurrentTargetInfo.TerminalDescription != null)
				{
					if (!TargetService.CurrentTargetInfo.TerminalDescription.CastTo<ITerminal>().IsPC)
					{
						return base.MaxLimitDataitems;
					}

					if (TargetService.CurrentTargetInfo.TerminalDescription.CastTo<ITerminal>().PanelTypeGroup != PanelTypeGroup.Hidden)
					{
						isLimitedTarget = true;
					}
				}

				if (PeldevioApplication.IsInCESimulationMode)
				{
					return NoLimitation;
				}

				if (isLimitedTarget)
				{
					return 40;
				}
				return 1;
			}
		}

		/// <summary>
		/// Only stores the pushed status; LicenseFound maps it on its next call.
		/// </summary>
		private void StatusChanged(object sender, EventArgs<CommonLicenseStatus> e)
		{
			// Get the new status
			status = e.Message;
		}

		private ITargetService TargetService
		{
			get
			{
				// Resolved on first access and cached; if the lookup returns null, it is tried
				// again on the next access.
				return targetService ?? (targetService = ServiceContainerCF.GetServiceSafe<ITargetService>());
			}
		}

		/// <summary>
		/// LimitationReached sets Limited and DemoMode sets Demo, ReservationPossible forces
		/// licenseFound to true, and other statuses leave CurrentLicenseStatus unchanged. Without a
		/// license, only ForceDemoMode is set to true; with one, ForceDemoMode always ends false.
		/// The inner switch only logs when CurrentLicenseStatus disagrees with the reservation
		/// status.
		/// </summary>
		private void UpdateLicenseStatus(bool licenseFound, CommonLicenseStatus licenseStatus)
		{
			switch (licenseStatus)
			{
				case CommonLicenseStatus.LimitationReached:
					CurrentLicenseStatus = LicenseStatus.Limited;
					break;

				case CommonLicenseStatus.DemoMode:
					CurrentLicenseStatus = LicenseStatus.Demo;
					break;

				case CommonLicenseStatus.ReservationPossible:
					licenseFound = true;
					break;
			}

			// Inform the PcRunTime that the license was not found and the ForceDemoMode 
			// has to be set to true
			if (!licenseFound)
			{
				ForceDemoMode = true;
				return;
			}

			if (ForceDemoMode)
			{
				ForceDemoMode = false;
			}
			else
			{
				switch (licenseStatus)
				{
					case CommonLicenseStatus.LimitationReached:
						if (CurrentLicenseStatus != LicenseStatus.Limited)
						{
							Log.Error("LicenseService.AreDataItemsWithinLimits() returned limitation exceeded and NOT in 'Limited' state");
						}

						break;
					case CommonLicenseStatus.DemoMode:
						if (CurrentLicenseStatus != LicenseStatus.Demo)
						{
							Log.Error("LicenseService.AreDataItemsWithinLimits() returned Demo and NOT in 'Demo' state");
						}

						break;
				}
			}
			ForceDemoMode = false;
		}

		/// <summary>
		/// Returns the larger of the two counts; for example, 30 connected and 75 unconnected gives
		/// 75.
		/// </summary>
		private int GetQuantityOfUnconnectedDataItems()
		{
			var mpc = DataItemCountingService.ConnectedDataItems;
			var pc = DataItemCountingService.UnconnectedDataItems;
			if (mpc > pc)
			{
				return mpc;
			}

			return pc;
		}

		/// <summary>
		/// True when the newer of the runtime version and the registry's HighestPCT differs from
		/// the brand build. Example: runtime 2.1, registry 2.0 and build 2.1 give false; with build
		/// 2.2 the result is true.
		/// </summary>
		private bool CheckTargetPctVersionComparedToHighestPctVersionInRegistry()
		{
			//the "RTVersion" should be used to compare against the registered PCT because the PCT is responsible 
			//to install the RT and therefore decides for the version.
			//the Build version will be increased during a snapshot build to be distinguishable from the original RT that is installed with the PCT.
			var panelVersion = new BeHwApiProvider.BeHwApiFactory().Create().RTVersion.ToVersion();

			var highestPctVersion = highestPCT.Value;
			bool pctVersionMismatch = (panelVersion > highestPctVersion ? panelVersion : highestPctVersion) != brandServiceLazy.Value.Build.ToVersion();

			return pctVersionMismatch;

		}

		/// <summary>
		/// A missing key gives false. A missing PanelBrandID value reads as -1 and an unparsable
		/// one as 0 before it is compared with the brand service's ID. The finally block disposes
		/// the key on every path.
		/// </summary>
		private bool CheckPanelBrandIdInRegistry()
		{
			var localMachineKey = Microsoft.Win32.Registry.LocalMachine;
			var productFamilyKey = localMachineKey.OpenSubKey(LicenseRootComponent.ProductFamilyRegistryPath);
			try
			{
				if (productFamilyKey == null)
				{
					return false;
				}

				int.TryParse(productFamilyKey.GetValue("PanelBrandID", -1).ToString(), out var panelBrandID);
				return panelBrandID == brandServiceLazy.Value.PanelBrandID;
			}
			finally
			{
				if (productFamilyKey != null)
				{
					productFamilyKey.Dispose();
				}
			}
		}

		/// <summary>
		/// A missing key yields an empty Version; a missing value reaches ToVersion as the string
		/// "-1".
		/// </summary>
		private Version CheckHighestPctInRegistry()
		{
			var localMachineKey = Microsoft.Win32.Registry.LocalMachine;
			var productFamilyKey = localMachineKey.OpenSubKey(LicenseRootComponent.ProductFamilyRegistryPath);

			try
			{
				return productFamilyKey == null
					? new Version()
					: productFamilyKey.GetValue("HighestPCT", -1).ToString().ToVersion();
			}
			finally
			{
				if (productFamilyKey != null)
				{
					productFamilyKey.Dispose();
				}
			}
		}
	}
}
