/*
 * Connects a data-source container to a COM controller object (BEDataSource) for classic OPC. It
 * sets the server name and node, loads the server, registers data items and receives value
 * callbacks. The constructor creates an inactive controller object, unless in data-source
 * simulation mode, records node and server name, and subscribes to system time changes. Init then
 * runs InitializeDataSource, which reloads the server, initializes the driver, activates the
 * controller, advises for COM events and pushes every data item to obtain cookies. Later reads,
 * quality and active queries go by cookie straight to the controller, while IDataItemDataSource
 * writes pass through a lazily created write queue that calls back through IWriteQueueDataSource.
 * Stop and Dispose unadvise, clear the server name and release the controller object.
 */
using System;
using System.Collections.Generic;
using log4net;
using Core.Api.Lifecycle;
using Core.Api.Notification;
using Core.Api.Platform;
using Core.Api.Utilities;
using System.Runtime.InteropServices;
using Peldevio.ApplicationFramework.Common;
using Peldevio.ApplicationFramework.Common.MultiLanguage;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Events;
using Peldevio.ApplicationFramework.Interfaces.ExternalAlarm;
using Peldevio.ApplicationFramework.Interop.DataSource;
using Peldevio.ApplicationFramework.Resources.Texts;
using Core.Api.DataSource;
using Core.Api.Service;
using Core.Controls.Api.Designer;

// ReSharper disable CSharpWarnings::CS3008
// ReSharper disable CSharpWarnings::CS3009

namespace Peldevio.ApplicationFramework.Tools.OpcClient
{
	public class DataSourceOpcClassicBase : DataSourceOpcBase, DBeDataSource, IDataItemDataSource, IDataSourceOpcClassic, IDataSourceOpc, IStoppable, IWriteQueueDataSource
	{
		#region Constants and Fields

		/// <summary>
		/// When true, UpdateValues hands every value change to ExternalAlarmClient before base
		/// processing, so that client must be set whenever this flag is.
		/// </summary>
		protected bool m_HasExternalAlarms;

		/// <summary>
		/// Set true at construction and on reset, then replaced by the controller's own
		/// ControllerAccessible() answer each time DestroyAndCreateNewOPX runs; read by
		/// IsControllerConnected and, for external servers, IsControllerAccessible.
		/// </summary>
		protected bool m_IsAccessible;
		/// <summary>
		/// Identifies the connection point looked up for both Advise and Unadvise, so both calls
		/// must use this same value; it is not readonly because FindConnectionPoint takes it by
		/// ref.
		/// </summary>
		private static Guid connectionPoint = new Guid("0f821751-f02a-4dd3-81b7-c3c500f9b0fc");

		private static readonly ILog log = LogManager.GetLogger(typeof(DataSourceOpcClassicBase));
		/// <summary>
		/// Cleared at the start of InitializeDataSource and in Stop, and set only when
		/// initialization runs to its end; IsControllerConnected requires it outside simulation
		/// mode.
		/// </summary>
		protected bool m_DataSourceInitialized;
		protected bool m_DataSourceHasBeenInitialized;
		/// <summary>
		/// Error code captured by the TryLoadOPCServer call in InitializeDataSource; stays 0 when
		/// no COMException occurred.
		/// </summary>
		protected int m_ComExceptionErrorCode;
		/// <summary>
		/// Cookie returned by Advise; 0 means not advised, which DisconnectFromComEvents checks and
		/// restores after Unadvise.
		/// </summary>
		private int connectionPointCookie;
		private const string InternalOPCServer = "Weldera.Inprocess.1";
		private const string InternalCeOPCServer = "Weldera.InprocessPeldevio.1";
		private readonly ILazy<IBrandService> myBrandService;

		/// <summary>
		/// Distinguishes the first runtime Init from later ones, so a repeated Init builds a fresh
		/// controller object first.
		/// </summary>
		private bool initialized;
		private string opcServerName;
		/// <summary>
		/// Created on first use through WriteQueue and disposed and set to null in Dispose.
		/// </summary>
		private IDataSourceWriteQueue writeQueue;
		BEDataSource controllerSource;
		string node;

		#endregion

		#region Constructors and Destructors

		public DataSourceOpcClassicBase(IDataSourceContainer dataSourceContainer, IDataSourceOpcClassic currentDataSource)
			: this(dataSourceContainer, currentDataSource, ServiceContainerCF.GetServiceLazy<IBrandService>())
		{
		}

		/// <summary>
		/// DataSourceContainer must be assigned first: SetupControllerSource calls CheckServerName,
		/// which sets Servername, and that setter reads DataSourceContainer.Initializing.
		/// </summary>
		private DataSourceOpcClassicBase(IDataSourceContainer dataSourceContainer, IDataSourceOpcClassic currentDataSource,
			ILazy<IBrandService> brandService)
		{
			DataSourceContainer = dataSourceContainer;

			myBrandService = brandService;
			// At this point Servername is still null, so CheckServerName sets "?" (stored as
			// "localhost") and an empty node; SetOpcServerName below then overwrites both.
			SetupControllerSource();
			m_IsAccessible = true;

			SubscribeToDateTimeChangeEvents();

            SetOpcServerName(currentDataSource);
		}

		/// <summary>
		/// At runtime nothing happens while the container is inactive; in design mode the flag is
		/// left alone and InitializeDataSource always runs.
		/// </summary>
		protected override void Init()
		{
			if (!PeldevioDesignerProperties.IsInDesignMode)
			{
				if (!DataSourceContainer.IsActive)
					return;

				if (initialized)
				{
					// A second or later runtime Init replaces the controller object with a new
					// inactive one and marks it accessible again before reinitializing.
					ResetControllerSource();
				}

				initialized = true;
			}
			
			InitializeDataSource();
		}

		#endregion

		private void ResetControllerSource()
		{
			SetupControllerSource();
			m_IsAccessible = true;
		}

		/// <summary>
		/// In data-source simulation mode ControllerSource stays null, so the many null checks
		/// below return early and IsControllerConnected reports true through its simulation check.
		/// </summary>
		private void SetupControllerSource()
		{
			if (PeldevioApplication.IsInDataSourceSimulationMode)
				return;

			CreateObject();
			CheckServerName();
		}

		/// <summary>
		/// A null source or null values give an empty node and the server name "?", which the
		/// Servername setter stores as "localhost".
		/// </summary>
		private void SetOpcServerName(IDataSourceOpcClassic currentDataSource)
		{
			if (currentDataSource != null && currentDataSource.Node != null)
			{
				Node = currentDataSource.Node;
			}
			else
			{
				Node = string.Empty;   
			}

			if (currentDataSource != null && currentDataSource.Servername != null)
				Servername = currentDataSource.Servername;
			else
				Servername = "?";
		}

		/// <summary>
		/// The queue receives this object and drives writes back through the IWriteQueueDataSource
		/// members at the end of the class.
		/// </summary>
		private IDataSourceWriteQueue WriteQueue
		{
			get { return writeQueue ?? (writeQueue = new DataSourceWriteQueue(this)); }
		}

		private void CreateObject() 
		{
			CreateInternalBeDataSource();
		}

		private void CreateInternalBeDataSource()
		{
			// Created inactive so no data flows until InitializeDataSource sets ControllerActive.
			var beDataSource = new BEDataSourceClass {Active = false};
			ControllerSource = beDataSource;
		}

		/// <summary>
		/// Item clearing is skipped in CE simulation mode and during shutdown; otherwise a non-null
		/// object is always disposed and the field set to null.
		/// </summary>
		private void ReleaseBeDataSource()
		{
			if (ControllerSource != null)
			{
				if (!PeldevioApplication.IsInCESimulationMode)
					if (!PeldevioApplication.IsShuttingDown)
						ControllerSource.DataItems.Clear();
				ControllerSource.DisposeDisposable();
				ControllerSource = null;
			}
		}

		/// <summary>
		/// Design mode gets no subscription; UnsubscribeToDateTimeChangeEvents applies the same
		/// check and service lookup so it removes the same handler.
		/// </summary>
		private void SubscribeToDateTimeChangeEvents()
		{
			if (PeldevioDesignerProperties.IsInDesignMode)
				return;

			var dateTimeEditService = ServiceContainerCF.GetServiceSafe<IDateTimeEditService>();

			if (dateTimeEditService != null)
				dateTimeEditService.SystemTimeChanged += OnTimeSettingsChanged;
		}
		private void UnsubscribeToDateTimeChangeEvents()
		{
			if (PeldevioDesignerProperties.IsInDesignMode)
				return;

			var dateTimeEditService = ServiceContainerCF.GetServiceSafe<IDateTimeEditService>();

			if (dateTimeEditService != null)
				dateTimeEditService.SystemTimeChanged -= OnTimeSettingsChanged;
		}

		private void OnTimeSettingsChanged(object sender, EventArgs e)
		{
			ControllerSource.SystemTimeChanged();
		}

		#region Public Methods

		/// <summary>
		/// A null or empty name falls back to "?" (stored as "localhost") with an empty node, so
		/// the server is looked for locally.
		/// </summary>
		private void CheckServerName()
		{
			if (string.IsNullOrEmpty(Servername))
			{
				Servername = "?";
				Node = string.Empty;
			}
		}

		#endregion
		
		#region Properties

		protected IExternalAlarmChanged ExternalAlarmClient { get; set; }

		protected BEDataSource ControllerSource
		{
			get
			{
				return controllerSource;
			}
			set
			{
				controllerSource = value;
			}
		}

		/// <summary>
		/// Batch operations use this to skip work when there is no controller object or it is not
		/// connected.
		/// </summary>
		protected override bool NoConnectedController
		{
			get
			{
				return ControllerSource == null || !IsControllerConnected;
			}
		}

		/// <summary>
		/// Batch activation is a start/commit pair; the commit returns a transaction ID that
		/// DataSourceBatchActivationAbortTransactiont later passes back to abort.
		/// </summary>
		protected override void DataSourceBatchActivationStart()
		{
			ControllerSource.BatchActivationStart();
		}

		protected override uint DataSourceBatchActivationCommitTransaction()
		{
			return ControllerSource.BatchActivationCommitTransaction();
		}

		protected override void DataSourceBatchActivationAbortTransactiont(uint transactionID)
		{
			if (ControllerSource != null)
				ControllerSource.BatchActivationAbortTransaction(transactionID);
		}

		/// <summary>
		/// The three batch methods skip silently when not connected, and failures are only logged
		/// at debug level, so callers never see an error.
		/// </summary>
		protected override void BatchStart()
		{
			if (NoConnectedController)
				return;
			try
			{
				ControllerSource.BatchStart();
			}
			catch (Exception ex)
			{
				if (log.IsDebugEnabled)
					log.Debug("Fail to perform a batch start.", ex);
			}
		}
		protected override void BatchCommit()
		{
			if (NoConnectedController)
				return;
			try
			{
				ControllerSource.BatchCommit();
			}
			catch (Exception ex)
			{
				if (log.IsDebugEnabled)
					log.Debug("BatchCommit failed", ex);
			}
		}
		protected override void BatchAsyncCommit()
		{
			if (NoConnectedController)
				return;
			try
			{
				ControllerSource.BatchCommitAsync();
			}
			catch (Exception ex)
			{
				if (log.IsDebugEnabled)
					log.Debug(" Fail to perform a batch commit.", ex);
			}
		}
		#endregion

		protected override string[] GetBuildFiles(string sourcePath, string fileName, TargetPlatform buildTarget)
		{
			return Array.Empty<string>();
		}

		#region IDataSourceOpcClassic Members

		/// <summary>
		/// The setter maps "?" to "localhost". In the designer, outside container initialization,
		/// each assignment immediately reloads the server through TryLoadServer with isLoading
		/// false; for example, assigning "?" stores "localhost" and reloads against it.
		/// </summary>
		protected virtual string Servername
		{
			get { return opcServerName; }
			set
			{
				if (value == "?")
					opcServerName = "localhost";
				else
				{
					opcServerName = value;
				}

				if (!DataSourceContainer.Initializing && PeldevioDesignerProperties.IsInDesignMode)
				{
					int comExceptionErrorCode;
					TryLoadServer(false, out comExceptionErrorCode);
				}
			}
		}

		protected virtual string Node
		{
			get { return node; }
			set => node = value;
		}
		#endregion

		#region Methods

		/// <summary>
		/// With the default values of IsExternalOPCServer and IsDriverLoaded below,
		/// InitializeDataSource returns right after driver initialization, so a derived class
		/// overrides one of them to get activation and data-item registration.
		/// </summary>
		protected override bool IsInternalOPCServer
		{
			get { return true; }
		}

		protected virtual bool IsExternalOPCServer
		{
			get { return false; }
		}

		protected virtual bool IsDriverLoaded
		{
			get { return false; }
		}

		/// <summary>
		/// Outside simulation mode both a completed initialization and an accessible controller are
		/// required.
		/// </summary>
		protected override bool IsControllerConnected
		{
			get
			{
				if (PeldevioApplication.IsInDataSourceSimulationMode)
					return true;

				return m_DataSourceInitialized && m_IsAccessible;
			}
		}

		/// <summary>
		/// Only an external server can be reported inaccessible; every other case counts as
		/// accessible.
		/// </summary>
		protected override bool IsControllerAccessible
		{
			get
			{
				if (PeldevioApplication.IsInDataSourceSimulationMode || !IsExternalOPCServer)
					return true;

				return m_IsAccessible;
			}
		}

		/// <summary>
		/// The setter does nothing without a controller object, while the container is
		/// initializing, in design mode, or when the value is unchanged; for example, setting true
		/// while Initializing is true leaves the controller inactive.
		/// </summary>
		protected override bool ControllerActive
		{
			get
			{
				if (ControllerSource == null)
					return false;
				
				return ControllerSource.Active;
			}
			set
			{
				if (ControllerSource == null || DataSourceContainer.Initializing || PeldevioDesignerProperties.IsInDesignMode || ControllerSource.Active == value)
					return;

				ControllerSource.Active = value;
			}
		}

		/// <summary>
		/// Builds parallel arrays with one entry per data item in enumeration order, so index i in
		/// every array and in the returned cookies refers to the same item; the second loop depends
		/// on DataItems enumerating in that same order. Every item is sent with deadband 0.0 and
		/// active 1.0.
		/// </summary>
		protected override void UpdateDataItemsConnection(bool force)
		{
			var dataItemCount = DataItems.Count;
			var dataItemPath = new string[dataItemCount];
			var dataItemSize = new int[dataItemCount];
			var dataItemUpdateRate = new int[dataItemCount];
			var dataItemType = new int[dataItemCount];
			var dataItemDeadBand = new double[dataItemCount];
			var dataItemActive = new double[dataItemCount];
			var dataItemIndexRegisterNumber = new int[dataItemCount];
			var dataItemId = new string[dataItemCount];
			var dataItemCookies = new int[dataItemCount];

			var count = 0;
			foreach (var item in DataItems)
			{
				dataItemPath[count] = item.Name;
				dataItemIndexRegisterNumber[count] = item.IndexRegisterNumber;
				dataItemUpdateRate[count] = item.UpdateRate;
				dataItemType[count] = (int) item.DataType;
				dataItemSize[count] = item.Size;
				dataItemDeadBand[count] = 0.0;
				dataItemActive[count] = 1.0;
				dataItemId[count] = item.ItemID;
				count++;
			}

			var objDataItemPath = dataItemPath;
			var objDataItemId = dataItemId;
			var objDataItemIndexRegisterNumber = dataItemIndexRegisterNumber;
			var objDataItemUpdateRate = dataItemUpdateRate;
			var objDataItemSize = dataItemSize;
			var objDataItemType = dataItemType;
			var objDataItemActive = dataItemActive;
			var objDataItemDeadBand = dataItemDeadBand;
			// Boxed as object because AddDataItems takes it by ref and may replace it; the result
			// is cast back to int[] below.
			object objDataItemCookies = dataItemCookies;
			try
			{
				ControllerSource.AddDataItems(objDataItemPath, objDataItemId, objDataItemIndexRegisterNumber, objDataItemUpdateRate, objDataItemSize,
					objDataItemType, objDataItemActive, objDataItemDeadBand, ref objDataItemCookies);

				var itemCookies = (int[]) objDataItemCookies;

				count = 0;
				foreach (var item in DataItems)
				{
					var cookie = itemCookies[count];
					// A cookie of 0 means the controller did not add the item, so it keeps its
					// previous cookie and is not registered. With a duplicate cookie, the
					// dictionary keeps the first item while later items still get BeDataItemCookie
					// set.
					if (cookie != 0)
					{
						item.BeDataItemCookie = cookie;
						lock (DataItemsDictionaryLock)
						{
							if(!DataItemsDictionary.ContainsKey(cookie))
								DataItemsDictionary.Add(cookie, item);
						}
					}
					count++;
				}
			}
			catch (Exception exc)
			{
				// Failure is logged with the container name, not thrown.
				log.Error(String.Format("AddDataItems failed for DataSource ({0})", DataSourceContainer.Name), exc);
			}

			// Runs whether or not AddDataItems succeeded.
			FireUnconnectedDataItems();
		}

		/// <summary>
		/// Without a controller object every address is accepted, with an empty validated form.
		/// </summary>
		protected override bool ValidateAddress(string address, out string validAddress)
		{
			if (ControllerSource == null)
			{
				validAddress = string.Empty;
				return true;
			}
			return ControllerSource.ValidateIO(address, out validAddress);
		}

		/// <summary>
		/// Asks the driver for the address offsetToAdd units past the previous item, given its size
		/// and data type. It returns empty when there is no driver, the previous item has no ID,
		/// the driver refuses, or anything throws. offsetToAdd is cast to short, so 40000 becomes
		/// -25536.
		/// </summary>
		protected override string GetNextItemID(IDataItem previousDataItem, int offsetToAdd)
		{
			try
			{
				if (ControllerSource.Driver != null)
				{
					uint offset = 0;
					if (!string.IsNullOrEmpty(previousDataItem.ItemID))
					{
						string nextItemId = string.Empty;
						if (ControllerSource.AddAddress(previousDataItem.ItemID, previousDataItem.Size, (ushort)previousDataItem.DataType, (short)offsetToAdd, out offset, out nextItemId))
						{
							return nextItemId;
						}
						else
						{
							return string.Empty;
						}
					}

				}
			}
			catch (Exception)
			{

			}
			return string.Empty;
		}

		/// <summary>
		/// Ignored without a controller object; failures are logged, not thrown.
		/// </summary>
		protected override void PutIndexValue(short index, short value)
		{
			if (ControllerSource == null)
				return;

			try
			{
				ControllerSource.PutIndexValue(index, value);
			}
			catch (Exception exc)
			{
				log.Error("PutIndexValue failed", exc);
			}
		}


		/// <summary>
		/// Teardown happens only when the base Dispose returns true. COM events are unadvised and
		/// the server name cleared before the controller object is released.
		/// </summary>
		protected override bool Dispose()
		{
			if (!base.Dispose())
				return false;

			DisposeClipboardDataSource();

			UnsubscribeToDateTimeChangeEvents();
			DestroyOPCServer();
			ReleaseBeDataSource();

			return true;
		}

		private void DisposeClipboardDataSource()
		{
			if (writeQueue == null)
				return;

			writeQueue.DisposeDisposable();
			writeQueue = null;
		}

		/// <summary>
		/// Items are marked bad with quality 64, the same value as the 0x40 fallback in GetQuality,
		/// before removal. The server is destroyed only if the controller has a server name, but
		/// the object is always released and the initialized flag cleared.
		/// </summary>
		protected override void Stop()
		{
			UpdateDataItems(DataQuality.Bad, 64);
			RemoveAllDataItems();

			base.Stop();

			if (ControllerSource != null && !string.IsNullOrEmpty(ControllerSource.ServerName))
				DestroyOPCServer();

			ReleaseBeDataSource();
			m_DataSourceInitialized = false;
		}

		/// <summary>
		/// Remembers the active state and deactivates around loading and driver setup, passing
		/// flags so neither inner call toggles the state itself, then restores it; in design mode
		/// the setter ignores all of these changes.
		/// </summary>
		protected virtual void InitializeDataSource()
		{
			m_DataSourceInitialized = false;

			bool active = ControllerActive;
			ControllerActive = false;
			bool serverLoaded = TryLoadOPCServer(true, out m_ComExceptionErrorCode, false);
			InitDriver(false);
			ControllerActive = active;

			if (!IsExternalOPCServer)
			{
				if (!IsDriverLoaded)
					return;
			}

			// Outside the designer initialization stops here if activation did not take, for
			// example because the container is initializing.
			ControllerActive = true;

			if (!PeldevioDesignerProperties.IsInDesignMode)
			{
				if (!ControllerActive)
					return;
			}

			ConnectToComEvents();

			// When loading returned false (initializing container, internal variables, design-time
			// load with a node, or an error), no items are pushed, yet unconnected items are still
			// reported and both flags set.
			if (serverLoaded)
			{
				UpdateDataItemsConnection(true);
			}

			ReportUnconnectedDataItems();
			m_DataSourceInitialized = true;
			m_DataSourceHasBeenInitialized = true;
		}

		/// <summary>
		/// Overridable entry point used by the Servername setter; the default restores the active
		/// state around loading.
		/// </summary>
		protected virtual bool TryLoadServer(bool isLoading, out int comExceptionErrorCode)
		{
			return TryLoadOPCServer(isLoading, out comExceptionErrorCode);
		}

		/// <summary>
		/// Returns true only when the server was recreated; otherwise it returns false with error
		/// code 0 when there is no object, the container is initializing or the source uses
		/// internal variables. The finally block restores the active state on every path when
		/// restoreActive is set.
		/// </summary>
		private bool TryLoadOPCServer(bool isLoading, out int comExceptionErrorCode, bool restoreActive = true)
		{
			comExceptionErrorCode = 0;

			if (ControllerSource == null)
				return false;

			if (DataSourceContainer.Initializing)
				return false;

			bool active = ControllerActive;

			try
			{
				if (restoreActive)
					ControllerActive = false;

				if (IsInternalVariables)
				{
					return false;
				}

				// At runtime the server is always reloaded. In the designer it reloads only when
				// not loading or when no node is set: for example, isLoading true with Node "pc2"
				// skips the reload and returns false.
				bool inToolReloadInTool = PeldevioDesignerProperties.IsInDesignMode && (!isLoading || string.IsNullOrEmpty(this.Node));

				if (!PeldevioDesignerProperties.IsInDesignMode || inToolReloadInTool)
				{
					DestroyAndCreateNewOPX(this.Servername, Node);
					return true;
				}
			}
			catch (Exception exc)
			{
				// The COM error code is kept for the caller; then the local-creation fallback runs
				// and false is returned.
				var comException = exc as COMException;
				if (comException != null)
				{
					comExceptionErrorCode = comException.ErrorCode;
				}
				log.Warn($"Error creating DataSourceOpc object: {this.Servername}", exc);
				IfFailedToCreateOPCServerThenCreateItLocally();
			}
			finally
			{
				if (restoreActive)
					ControllerActive = active;
			}

			return false;
		}

		/// <summary>
		/// With inDoStart the controller is deactivated around driver setup and restored only
		/// outside the designer; InitializeDataSource passes false because it manages the active
		/// state itself.
		/// </summary>
		private void InitDriver(bool inDoStart = true)
		{
			bool active = ControllerActive;
			if (inDoStart)
				ControllerActive = false;

			InitDriver(DataSourceContainer.Driver, DataSourceContainer.DriverInitializationString);

			if (!PeldevioDesignerProperties.IsInDesignMode && inDoStart)
				ControllerActive = active;
		}

		/// <summary>
		/// Does nothing by default; derived classes load their driver here from the container's
		/// driver name and initialization string.
		/// </summary>
		protected virtual void InitDriver(string driverName, string initializationString)
		{
		}

		/// <summary>
		/// An inaccessible controller makes the address pass unchanged as valid; since
		/// IsControllerAccessible is true for non-external servers, those always go to the
		/// controller.
		/// </summary>
		protected virtual bool ValidateIO(string bstrIO, out string pbstrValidIO)
		{
			if (!IsControllerAccessible)
			{
				pbstrValidIO = bstrIO;
				return true;
			}
			return ControllerSource.ValidateIO(bstrIO, out pbstrValidIO);
		}

		/// <summary>
		/// Without a node an error box is shown. In the designer with a node the user is asked,
		/// default No, whether to retry locally; Yes clears the controller's node and returns true
		/// with no notification. At runtime with a node, or without a message box service, nothing
		/// is shown or sent.
		/// </summary>
		private bool IfFailedToCreateOPCServerThenCreateItLocally()
		{
			string errorMessage = string.Empty;

			var messageBoxService = ServiceContainerCF.GetServiceSafe<IMessageBoxServiceCF>();

			if (messageBoxService != null)
			{
				if (string.IsNullOrEmpty(this.Node))
				{
					errorMessage = string.Format(TextsCF.FailedToCreateOPCServer.GetTranslation(), opcServerName);
					messageBoxService.Show(errorMessage);
				}
				else if (PeldevioDesignerProperties.IsInDesignMode)
				{
					// The translated text takes the server name and node as its first two
					// arguments; the appended error placeholder is filled with an empty string.
					errorMessage = string.Format(TextsCF.FailedToCreateOPCServerOnNode.GetTranslation() + ". Error: {2}", opcServerName, this.Node, string.Empty);

					// The format places the error message first, then a line break, then the
					// translated question.
					if (messageBoxService.Show(string.Format("{1}{0}" + TextsCF.DoYouWantToTryCreateServerLocally.GetTranslation(), Environment.NewLine, errorMessage), TextsCF.ErrorCreatingOPCServer.GetTranslation(), PeldevioMessageBoxButtons.YesNo,
							PeldevioMessageBoxIcon.Exclamation, PeldevioDialogResult.No) == PeldevioDialogResult.Yes)
					{
						try
						{
							ChangeServerNode(string.Empty);
							return true;
						}
						catch (Exception)
						{
							errorMessage = string.Format(TextsCF.FailedToCreateOPCServer.GetTranslation(), opcServerName);

							messageBoxService.Show(errorMessage);
						}
					}
				}
			}

			if (!String.IsNullOrEmpty(errorMessage))
				SendNotification(errorMessage);

			return false;
		}

		private void SendNotification(string errorMessage)
		{
			var notifierService = ServiceContainerCF.GetServiceSafe<INotifierService>();

			if (notifierService == null)
				return;

			var notification = notifierService.CreateNotification();
			notification.Message = errorMessage;

			notifierService.Add(notification);
		}
		/// <summary>
		/// Only the controller's ServerNode is changed, and only when it differs; the Node property
		/// of this class keeps its value.
		/// </summary>
		private void ChangeServerNode(string nodeName)
		{
			if (ControllerSource == null)
				return;

			if (ControllerSource.ServerNode == nodeName)
				return;

			ControllerSource.ServerNode = nodeName;
		}

		/// <summary>
		/// Unadvises and clears the old server name before setting the new name and node, then
		/// takes accessibility from the controller's answer.
		/// </summary>
		private void DestroyAndCreateNewOPX(string serverName, string nodeName)
		{
			if (ControllerSource == null)
				return;

			DestroyOPCServer();

			ControllerSource.SetServerNameAndServerNode(serverName, nodeName);

			m_IsAccessible = ControllerSource.ControllerAccessible();
		}

		/// <summary>
		/// An empty list returns true without touching the controller. Cookies are gathered before
		/// the null check. The method returns false when there is no controller, the controller
		/// refuses, or it throws, which is logged at debug level.
		/// </summary>
		protected override bool BatchSetActiveType(List<IDataItem> dataItems, BEACTIVETYPE activeType)
		{
			if (dataItems.Count == 0)
				return true;

			var cookies = new int[dataItems.Count];
			var index = 0;
			foreach (var dataItem in dataItems)
				cookies[index++] = dataItem.BeDataItemCookie;

			object objCookies = cookies;

			if (ControllerSource == null)
				return false;

			try
			{
				if (!ControllerSource.BatchActivate(objCookies, activeType))
					return false;
			}
			catch (Exception ex)
			{
				if (log.IsDebugEnabled)
					log.Debug("BatchActivate failed", ex);
				return false;
			}

			return true;
		}

		/// <summary>
		/// Used by Stop, Dispose and before every reload; errors are logged with the container
		/// name, not thrown.
		/// </summary>
		protected void DestroyOPCServer()
		{
			if (ControllerSource == null)
				return;

			try
			{
				DisconnectFromComEvents();
				ControllerSource.ServerName = string.Empty;
			}
			catch (Exception exc)
			{
				log.Error(String.Format("Error destroying OPC server, {0}", DataSourceContainer.Name), exc);
			}
		}

		/// <summary>
		/// Registers this object as the sink for the DBeDataSource callbacks below; it quietly does
		/// nothing if the controller exposes no connection point. The cookie is kept for Unadvise.
		/// </summary>
		private void ConnectToComEvents()
		{
			var container = ControllerSource as System.Runtime.InteropServices.ComTypes.IConnectionPointContainer;
			if (container == null)
				return;

			System.Runtime.InteropServices.ComTypes.IConnectionPoint point;
			container.FindConnectionPoint(ref connectionPoint, out point);
			if (point == null)
				return;

			point.Advise(this, out connectionPointCookie);
		}

		/// <summary>
		/// Skipped when never advised, without a controller object, or when the object is not a COM
		/// object. The cast can throw InvalidComObjectException once the object has been released,
		/// which is logged. The cookie is reset only after a successful Unadvise.
		/// </summary>
		private void DisconnectFromComEvents()
		{
			if (connectionPointCookie <= 0)
				return;

			if (ControllerSource == null)
				return;

			if (!Marshal.IsComObject(ControllerSource))
				return;

			System.Runtime.InteropServices.ComTypes.IConnectionPointContainer container = null;
			try
			{
				container = ControllerSource as System.Runtime.InteropServices.ComTypes.IConnectionPointContainer;
			}
			catch (InvalidComObjectException exception)
			{
				log.Debug("Fail to set containter", exception);
			}

			if (container == null)
				return;

			container.FindConnectionPoint(ref connectionPoint, out var point);

			if (point == null)
				return;

			point.Unadvise(connectionPointCookie);
			connectionPointCookie = 0;
		}

		/// <summary>
		/// Writes in order and stops at the first exception, returning false with earlier writes
		/// already done; values shorter than cookies ends the same way through the caught index
		/// error.
		/// </summary>
		private bool BatchWrite(int[] cookies, object[] values)
		{
			try
			{
				for (int i = 0; i < cookies.Length; ++i)
					BeWrite(cookies[i], values[i]);
			}
			catch (Exception)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Same order and failure rule as BatchWrite, using SetValue instead of Write.
		/// </summary>
		private bool SetValues(int[] cookies, object[] values)
		{
			try
			{
				for (var i = 0; i < cookies.Length; ++i)
				{
					SetValue(cookies[i], values[i]);
				}
			}
			catch (Exception)
			{
				return false;
			}

			return true;
		}

		private void BeWrite(int cookie, object value)
		{
			ControllerSource.Write(cookie, value);
		}

		private void SetValue(int cookie, object value)
		{
			ControllerSource.SetValue(cookie, value);
		}

		/// <summary>
		/// Any exception from the controller, including a null controller, becomes false.
		/// </summary>
		protected override bool Read(int cookie, bool shouldWaitForPendingWrite)
		{
			try
			{
				ControllerSource.Read(cookie);
			}
			catch (Exception)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// A COM failure is logged and the item is treated as inactive; other exceptions propagate.
		/// </summary>
		protected override BEACTIVETYPE GetActive(int cookie)
		{
			try
			{
				return ControllerSource.GetActive(cookie);
			}
			catch (COMException e)
			{
				HandleComException(e);
				return BEACTIVETYPE.BEA_INACTIVE;
			}
		}

		/// <summary>
		/// A missing controller or a COM failure both yield 0x40.
		/// </summary>
		protected override short GetQuality(int cookie)
		{
			try
			{
				return ControllerSource?.GetQuality(cookie) ?? 0x40;
			}
			catch (COMException e)
			{
				HandleComException(e);
				return 0x40;
			}
		}

		/// <summary>
		/// Without a controller the error is logged and null returned; controller exceptions
		/// propagate.
		/// </summary>
		protected override object GetValue(int cookie)
		{
			if (ControllerSource == null)
			{
				HandleComException(new COMException("DataSourceOpcBase: ControllerSource == null"));
				log.Error("Driver not loaded: " + DataSourceContainer.Driver);
				return null;
			}
			return ControllerSource.GetValue(cookie);
		}

		protected override BEDATATYPE GetDataType(int cookie)
		{
			return ControllerSource.GetDataType(cookie);
		}


		private void HandleComException(COMException e)
		{
			log.ErrorFormat("COMException. ErrorCode = {0:x}, Message = {1}", e.ErrorCode, e.Message);
		}

		/// <summary>
		/// External alarms see the raw callback arrays before base processing.
		/// </summary>
		protected override void UpdateValues(object[] values, int[] cookies, short[] qualities)
		{
			if (m_HasExternalAlarms)
				ExternalAlarmClient.AlarmChange(values, cookies, qualities);

			base.UpdateValues(values, cookies, qualities);
		}

		// callback from OPC driver

		#region DBeDataSource Members

		void DBeDataSource.BatchCommitAsyncComplete()
		{
		}

		void DBeDataSource.ServerError(int errorCode, string errorMsg)
		{
			FireServerInfo(ServerInfoType.OpcServerError, errorCode, errorMsg);
		}

		/// <summary>
		/// Callback from the controller; the variants are cast to typed arrays whose entries at the
		/// same index belong to the same item.
		/// </summary>
		void DBeDataSource.ValuesChange(object objValues, object objCookies, object objQualities)
		{
            var values = (object[]) objValues;
            var cookies = (int[]) objCookies;
            var qualities = (short[])objQualities;

            UpdateValues(values, cookies, qualities);
        }

		#endregion
        #endregion

        #region IDataItemDataSource Members

        /// <summary>
        /// Returns the controller-assigned cookie for the new item.
        /// </summary>
        int IDataItemDataSource.AddDataItem(string configName, ref string dataItemName, short size, int IndexRegisterNumber, short updateRate, BEDATATYPE dataType, object active, object deadBand)
        {
            return ControllerSource.AddDataItem(configName, ref dataItemName, size, IndexRegisterNumber, updateRate, dataType, active, deadBand);
        }

		bool IDataItemDataSource.ValidateIO(string bstrIO, out string pbstrValidIO)
		{
			return ValidateIO(bstrIO, out pbstrValidIO);
		}
        
        bool IDataItemDataSource.GetDefaultDataType(string addr, out BEDATATYPE defaultDataType)
        {
            return ControllerSource.GetDefaultDataType(addr, out defaultDataType);
        }

        string IDataItemDataSource.Configuration
        {
            get => ControllerSource.Configuration;
            set => ControllerSource.Configuration = value;
        }

        bool IDataItemDataSource.IsValidDevice(int dataItemCookie)
        {
            return IsValidDevice(dataItemCookie);
        }

        void IDataItemDataSource.Read(int cookie)
        {
            Read(cookie, false);
        }

        void IDataItemDataSource.Remove(int cookie)
        {
            ControllerSource.Remove(cookie);
        }

        BEDATATYPE IDataItemDataSource.GetDataType(int cookie)
        {
            return GetDataType(cookie);
        }

        void IDataItemDataSource.SetDataType(int cookie, BEDATATYPE dataType)
        {
            ControllerSource.SetDataType(cookie, dataType);
        }

        BEACTIVETYPE IDataItemDataSource.GetActive(int cookie)
        {
            return GetActive(cookie);
        }

        void IDataItemDataSource.SetActive(int cookie, BEACTIVETYPE active)
        {
            ControllerSource.SetActive(cookie, active);
        }

        /// <summary>
        /// Without a controller every item counts as offline and offline changes are ignored.
        /// </summary>
        bool IDataItemDataSource.GetOffline(int cookie)
        {
            return ControllerSource?.GetOffline(cookie) ?? true;
        }

        void IDataItemDataSource.SetOffline(int cookie, bool set)
        {
            ControllerSource?.SetOffline(cookie, set);
        }

        object IDataItemDataSource.GetValue(int cookie)
        {
            return ControllerSource.GetValue(cookie);
        }

        /// <summary>
        /// Set, Write, Toggle and Increment are queued rather than sent directly; the queue later
        /// applies them through SetValues or WriteValues. Toggle carries no value.
        /// </summary>
        void IDataItemDataSource.SetValue(int cookie, object val)
        {
            WriteQueue.Add(WriteQueueOperationType.Set, cookie, val);
        }

        void IDataItemDataSource.Write(int cookie, object val)
        {
            WriteQueue.Add(WriteQueueOperationType.Write, cookie, val);
        }

        void IDataItemDataSource.Write(int cookie, object val, WriteQueuePriority priority)
        {
            WriteQueue.Add(WriteQueueOperationType.Write, cookie, val, priority);
        }

        void IDataItemDataSource.Toggle(int cookie)
        {
            WriteQueue.Add(WriteQueueOperationType.Toggle, cookie, null);
        }

        void IDataItemDataSource.IncrementAnalogValue(int cookie, object val)
        {
            WriteQueue.Add(WriteQueueOperationType.Increment, cookie, val);
        }

		/// <summary>
		/// Batch reads and writes bypass the write queue and go straight to the controller.
		/// </summary>
		void IDataItemDataSource.BatchRead(int cookie)
		{
			ControllerSource.BatchRead(cookie);
		}

		void IDataItemDataSource.BatchWrite(int cookie, object val)
		{
			ControllerSource.BatchWrite(cookie, val);
		}

		int IDataItemDataSource.GetUpdateRate(int cookie)
		{
			return ControllerSource.GetUpdateRate(cookie);
		}

		void IDataItemDataSource.SetUpdateRate(int cookie, int updateRate)
		{
			ControllerSource.SetUpdateRate(cookie, updateRate);
		}

		short IDataItemDataSource.GetQuality(int cookie)
		{
			return GetQuality(cookie);
		}

		/// <summary>
		/// Quality assignments are accepted and ignored.
		/// </summary>
		void IDataItemDataSource.SetQuality(int cookie, short quality)
		{
		}

		#endregion

		#region IDataSourceOpcClassic Members

		/// <summary>
		/// Forwarding to the virtual properties keeps derived overrides in effect, and a
		/// design-time assignment here triggers the same server reload as the Servername setter.
		/// </summary>
		string IDataSourceOpcClassic.Servername
		{
			get { return Servername; }
			set { Servername = value; }
		}

		string IDataSourceOpcClassic.Node
		{
			get { return Node; }
			set { Node = value; }
		}

		IExternalAlarmChanged IDataSourceOpcClassic.ExternalAlarmClient
		{
			get { return ExternalAlarmClient; }
		}

		#endregion

		#region IWriteQueueDataSource Members

		/// <summary>
		/// Members the write queue calls back into; the queue's Write operations map to BatchWrite
		/// and its Set operations to SetValues.
		/// </summary>
		string IWriteQueueDataSource.Name
		{
			get { return DataSourceContainer.Name; }
		}

		string IWriteQueueDataSource.GetDataItemName(int cookie)
		{
			return GetDataItemName(cookie);
		}

		bool IWriteQueueDataSource.IsValid(int dataItemCookie)
		{
			return IsValidDevice(dataItemCookie);
		}

		bool IWriteQueueDataSource.SetValues(int[] dataItemCookies, object[] values)
		{
			return SetValues(dataItemCookies, values);
		}

		bool IWriteQueueDataSource.WriteValues(int[] dataItemCookies, object[] values)
		{
			return BatchWrite(dataItemCookies, values);
		}

		bool IWriteQueueDataSource.ReadValue(int cookie, out double value)
		{
			return ReadValueFromControllerAsDouble(cookie, out value);
		}

		void IWriteQueueDataSource.SetValueFromSource(int cookie)
		{
			SetValueFromSource(cookie);
		}

		void IWriteQueueDataSource.SetSetpointValue(int cookie, object value)
		{
			SetSetpointValue(cookie, value);
		}

		#endregion
	}
}
