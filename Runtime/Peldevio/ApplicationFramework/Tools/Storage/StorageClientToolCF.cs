/*
 * Prepares and maintains the application's storages at startup and serves later requests for them
 * through IStorageClientService. Run first fixes the storage root directory (the SD card path, or
 * common application data in development mode), then runs SD card checks, any user-triggered
 * restore, and, for each named storage, integrity verification, conversion from a previously used
 * provider, table-version synchronisation, primary-key repair and cleanup. After all storages are
 * handled, the current provider name is written to the versions file so the next start can detect
 * a provider change. Storage Error and ErrorRestored events update shared error state
 * (_storageErrorMessage, _storageErrorType, _hasMaximumDbSize), and that state is pushed to system
 * tags only once the system tag service has raised Ready. Column types and table versions read
 * from the deployed versions data are cached and feed conversion, synchronisation and primary-key
 * repair.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using System.Xml.Serialization;
using Core.Api.DataSource;
using Core.Api.Lifecycle;
using Core.Api.Notification;
using Core.Api.Service;
using Core.Api.Tools;
using Core.Api.Utilities;
using Core.Component.Api.Instantiation;

using log4net;

using Peldevio.ApplicationFramework.Common.Constants;
using Peldevio.ApplicationFramework.Common.MultiLanguage;
using Peldevio.ApplicationFramework.Common.Runtime;
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Common.Utilities;
using Core.Utilities.IO;
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Storage;
using Peldevio.ApplicationFramework.Interop.DataSource;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.Database;
using Peldevio.ApplicationFramework.Tools.DataLogger;
using Peldevio.ApplicationFramework.Tools.Messagebox;
using Peldevio.ApplicationFramework.Tools.SDCard;
using Peldevio.ApplicationFramework.Tools.SplashService;
using Peldevio.ApplicationFramework.Tools.Storage.SystemTable;
using Peldevio.ApplicationFramework.Tools.SystemTag;

using Peldevio.ApplicationFramework.Storage.Common;
using Peldevio.ApplicationFramework.Storage.Legacy;
using Peldevio.ApplicationFramework.Storage.Query;
using Peldevio.ApplicationFramework.Storage.Settings;

using StorageTableVersion = Peldevio.ApplicationFramework.Tools.Storage.SystemTable.StorageTableVersion;

namespace Peldevio.ApplicationFramework.Tools.Storage
{
	/// <summary>
	/// Encapsulates a StorageClient to access the Storage-API.
	/// </summary>
	[DependentUpon(typeof(MessageBoxToolCF), typeof(SystemTagToolCF), typeof(SplashServiceTool), typeof(DatabaseToolCF))]
	public class StorageClientToolCF : ToolBase, IStoppable, IStorageClientService
	{
		#region FIELDS

		/// <summary>
		/// Tag info for active tag with error information.
		/// </summary>
		public static readonly SystemTagInfoDuplex ErrorActiveTagInfo = new SystemTagInfoDuplex(
			TextsCF.SystemTagStorageErrorActiveName,
			TagNamesCF.StorageErrorActive,
			TextsCF.SystemTagStorageErrorActiveNameDescription,
			TextsCF.SystemTagStorageCategory,
			BEDATATYPE.BEDATATYPE_VTI2,
			1,
			AccessRights.ReadWrite,
			(short)0,
			true);

		/// <summary>
		/// Tag info for tag containing error message.
		/// </summary>
		public static readonly SystemTagInfo ErrorMessageTagInfo = new SystemTagInfo(
			TextsCF.SystemTagStorageErrorMessageName,
			TagNamesCF.StorageErrorMessage,
			TextsCF.SystemTagStorageErrorMessageDescription,
			TextsCF.SystemTagStorageCategory,
			BEDATATYPE.BEDATATYPE_VTSTRING,
			200,
			AccessRights.Read,
			string.Empty);

		/// <summary>
		/// Tag info for tag indicating that the maximum storage size is exceeded.
		/// </summary>
		public static readonly SystemTagInfoDuplex MaxSizeExceeded = new SystemTagInfoDuplex(
			TextsCF.SystemTagStorageMaxSizeExceededName,
			TagNamesCF.StorageMaxSizeExceeded,
			TextsCF.SystemTagStorageMaxSizeExceededDescription,
			TextsCF.SystemTagStorageCategory,
			BEDATATYPE.BEDATATYPE_VTI2,
			1,
			AccessRights.ReadWrite,
			(short)0,
			true);

		private static readonly ILog Log = LogManager.GetLogger(typeof(StorageClientToolCF));
		/// <summary>
		/// Used only by CreateVersionsFile, to test whether the versions file has content and to
		/// create it with write-through.
		/// </summary>
		private static readonly FileHelperCF FileHelper = new FileHelperCF();
		
		/// <summary>
		/// Static cache of the table versions read from the upgrade file, shared by every instance.
		/// It stays null while deserialisation returns null, so each read of StorageTableVersions
		/// retries the file.
		/// </summary>
		private static IEnumerable<IStorageTableVersion> _currentStorageTableVersions;

		/// <summary>
		/// Each dependency is held as a lazy wrapper and is read only through its .Value in the
		/// matching property or call below, so nothing is resolved while the tool is being
		/// constructed.
		/// </summary>
		private readonly ILazy<IStorageService> _storageServiceFactory;
		private readonly ILazy<IStorageCacheService> _storageCacheServiceFactory;
		private readonly ILazy<IStorageTableVersionsServiceCF> _storageTableVersionsServiceCFFactory;
		private readonly ILazy<INativeAPI> _nativeApiFactory;
		private readonly ILazy<IMessageBoxServiceCF> _messageBoxServiceFactory;
		private readonly ILazy<ISystemTagServiceCF> _systemTagServiceFactory;
		private ILazy<IDatabaseRestoreService> _databaseRestoreServiceFactory;

		/// <summary>
		/// Last storage error text. StorageError, SetErrorStatus and
		/// SetStorageErrorSystemTag(string) write it; it feeds the error system tag, ShowError and
		/// the failure message built by InternalBackup.
		/// </summary>
		private string _storageErrorMessage;
		/// <summary>
		/// Type of the last reported storage error; StorageErrorRestored resets it to None.
		/// InternalBackup reads it to decide whether the backup-failed text still has to be put in
		/// front of the stored message.
		/// </summary>
		private StorageErrorType _storageErrorType = StorageErrorType.None;
		/// <summary>
		/// Cache built by StorageColumnTypesFromVersions: table name to a map of column name to
		/// column type.
		/// </summary>
		private Dictionary<string, Dictionary<string, IStorageColumnType>> _storageColumnTypesFromVersions;

		/// <summary>
		/// False until the system tag service raises Ready. Tag writes are skipped while it is
		/// false, but the error text stays in its field so CheckMaximumDbSize can write it once
		/// Ready arrives.
		/// </summary>
		private bool _isRuntimeLoaded;
		/// <summary>
		/// Held as 1 or 0 because it is written unchanged as the value of the MaxSizeExceeded tag.
		/// </summary>
		private int _hasMaximumDbSize;
		/// <summary>
		/// Cached result of UseDefaultStorageProvider; null until the first call computes it.
		/// </summary>
		private bool? _useDefaultStorageProvider;
		/// <summary>
		/// Settings for the provider recorded in the versions file, created only when that provider
		/// differs from the project's current one; it serves as the source side of a conversion.
		/// </summary>
		private IStorageProviderSettings _projectSpecificStorageProviderSettings;
		/// <summary>
		/// The one out-of-disk-space notification currently shown, reused for later messages; null
		/// when none is shown.
		/// </summary>
		private INotification _notification;

		/// <summary>
		/// Resource name resolved against this type's namespace by GetManifestResourceStream(Type,
		/// string).
		/// </summary>
		private const string NotificationImage = "Resources.Database.png";
		private Bitmap _notificationBitmap;
		
		#endregion FIELDS

		#region CTORS
		
		/// <summary>
		/// Default ctor uses the default IoC container.
		/// </summary>
		public StorageClientToolCF()
			: this(
				ServiceContainerCF.GetServiceLazy<IStorageService>(),
				ServiceContainerCF.GetServiceLazy<IStorageCacheService>(),
				ServiceContainerCF.GetServiceLazy<IStorageTableVersionsServiceCF>(),
				ServiceContainerCF.GetServiceLazy<INativeAPI>(),
				ServiceContainerCF.GetServiceLazy<IMessageBoxServiceCF>(),
				ServiceContainerCF.GetServiceLazy<ISystemTagServiceCF>(),
				ServiceContainerCF.GetServiceLazy<IDatabaseRestoreService>())
		{
		}

		/// <summary>
		/// Ctor that wires up dependencies via constructor injection.
		/// </summary>
		/// <param name="storageService">IStorageService instance.</param>.
		/// <param name="storageCacheService">IStorageCacheService instance.</param>
		/// <param name="storageTableVersionsServiceCF">IStorageTableVersionsServiceCF instance.</param>
		/// <param name="nativeApi">INativeAPI instance.</param>
		/// <param name="messageBoxService">IMessageBoxServiceCF instance.</param>
		/// <param name="systemTagService">ISystemTagServiceCF instance.</param>
		/// <param name="databaseRestoreService">IDatabaseRestoreService instance.</param>
		public StorageClientToolCF(ILazy<IStorageService> storageService, ILazy<IStorageCacheService> storageCacheService, ILazy<IStorageTableVersionsServiceCF> storageTableVersionsServiceCF,
			ILazy<INativeAPI> nativeApi,
			ILazy<IMessageBoxServiceCF> messageBoxService,
			ILazy<ISystemTagServiceCF> systemTagService, ILazy<IDatabaseRestoreService> databaseRestoreService)
		{
			// Only the lazy wrappers are stored here; none of the services is resolved yet.
			_storageServiceFactory = storageService;
			_storageCacheServiceFactory = storageCacheService;
			_storageTableVersionsServiceCFFactory = storageTableVersionsServiceCF;
			_nativeApiFactory = nativeApi;
			_messageBoxServiceFactory = messageBoxService;
			_systemTagServiceFactory = systemTagService;
			_databaseRestoreServiceFactory = databaseRestoreService;
		}
		#endregion // CTORS

		#region PROPERTIES

		private IStorageService StorageService
		{
			get { return _storageServiceFactory.Value; }
		}

		private IStorageCacheService StorageCacheService
		{
			get { return _storageCacheServiceFactory.Value; }
		}

		/// <summary>
		/// Looks up the cached storage with the same name and returns it only if it implements
		/// IEnqueuedStorageOperations; otherwise the cast yields null.
		/// </summary>
		private IEnqueuedStorageOperations GetEnqueueSyncHelperOrNull(IStorage storage)
		{
			return StorageCacheService.GetStorage(storage.Name) as IEnqueuedStorageOperations;
		}

		private INativeAPI NativeApi
		{
			get { return _nativeApiFactory.Value; }
		}

		private static IStorageProviderSettings ProjectStorageProviderSettings
		{
			get { return PeldevioApplication.ProjectStorageProviderSettings; }
		}

		private IMessageBoxServiceCF MessageBoxService
		{
			get { return _messageBoxServiceFactory.Value; }
		}

		private ISystemTagServiceCF SystemTagService
		{
			get { return _systemTagServiceFactory.Value; }
		}

		private Bitmap StorageChangedNotificationBitmap
		{
			get
			{
				if (_notificationBitmap != null)
				{
					return _notificationBitmap;
				}

				// The bitmap is loaded once from the embedded resource. When the stream is missing
				// the field stays null, so the lookup is repeated on the next access.
				Stream stream = GetType().Module.Assembly.GetManifestResourceStream(GetType(), NotificationImage);
				if (stream != null)
				{
					_notificationBitmap = new Bitmap(stream);
				}

				return _notificationBitmap;
			}
		}

		private IStorageProviderSettings ProjectSpecificStorageProviderSettings
		{
			get
			{
				// Calling UseDefaultStorageProvider here may also create the settings on its first
				// call. Callers get null when the recorded provider matches the current one,
				// meaning there is nothing to convert from.
				return UseDefaultStorageProvider() ? _projectSpecificStorageProviderSettings : null;
			}
			set { _projectSpecificStorageProviderSettings = value; }
		}

		private static Guid ProjectGuid
		{
			get
			{
				// Falls back to Guid.Empty when no globals instance exists; the value is written
				// into each newly created storage by UpdateStorageProjectSettings.
				return GlobalsBase.Instance != null ?
					GlobalsBase.Instance.SystemSettings.ProjectGuid : Guid.Empty;
			}
		}

		private static Version AssemblyVersion
		{
			// Version of the executing assembly, stored together with the project guid in the
			// storage project settings.
			get { return Assembly.GetExecutingAssembly().GetName().Version; }
		}
	#endregion // PROPERTIES

		#region METHODS
		
		/// <summary>
		/// Initializes the tool.
		/// </summary>
		protected override void Init()
		{
			base.Init();
			Name = TextsCF.StorageTool;
		}

		/// <summary>
		/// Registers services.
		/// </summary>
		protected override void RegisterServices()
		{
			// The SD card service is registered before the base services and this tool is
			// registered after them; PerformSdCardStartChecks later resolves the SD card service
			// from the container.
			RegisterService<ISdCardCeService>(new SdCardCeService());
			base.RegisterServices();
			RegisterService<IStorageClientService>(this);
		}

		/// <summary>
		/// Runs storage manager.
		/// </summary>
		protected override void Run()
		{
			// The order matters: the root directory must be set before any storage is opened, and
			// user-triggered restores finish before InitializeAllStorages verifies, converts and
			// cleans each storage.
			InitializeProjectStorageProviderSettings();
			PerformSdCardStartChecks();
			base.Run();
			CheckAndPerformUserTriggeredRestore();
			InitializeAllStorages();
		}

		private void PerformSdCardStartChecks()
		{
			// SD card start checks run only outside development mode.
			if (GlobalsBase.IsInDevelopmentMode)
			{
				return;
			}

			ServiceContainerCF.GetService<ISdCardCeService>().SdCardProjectStartChecks();
		}

		private void CheckAndPerformUserTriggeredRestore()
		{
			IEnumerable<IStorage> storages = PeldevioApplication.StorageNames.Select<string, IStorage>(StorageCacheService.GetStorage);
			_databaseRestoreServiceFactory.Value.CheckAndPerformUserTriggeredRestore(storages);
		}

		private void InitializeProjectStorageProviderSettings()
		{
			// A root directory that is already set is kept. Otherwise development mode uses common
			// application data, and a device uses the first SD card application path, created if
			// needed. A missing SD card path sets the exit code and ends startup with a controlled
			// shutdown exception.
			var localProjectSettings = PeldevioApplication.ProjectStorageProviderSettings as LocallyHostedProjectStorageProviderSettings;
			if (localProjectSettings.RootDirectory != null)
			{
				return;
			}

			if (GlobalsBase.IsInDevelopmentMode)
			{
				localProjectSettings.RootDirectory = GlobalsBase.Environment.Application.CommonApplicationData;
				return;
			}

			string sdCardApplicationPath = GlobalsBase.Environment.Application.FirstSdCardApplicationPath;
			if (string.IsNullOrEmpty(sdCardApplicationPath))
			{
				GlobalsBase.ExitCode = ApplicationExitCode.SdCardNotAvailable;
				throw new ControlledRequestForShutdownException(MultiLanguageCFExtension.GetTranslation(TextsCF.SdCardNotAvailable));
			}

			GlobalsBase.Environment.Application.StorageLocationIsSdCard = true;
			Directory.CreateDirectory(sdCardApplicationPath);
			localProjectSettings.RootDirectory = sdCardApplicationPath;
		}

		private void InitializeAllStorages()
		{
			try
			{
				// Per storage: integrity check or restore first, then schema conversion and
				// version synchronisation. Cleanup runs only if the storage still exists, because
				// verification can delete it. Finally the storage is removed from the cache
				// service.
				foreach (string storageName in PeldevioApplication.StorageNames)
				{
					IStorage storage = StorageCacheService.GetStorage(storageName);
					InitializeExistingStorageSchemaFile(storage);
					VerifyStorageSchema(storage);
					if (storage.Exists())
					{
						CleanupStorage(storage);
					}
					RemoveStorage(storage);
				}
			}
			catch (DirectoryNotFoundException directoryNotFoundException)
			{
				// The error becomes a MissingSdCardException only when both the exception message
				// and the configured root directory contain the SD card drive letter; any other
				// case rethrows the original exception with its stack.
				var localProjectSettings = PeldevioApplication.ProjectStorageProviderSettings as ILocallyHostedStorageProviderSettings;
				if (localProjectSettings != null
					&& directoryNotFoundException.Message.Contains(Constants.SdCardDriveLetter)
					&& localProjectSettings.RootDirectory.Contains(Constants.SdCardDriveLetter))
				{
					throw new MissingSdCardException(TextsCF.CantFindSDCardAndSDCardSelectedAsStorageDestination, directoryNotFoundException);
				}

				throw;
			}

			// The versions file is written only after every storage was processed, so during this
			// run IsVersionsFileMissing and GetDefaultStorageProvider still see the previous run's
			// file. Subscribing to Ready is what later turns on tag updates.
			CreateVersionsFile();
			SystemTagService.Ready += HandleSystemTagServiceReadyOnce;
		}
		
		/// <summary>
		/// The flag is set before CheckMaximumDbSize because both tag writes it triggers are
		/// skipped while the flag is false.
		/// </summary>
		private void HandleSystemTagServiceReadyOnce(object sender, EventArgs e)
		{
			_isRuntimeLoaded = true;
			CheckMaximumDbSize();
		}
		
		/// <summary>
		/// Stops storage manager.
		/// </summary>
		protected override void Stop()
		{
			// Runs base shutdown first, then removes every named storage from the cache service.
			base.Stop();

			foreach ( string storageName in PeldevioApplication.StorageNames )
			{
				IStorage storage = StorageCacheService.GetStorage( storageName );
				RemoveStorage( storage );
			}
		}

		/// <summary>
		/// Entry point for IStorageClientService: the storage is configured first, then this tool's
		/// handlers are attached.
		/// </summary>
		private void InitStorage( IStorage storage )
		{
			InitializeStorage( storage );
			SubscribeToEvents( storage );
		}

		/// <summary>
		/// Handlers are detached before the storage is disposed.
		/// </summary>
		private void UnInitStorage( IStorage storage )
		{
			UnsubscribeFromEvents( storage );
			storage.Dispose();
		}

		private void SubscribeToEvents( IStorage storage )
		{
			storage.Created += StorageCreated;
			storage.Error += StorageError;
			storage.ErrorRestored += StorageErrorRestored;
		}

		private void UnsubscribeFromEvents( IStorage storage )
		{
			storage.Created -= StorageCreated;
			storage.Error -= StorageError;
			storage.ErrorRestored -= StorageErrorRestored;
		}

		private void InitializeStorage( IStorage storage )
		{
			// Only locally hosted storages get a page size and a free-space callback; any other
			// storage is left unchanged.
			ILocallyHostedStorage localStorage = storage as ILocallyHostedStorage;
			if (localStorage == null)
			{
				return;
			}

			if (localStorage.SupportsSettingPageSize)
			{
				// A page size that is already non-zero is kept; a zero page size is replaced by
				// the cluster size of the drive holding the root directory.
				localStorage.PageSize = GetPageSizeOrDefaultDiskClusterSize(localStorage);
			}

			if (localStorage.SupportsDisk)
			{
				// The storage calls this delegate later. It returns 0 for an empty drive or when
				// the native query fails, so 0 means either no free space or unknown.
				localStorage.FreeDiskSpaceFunc = GetFreeDiskSpace;
			}
		}

		private int GetPageSizeOrDefaultDiskClusterSize(ILocallyHostedStorage localStorage)
		{
			if (localStorage.PageSize == 0)
			{
				return GetDefaultDiskClusterSize(localStorage);
			}

			return localStorage.PageSize;
		}

		private ulong GetFreeDiskSpace(string drive)
		{
			if (string.IsNullOrEmpty(drive))
			{
				return 0;
			}

			var result = new FREEDISKSPACE();
			if (!NativeApi.GetDiskFreeSpaceEx(drive, ref result))
			{
				return 0;
			}

			return result.FreeBytesAvailableToCaller;
		}

		private int GetDefaultDiskClusterSize(ILocallyHostedStorage localStorage)
		{
			string drive = Path.GetDirectoryName(localStorage.RootDirectory);
			// Path.GetDirectoryName gives the parent of the root directory, for example a root of
			// \SD Card\App gives \SD Card. It returns null for a root path, and in that case the
			// cluster size, and so the page size, is 0.
			return string.IsNullOrEmpty(drive) ? 0 : NativeApi.GetDiskClusterSize(drive);
		}

		private static void StorageCreated(object sender, EventArgs e)
		{
			// Runs for each newly created storage and writes the project guid and assembly version
			// into it.
			var storage = sender as IStorage;
			if (storage == null)
			{
				return;
			}
			UpdateStorageProjectSettings(storage); 
		}

		private void StorageError(object sender, StorageErrorEventArgs errorEventArgs)
		{
			// Every error is logged, even when the sender is not an IStorage; such a sender
			// returns before any state changes.
			Log.ErrorFormat("Error type: {0} - action: {1} - message: {2}", errorEventArgs.ErrorType, errorEventArgs.RequestAction, errorEventArgs.ErrorMessage);

			var storage = sender as IStorage;
			if (storage == null)
			{
				return;
			}

			// The type is recorded for every error, including types that have no branch below.
			_storageErrorType = errorEventArgs.ErrorType;
			if (errorEventArgs.ErrorType == StorageErrorType.FailedToInitialize)
			{
				_storageErrorMessage = storage.Name + "-" + TextsCF.UnknownError;
				SetStorageErrorSystemTag();
			}
			else if (errorEventArgs.ErrorType == StorageErrorType.FailedWhenRunning)
			{
				if(errorEventArgs.RequestAction == StorageRequestAction.RunBackup)
				{
					// A failure while running a backup causes a full integrity check with backup
					// allowed, so the storage may be repaired, restored or deleted.
					VerifyStorageIntegrity(storage, true);
				}
				else if (errorEventArgs.RequestAction == StorageRequestAction.Upgrade)
				{
					Assert.IsTrue(storage.SupportsUpgrade, "Expected Upgrade to be supported");
					UpgradeDatabaseAfterUserInput(storage);
				}
				else
				{
					_storageErrorMessage = storage.Name + "-" + TextsCF.StorageIntegrityCheckFailed;
					SetStorageErrorSystemTag();
				}
			}
			else if (errorEventArgs.ErrorType == StorageErrorType.MaximumSizeExceeded)
			{
				// The flag and message are both set before CheckMaximumDbSize writes the max-size
				// tag and the error tags.
				_hasMaximumDbSize = 1;
				_storageErrorMessage = storage.Name + "-" + TextsCF.MaxSizeExceeded;
				CheckMaximumDbSize();
			}
			else if (errorEventArgs.ErrorType == StorageErrorType.OutOfDiskSpace)
			{
				_storageErrorMessage = storage.Name + "-" + TextsCF.OutOfDiskSpace; 
				// The out-of-disk text is shown as a notification as well as written to the error
				// tags.
				NotifyUserOnOutOfDiskSpace(_storageErrorMessage);
				SetStorageErrorSystemTag();
			}
			else if (errorEventArgs.ErrorType == StorageErrorType.BackupFailed)
			{
				_storageErrorMessage = storage.Name + "-" + TextsCF.BackupFailed;
				SetStorageErrorSystemTag();
			}
		}

		/// <summary>
		/// Used through IStorageClientService: stores the text, then writes it to the tags under
		/// the same rules as the overload below.
		/// </summary>
		private void SetStorageErrorSystemTag(string errorMessage)
		{
			_storageErrorMessage = errorMessage;
			SetStorageErrorSystemTag();
		}

		private void SetStorageErrorSystemTag()
		{
			// Nothing is written before Ready has been raised or when there is no message; the
			// message stays stored for a later call.
			if (!_isRuntimeLoaded || string.IsNullOrEmpty(_storageErrorMessage))
			{
				return;
			}

			string tempStorageError = _storageErrorMessage.Replace("\r\n", " "); // Access Runtime doesn't like CR or LR

			// The error-active tag is set to 1 and the message tag gets the text. Only CR LF pairs
			// are replaced, so a lone CR or LF passes through unchanged.
			SystemTagService.UpdateSystemTags(ErrorActiveTagInfo, 1, false);
			SystemTagService.UpdateSystemTags(ErrorMessageTagInfo, tempStorageError, false);
		}

		private bool UpgradeDatabaseAfterUserInput(IStorage storage)
		{
			// The dialog's default button is Yes. Any answer other than Yes returns false and
			// leaves the storage unchanged; Yes runs Upgrade and returns true.
			string message = MultiLanguageCFExtension.GetTranslation(TextsCF.DatabaseOfAnOlderVersion);
			if (MessageBoxService.Show(message, TextsCF.DatabaseError, PeldevioMessageBoxButtons.YesNo,
			                           PeldevioMessageBoxIcon.Question, PeldevioMessageBoxDefaultButton.Button1, PeldevioDialogResult.Yes) != PeldevioDialogResult.Yes)
			{
				return false;
			}

			Log.InfoFormat("User selected not to upgrade the database {0}", storage.Name);
			storage.Upgrade();
			return true;
		}

		private void CheckForMaximumDbSizeError()
		{
			// Writes the current 1 or 0 flag only after Ready; before that the flag is kept and
			// written by the Ready handler.
			if (_isRuntimeLoaded)
			{
				SystemTagService.UpdateSystemTags(MaxSizeExceeded, _hasMaximumDbSize, false);
			}
		}

		private void CheckMaximumDbSize()
		{
			// Called from the Ready handler and for MaximumSizeExceeded errors, so both the
			// max-size tag and any pending error message reach the tags.
			CheckForMaximumDbSizeError();
			SetStorageErrorSystemTag();
		}
		
		private void StorageErrorRestored(object sender, StorageErrorRestoredEventArgs errorRestoredEventArgs)
		{
			// Clears the max-size flag and writes 0 to its tag (once Ready has been raised).
			// Out-of-disk recovery removes the notification. The error type goes back to None for
			// any restored error.
			if ( errorRestoredEventArgs.ErrorType == StorageErrorType.MaximumSizeExceeded )
			{
				_hasMaximumDbSize = 0;
				CheckForMaximumDbSizeError();
			}
			
			if ( errorRestoredEventArgs.ErrorType == StorageErrorType.OutOfDiskSpace)
				RemoveOutOfDiskSpaceMessage();

			_storageErrorType = StorageErrorType.None;
		}


		private void NotifyUserOnOutOfDiskSpace(string message)
		{
			// Does nothing when no notifier service is registered. The notification is created
			// once with the storage bitmap, then removed and added again so the new message
			// replaces the one already shown.
			INotifierService notifierService = ServiceContainerCF.GetServiceSafe<INotifierService>();
			if(notifierService == null)
			{
				return;
			}

			if ( _notification == null )
			{
				_notification = notifierService.CreateNotification();
				_notification.Bitmap = StorageChangedNotificationBitmap;
			}

			if (notifierService.Contains(_notification))
			{
				notifierService.Remove(_notification);
			}

			_notification.Message = message;
			notifierService.Add(_notification);
		}

		private void RemoveOutOfDiskSpaceMessage()
		{
			// Nothing to remove when no notification exists. Clearing the field makes the next
			// out-of-disk error create a new notification.
			if ( _notification == null )
			{
				return;
			}

			INotifierService notifierService = ServiceContainerCF.GetServiceSafe<INotifierService>();
			if (notifierService == null)
			{
				return;
			}

			notifierService.Remove(_notification);
			_notification = null;	
		}

		#region SchemaFile

		private void VerifyStorageSchema(IStorage storage)
		{
			// ConvertFromDefaultStorageProvider creates the conversion marker before copying
			// tables and deletes it in its finally block, so a marker found here means a copy was
			// cut short; that storage and its marker are deleted before anything else.
			DeleteIncompleteConversion(storage);

			if (!storage.Exists())
			{
				// Conversion is tried only for a storage that does not exist yet and only when
				// another provider was recorded. The backup after a successful conversion also
				// needs BackupAtStartup.
				if (UseDefaultStorageProvider() && ConvertFromDefaultStorageProvider(storage.Name) && storage.BackupAtStartup)
				{
					// RunInternalBackup adds backup failure details to this text and shows it only
					// if the backup fails.
					StringBuilder messageBuilder = new StringBuilder(string.Format(TextsCF.SucceededToConvertStorageFromTo, storage.Name, ProjectSpecificStorageProviderSettings.DisplayName, ProjectStorageProviderSettings.DisplayName));
					RunInternalBackup(storage, messageBuilder);
				}
			}

			// Read before CreateVersionsFile runs at the end of InitializeAllStorages, so on a
			// first start, or after the file was removed, this is true.
			bool isVersionsFileMissing = IsVersionsFileMissing();
			if (IsSqlServerStorage(storage.Name))
			{
				// Captured before EnsureTableVersions, so a storage that was absent here is not
				// synchronised even if version rows were just written to it.
				bool storageExisted = storage.Exists();
				EnsureTableVersions(storage);
				if (storageExisted)
				{
					SynchronizeTableVersions(storage, isVersionsFileMissing);
				}
			}

			RepairPrimaryKeys(storage, isVersionsFileMissing);
		}

		private static void DeleteIncompleteConversion(IStorage storage)
		{
			if (!storage.Exists() || !ConversionMarker.MarkerExists(storage))
			{
				return;
			}

			storage.Delete();
			ConversionMarker.DeleteMarker(storage);
		}

		private bool IsVersionsFileMissing()
		{
			return !File.Exists(GetStorageProviderSettingsLocation());
		}

		/// <summary>
		/// True only for the storage whose name equals the preferences file name, ignoring case;
		/// only that storage keeps table-version rows.
		/// </summary>
		private static bool IsSqlServerStorage(string name)
		{
			return name.Equals(FileNaming.PreferencesFileName, StringComparison.OrdinalIgnoreCase);
		}

		#endregion // SchemaFile

		#region TableVersions
		private bool UseDefaultStorageProvider()
		{
			// Computed once and cached for the rest of the run.
			if (_useDefaultStorageProvider.HasValue)
			{
				return _useDefaultStorageProvider.Value;
			}

			string defaultStorageProvider = GetDefaultStorageProvider();
			// With no provider recorded, a provider name resolved from StringResolver is used
			// instead, but only if the target platform supports it; otherwise the result is false.
			if (string.IsNullOrEmpty(defaultStorageProvider))
			{
				if (!ServiceContainerCF.GetService<IStorageService>().ProvidersSupportedByTarget(RunTimeTargetHelper.Platform, RunTimeTargetHelper.Version).Contains(StringResolver.Resolve("", 60239)))
				{
					_useDefaultStorageProvider = false;
					return _useDefaultStorageProvider.Value;
				}

				defaultStorageProvider = StringResolver.Resolve("", 60239);
			}

			// True when the recorded name differs from the current provider's display name,
			// ignoring case; for example recorded A and current B gives true and creates settings
			// for A as the conversion source.
			_useDefaultStorageProvider = !defaultStorageProvider.Equals(ProjectStorageProviderSettings.DisplayName, StringComparison.OrdinalIgnoreCase);

			if (_useDefaultStorageProvider.Value)
			{
				ProjectSpecificStorageProviderSettings = StorageService.CreateProviderSettings(defaultStorageProvider, RunTimeTargetHelper.Platform, RunTimeTargetHelper.Version);
			}

			return _useDefaultStorageProvider.Value;
		}

		private static string GetStorageProviderSettingsLocation()
		{
			return Path.Combine(GlobalsBase.Environment.Application.CommonApplicationData, FileNaming.StorageVersionFileName);
		}

		private static string GetDefaultStorageProvider()
		{
			// The versions file holds a single XML-serialised string, the provider display name
			// written by CreateVersionsFile.
			var defaultStorageProviderSettingsLocation = GetStorageProviderSettingsLocation();
			if (!File.Exists(defaultStorageProviderSettingsLocation))
			{
				return string.Empty;
			}

			var serializer = new XmlSerializer(typeof(string));
			try
			{
				using (var stream = File.OpenRead(defaultStorageProviderSettingsLocation))
				{
					string defaultStorageProvider = serializer.Deserialize(stream) as string;
					if (defaultStorageProvider != null)
					{
						// A missing file, a file that does not deserialise to a string, or any
						// read error (which is logged) all lead to an empty string.
						return defaultStorageProvider;
					}
				}
			}
			catch (Exception exception)
			{
				Log.Error(exception.Message);
			}
			return string.Empty;
		}

		private bool ConvertFromDefaultStorageProvider(string storageName)
		{
			// The source is opened under the previously recorded provider. If it does not exist
			// there is nothing to convert and the source is not touched.
			using (IStorage sourceStorage = StorageService.CreateStorage(storageName, ProjectSpecificStorageProviderSettings))
			{
				if (!sourceStorage.Exists())
				{
					return false;
				}

				// Obsolete and version-changed tables are pruned from the source first, so only
				// tables still matching the versions data are copied.
				RemoveObsoleteTables(sourceStorage);
				RemoveTablesWithChangedVersions(sourceStorage);

				IStorage targetStorage = null;
				bool deleteSourceStorage = true;
				string sourceProviderName = ProjectSpecificStorageProviderSettings.DisplayName;
				string targetProviderName = ProjectStorageProviderSettings.DisplayName;
				try
				{
					targetStorage = StorageCacheService.GetStorage(storageName);
					var sourceDatabaseManager = sourceStorage as IDatabaseManagerLegacy;
					var targetDatabaseManager = targetStorage as IDatabaseManagerLegacy;
					// When either side lacks IDatabaseManagerLegacy no data is copied and the
					// source is kept.
					if (targetStorage == null || sourceDatabaseManager == null || targetDatabaseManager == null)
					{
						deleteSourceStorage = false;
						return false;
					}

					ConversionMarker.CreateMarker(sourceStorage);
					foreach (string tableName in sourceStorage.Scheme.GetTableNames())
					{
						string conversionMessage = string.Format(TextsCF.ConvertingFromTo, tableName, sourceProviderName, targetProviderName);
						ServiceContainerCF.GetService<ISplashService>().AddMessage(conversionMessage, true);
						Log.Info(conversionMessage);

						StorageDataTable tableData = sourceDatabaseManager.GetTableData(tableName);
						try
						{
							// Column types are aligned to the versions data before the insert. A
							// table missing from StorageColumnTypesFromVersions makes the lookup
							// throw, which ends in the catch block below.
							AlignColumnDataTypes(tableData, tableName);
							targetDatabaseManager.BulkInsertTableData(tableData);
						}
						finally
						{
							// Disposed whether or not the insert throws.
							tableData?.Dispose();
						}

						// For the preferences storage the table's version row is copied after its
						// data.
						if (IsSqlServerStorage(sourceStorage.Name))
						{
							IStorageTableVersion tableVersion = GetTableVersion(sourceStorage, tableName);
							if (tableVersion != null)
							{
								UpdateTableVersion(targetStorage, tableVersion);
							}
						}
					}

					return true;
				}
				catch (Exception exception)
				{
					// Deleting the partly filled target makes the storage start empty.
					if (targetStorage != null && targetStorage.Exists())
					{
						targetStorage.Delete();
					}

					string errorMessage = string.Format(TextsCF.FailedToConvertFromTo, storageName, sourceProviderName, targetProviderName);
					Log.Error(errorMessage + exception.Message, exception);
					PeldevioDialogResult result = MessageBoxService.Show(string.Format(TextsCF.DatabaseConversionFailedHelpText, storageName), TextsCF.DatabaseConversionFailed, PeldevioMessageBoxButtons.OKCancel, PeldevioDialogResult.Cancel);
					// Any answer other than OK keeps the source and exits; CloseCurrentApplication
					// throws, so the code after it is skipped. OK deletes the source and returns
					// false, so the storage is created again.
					if (result != PeldevioDialogResult.OK)
					{
						deleteSourceStorage = false;
						CloseCurrentApplication();
					}

					if (sourceStorage.Exists())
					{
						sourceStorage.Delete();
					}

					deleteSourceStorage = false;
					return false;
				}
				finally
				{
					ServiceContainerCF.GetService<ISplashService>().RemoveMessage(targetProviderName);
					// The marker is removed in every outcome, while the source is deleted here
					// only after a successful copy.
					ConversionMarker.DeleteMarker(sourceStorage);
					if (deleteSourceStorage)
					{
						sourceStorage.Delete();
					}
				}
			}
		}

		private void AlignColumnDataTypes(StorageDataTable tableData, string tableName)
		{
			// For each copied column that also appears in the versions data with a non-null type,
			// the versions type replaces the source type; for example an Int32 column declared
			// Int64 in the versions data is inserted as Int64. Other columns are left untouched.
			IDictionary<string, IStorageColumnType> versionColumnTypes = StorageColumnTypesFromVersions[tableName];
			foreach (IStorageColumnType columnType in tableData.ColumnTypes)
			{
				if (!versionColumnTypes.ContainsKey(columnType.Name))
				{
					continue;
				}

				IStorageColumnType versionColumnType = versionColumnTypes[columnType.Name];
				if (versionColumnType.DataType != columnType.DataType && versionColumnType.DataType != null)
				{
					columnType.DataType = versionColumnType.DataType;
				}
			}
		}

		private static StorageTableVersion GetTableVersion(IStorage storage, string tableName)
		{
			// Returns null when the table is absent or the read fails (the failure is logged);
			// otherwise the first matching version row is returned.
			if (!storage.Scheme.TableExists(tableName))
			{
				return null;
			}

			try
			{
				WhereExpression whereExpression = WhereExpression.Where(StringResolver.Resolve("", 63204)).IsEqualTo(tableName);
				return storage.Query.Select<IEnumerable<StorageTableVersion>>(StorageTableVersion.Create, StringResolver.Resolve("", 60393), whereExpression).FirstOrDefault();
			}
			catch (StorageReaderException exception)
			{
				Log.Error(exception.Message, exception);
				return null;
			}
		}

		private static void UpdateTableVersion(IStorage storage, IStorageTableVersion tableVersion)
		{
			storage.Query.Update(new IStorageTableVersion[] { tableVersion }, true);
		}

		private void EnsureTableVersions(IStorage storage)
		{
			// For an existing storage, only pre-2.2.0 version data is migrated, and the old system
			// table is dropped after migration. A storage that does not exist gets every version
			// row from the versions data.
			if (storage.Exists())
			{
				long sourceVersion;
				long targetVersion;
				if (!Pre220SystemTable.GetPre220SystemTableVersions(Log, storage, out sourceVersion, out targetVersion))
				{
					return;
				}

				MigratePre220TableVersions(storage, sourceVersion, targetVersion);
				storage.Scheme.RemoveTable(StringResolver.Resolve("", 60402));
				return;
			}

			CopyCversionFromSchemaFileToDatabase(storage);
		}

		private void SynchronizeTableVersions(IStorage storage, bool isVersionsFileMissing)
		{
			// Renames are skipped when the versions file was missing. Each step reads the stored
			// rows again, so it sees the changes made by the previous step.
			if (!isVersionsFileMissing)
			{
				RenameTablesWithChangedNames(storage);
			}

			RemoveObsoleteTables(storage);
			RemoveTablesWithChangedVersions(storage);
			AddMissingTableVersions(storage);
		}

		private void MigratePre220TableVersions(IStorage storage, long sourceVersion, long targetVersion)
		{
			// All version rows are written first. The rows for existing non-system tables are then
			// overwritten with the old source version and the target version, or 0 for the target
			// when the row's design-time data version is 0.
			CopyCversionFromSchemaFileToDatabase(storage);
			List<IStorableItem> migratedTableVersions = StorageTableVersions
				.Where(tableVersion => !IsSystemTableName(tableVersion.StorageTableName) && storage.Scheme.TableExists(tableVersion.StorageTableName))
				.Select(tableVersion => new StorageTableVersion(tableVersion.StorageTableName, tableVersion.Guid, sourceVersion, tableVersion.DataVersionDesignTime == 0 ? 0 : targetVersion, 0, null))
				.Cast<IStorableItem>()
				.ToList();
			storage.Query.Update(migratedTableVersions, true);
		}

		private void CopyCversionFromSchemaFileToDatabase(IStorage storage)
		{		
			// Writes the whole version list from the versions data to the storage.
			storage.Query.Update(StorageTableVersions.ToArray(), false);
		}

		private static bool IsSystemTableName(string tableName)
		{
			// Four reserved table names, compared ignoring case, are kept out of the pre-2.2.0
			// migration.
			return tableName.Equals(StringResolver.Resolve("", 60152), StringComparison.OrdinalIgnoreCase)
				|| tableName.Equals(StringResolver.Resolve("", 57456), StringComparison.OrdinalIgnoreCase)
				|| tableName.Equals(StringResolver.Resolve("", 61903), StringComparison.OrdinalIgnoreCase)
				|| tableName.Equals(StringResolver.Resolve("", 59480), StringComparison.OrdinalIgnoreCase);
		}

		private void RenameTablesWithChangedNames(IStorage storage)
		{
			// A storage without a version table is left unchanged.
			List<IStorageTableVersion> storedTableVersions = ReadStoredTableVersions(storage);
			if (storedTableVersions == null)
			{
				return;
			}

			var comparer = new StorageTableVersionComparer(false, false, false, false, true, true);
			// Stored and current rows that the comparer matches are keyed by guid on each side. A
			// stored row and a current row with the same guid identify the same table under an old
			// and a new name.
			Dictionary<Guid?, IStorageTableVersion> storedByGuid = storedTableVersions.Intersect(StorageTableVersions, comparer).ToDictionary(tableVersion => tableVersion.Guid);
			if (!storedByGuid.Any())
			{
				return;
			}

			Dictionary<Guid?, IStorageTableVersion> currentByGuid = StorageTableVersions.Intersect(storedTableVersions, comparer).ToDictionary(tableVersion => tableVersion.Guid);
			// The matched stored rows are deleted first, then inserted again after renaming, so
			// each row ends up under the table's current name.
			storage.Query.Delete(storedByGuid.Values.Cast<IStorableItem>().ToArray());
			foreach (KeyValuePair<Guid?, IStorageTableVersion> storedEntry in storedByGuid)
			{
				IStorageTableVersion currentTableVersion;
				// Rows with no guid, or with no current row for their guid, are inserted again
				// unchanged.
				if (!storedEntry.Key.HasValue || !currentByGuid.TryGetValue(storedEntry.Key, out currentTableVersion))
				{
					continue;
				}

				storage.Scheme.RenameTable(storedEntry.Value.StorageTableName, currentTableVersion.StorageTableName);
				storedEntry.Value.StorageTableName = currentTableVersion.StorageTableName;
			}

			storage.Query.Insert(storedByGuid.Values.Cast<IStorableItem>().ToArray());
		}

		private void RemoveObsoleteTables(IStorage storage)
		{
			List<IStorageTableVersion> storedTableVersions = ReadStoredTableVersions(storage);
			if (storedTableVersions == null)
			{
				return;
			}

			// Stored rows with no equal in the current versions data, under a comparer whose flags
			// are all false, are obsolete. Their tables are dropped if present and their rows are
			// deleted.
			IEnumerable<IStorageTableVersion> obsoleteTableVersions = storedTableVersions.Except(StorageTableVersions, new StorageTableVersionComparer(false, false, false, false, false, false));
			if (!obsoleteTableVersions.Any())
			{
				return;
			}

			foreach (string tableName in obsoleteTableVersions.Select(tableVersion => tableVersion.StorageTableName).Where(name => storage.Scheme.TableExists(name)))
			{
				storage.Scheme.RemoveTable(tableName);
				Log.InfoFormat(StringResolver.Resolve("", 62217), tableName, storage.Name);
			}

			storage.Query.Delete(obsoleteTableVersions.Cast<IStorableItem>().ToArray());
		}

		private void RemoveTablesWithChangedVersions(IStorage storage)
		{
			List<IStorageTableVersion> storedTableVersions = ReadStoredTableVersions(storage);
			if (storedTableVersions == null)
			{
				return;
			}

			var comparer = new StorageTableVersionComparer(true, true, false, false, false, false);
			// Intersect returns elements of the first sequence, so the rows written below are the
			// current ones; their tables are dropped first.
			IEnumerable<IStorageTableVersion> changedTableVersions = StorageTableVersions.Intersect(storedTableVersions, comparer);
			if (!changedTableVersions.Any())
			{
				return;
			}

			foreach (string tableName in changedTableVersions.Select(tableVersion => tableVersion.StorageTableName).Where(name => storage.Scheme.TableExists(name)))
			{
				storage.Scheme.RemoveTable(tableName);
				Log.InfoFormat(StringResolver.Resolve("", 61532), tableName, storage.Name);
			}

			storage.Query.Update(changedTableVersions.Cast<IStorableItem>().ToArray(), true);
		}

		private void AddMissingTableVersions(IStorage storage)
		{
			List<IStorageTableVersion> storedTableVersions = ReadStoredTableVersions(storage);
			if (storedTableVersions == null)
			{
				return;
			}

			// Current rows with no stored equal are inserted as new version rows.
			IEnumerable<IStorageTableVersion> missingTableVersions = StorageTableVersions.Except(storedTableVersions, new StorageTableVersionComparer(false, false, false, false, false, false));
			if (!missingTableVersions.Any())
			{
				return;
			}

			storage.Query.Insert(missingTableVersions.Cast<IStorableItem>().ToArray());
		}

		private static List<IStorageTableVersion> ReadStoredTableVersions(IStorage storage)
		{
			// Null means the storage has no version table; every caller treats that as nothing to
			// do.
			if (!storage.Scheme.TableExists(StringResolver.Resolve("", 61496)))
			{
				return null;
			}

			return storage.Query.Select<IEnumerable<StorageTableVersion>>(StorageTableVersion.Create, StringResolver.Resolve("", 61496)).Cast<IStorageTableVersion>().ToList();
		}

		#endregion // TableVersions

		#region SchemaFileVersionsCheck
		private IEnumerable<IStorageTableVersion> StorageTableVersions
		{
			get
			{
				// Returns the static cache once it is filled.
				if ( _currentStorageTableVersions != null )
					return _currentStorageTableVersions;
				
				string fileName = Path.Combine(PeldevioApplication.StartupPath, FileNaming.UpgradeFileName);
				IStorageTableVersions storageTableVersions = _storageTableVersionsServiceCFFactory.Value.DeserializeStorageTableVersionsFile(fileName);
				if (storageTableVersions == null)
				{
					// A null result yields a new empty list that is not cached, so the file is
					// read again next time.
					return new List<IStorageTableVersion>();
				}

				_currentStorageTableVersions = storageTableVersions.Versions;
				return _currentStorageTableVersions;
			}
		}
		#endregion

		private static void UpdateStorageProjectSettings(IStorage storage)
		{
			storage.Query.Update(new[] { new StorageProjectSettings(ProjectGuid, AssemblyVersion) }, true);
		}

		private void InitializeExistingStorageSchemaFile(IStorage storage)
		{
			// An existing storage is verified with backup allowed.
			if ( storage.Exists() )
			{
				VerifyStorageIntegrity(storage, true);
				return;
			}

			// A missing storage that may be converted has its old-provider copy verified without a
			// backup before VerifyStorageSchema converts it. Otherwise a missing storage is
			// restored from its internal backup if one exists.
			if (UseDefaultStorageProvider())
			{
				// Check if a database exist with the current storage but in the default storage provider
				using (var storageSchema = StorageService.CreateStorage(storage.Name, ProjectSpecificStorageProviderSettings))
				{
					if (!storageSchema.Exists())
					{
						return;
					}

					VerifyStorageIntegrity(storageSchema, false);
				}
			}
			else if (storage.InternalBackupExists())
			{
				RestoreInternalBackup(storage, new StringBuilder());
			}
		}

		private void VerifyStorageIntegrity(IStorage storage, bool allowBackup = true)
		{
			bool restoredFromBackup = false;
			// Backup is planned only when the caller allows it and the storage has BackupAtStartup
			// set.
			bool shouldBackup = allowBackup && storage.BackupAtStartup;
			StringBuilder messageBuilder = new StringBuilder(storage.Name + " - " + TextsCF.StorageIntegrityBackupInitiated);

			bool verified = VerifyDatabase(storage, messageBuilder);
			// A failed check is followed by a repair when supported; repair text is appended and
			// the storage checked again only when the repair reports success.
			if (!verified && storage.SupportsRepair)
			{
				if (DatabaseRepairAllowed(storage))
				{
					messageBuilder.Append(StringResolver.Resolve("", 61851) + TextsCF.StorageIntegrityRepairSuccessful);
					verified = VerifyDatabase(storage, messageBuilder);
				}
				else
				{
					messageBuilder.Append(StringResolver.Resolve("", 61851) + TextsCF.StorageIntegrityRepairFailed);
				}
			}

			if (!verified)
			{
				// Restoring from backup cancels the planned backup.
				verified = RestoreInternalBackup(storage, messageBuilder);
				restoredFromBackup = verified;
				shouldBackup = false;
			}

			if (shouldBackup)
			{
				RunInternalBackup(storage, messageBuilder);
			}

			if (!verified)
			{
				// A storage that is still not valid is reported and deleted so that it is created
				// again. For example, a failed check with a failed repair and a missing backup
				// ends here.
				messageBuilder.Append(StringResolver.Resolve("", 61851) + TextsCF.StorageIntegrityStorageWillBeRecreated);
				SetErrorStatus(messageBuilder.ToString());
				storage.Delete();
				return;
			}

			if (restoredFromBackup)
			{
				// A warning is shown only when the storage was recovered from its backup.
				ShowWarning(messageBuilder.ToString());
			}
		}

		private void CleanupStorage(IStorage storage)
		{
			if (storage.SupportsCleanup)
			{
				storage.Cleanup();
			}
		}

		/// <summary>
		/// Restores the internal backup of the storage and verifies the restored database.
		/// </summary>
		/// <param name="storage"></param>
		/// <param name="log"></param>
		/// <returns>Returns TRUE if the backup was restored and verified, FALSE otherwise.</returns>
		private bool RestoreInternalBackup(IStorage storage, StringBuilder log)
		{
			bool verified = false;
			string restoreError = string.Empty;

			// Only a successful restore is checked again; Failed and BackupDoesNotExist return
			// false with their text appended, and any other result appends empty text.
			RestoreBackupResult result = storage.RestoreInternalBackup();

			switch (result)
			{
				case RestoreBackupResult.Success:
					restoreError = string.Format(CultureInfo.InvariantCulture, StringResolver.Resolve("", 59573), TextsCF.StorageIntegrityBackupRestored, TextsCF.MayResultInLossOfData);
					verified = VerifyDatabase(storage, log);
					break;
				case RestoreBackupResult.Failed:
					restoreError = TextsCF.StorageIntegrityRestoringBackupFailed;
					break;
				case RestoreBackupResult.BackupDoesNotExist:
					restoreError = TextsCF.StorageIntegrityBackupDoesNotExist;
					break;
			}

			log.Append(StringResolver.Resolve("", 59311) + restoreError);
			return verified;
		}

		private bool VerifyDatabase(IStorage storage, StringBuilder log)
		{
			bool verified;
			string status = string.Format(TextsCF.StorageVerification, storage.Name);
			// The status stays on the splash screen while Verify runs.
			ServiceContainerCF.GetService<ISplashService>().AddMessage(status, false);
			var result = storage.Verify();
			switch (result)
			{
				case VerificationResult.Verified:
					verified = true;
					break;
				case VerificationResult.Error:
					log.Append(StringResolver.Resolve("", 62719) + TextsCF.StorageIntegrityCheckFailed);
					verified = false;
					break;
				case VerificationResult.NotAllowed:
					// NotAllowed shows the locking error and exits. CloseCurrentApplication
					// throws, so the splash message is not removed on that path.
					SetErrorStatus(TextsCF.LockingDatabaseFailed + StringResolver.Resolve("", 62719) + TextsCF.PleaseCloseAllOtherClients);
					CloseCurrentApplication();
					verified = false;
					break;
				default:
					verified = false;
					break;
			}
			ServiceContainerCF.GetService<ISplashService>().RemoveMessage(status);
			return verified;
		}

		private void RunInternalBackup(IStorage storage, StringBuilder messageBuilder)
		{
			string backupMessage = storage.Name + " - " + TextsCF.RunningBackup;
			ServiceContainerCF.GetService<ISplashService>().AddMessage(backupMessage, false);

			string backupFailedMessage;
			// A failed backup adds its reason to the message and shows it as an error; a
			// successful backup shows nothing.
			if (!InternalBackup(storage, out backupFailedMessage, true))
			{
				messageBuilder.Append(StringResolver.Resolve("", 63738) + backupFailedMessage);
				SetErrorStatus(messageBuilder.ToString());
			}
		}

		private bool InternalBackup(IStorage storage, out string message, bool suppressBackupException)
		{
			BackupResult backupResult = new BackupResult();
			// The direct path calls the storage with false. The queued path runs
			// InternalBackup(true) synchronously through the cached storage's queue, then reads
			// LatestBackupResult.
			if (suppressBackupException)
			{
				backupResult = storage.InternalBackup(false);
			}
			else
			{
				GetEnqueueSyncHelperOrNull(storage).EnqueueSync(q => storage.InternalBackup(true));
				backupResult = storage.LatestBackupResult;
			}

			if (backupResult == BackupResult.Success)
			{
				message = string.Empty;
				return true;
			}

			// When the last error was not BackupFailed, the backup-failed text is put before the
			// stored error text, separated by a blank line. A BackupFailed error already stored
			// that text, so the stored message is used alone.
			message = (_storageErrorType != StorageErrorType.BackupFailed)
				? (TextsCF.BackupFailed + "\n\n" + _storageErrorMessage) : _storageErrorMessage;
			return false;
		}

		private static void CloseCurrentApplication()
		{
			// Always throws after requesting exit, so no caller continues past this call.
			PeldevioApplication.Exit();
			throw new ControlledRequestForShutdownException(TextsCF.ShuttingDown);
		}

		private void ShowInfo(string message)
		{
			Log.Info(message);
			MessageBox.Show(message, TextsCF.Info, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
		}

		private void ShowWarning(string message)
		{
			Log.Warn(message);
			MessageBox.Show(message, TextsCF.Warning, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
		}

		private void ShowError(string message)
		{
			Log.Error(message);
			MessageBox.Show(message, TextsCF.Error, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
		}

		/// <summary>
		/// Shows nothing when no error text is stored.
		/// </summary>
		private void ShowError()
		{
			if (!string.IsNullOrEmpty(_storageErrorMessage))
			{
				ShowError(_storageErrorMessage);
			}
		}

		private void SetErrorStatus(string message)
		{
			// The stored text is also what SetStorageErrorSystemTag writes to the tags later.
			_storageErrorMessage = message;
			ShowError();
		}
		
		private bool DatabaseRepairAllowed(IStorage storage)
		{
			int allocatedBytes = 0;
			string action = string.Format(TextsCF.StorageRepair, storage.Name);
			ServiceContainerCF.GetService<ISplashService>().AddMessage(action, false);
			try
			{
				// On Windows CE, a storage that needs root space for repair gets a larger RAM disk
				// first.
				if(PeldevioApplication.IsWinCEPlatform && storage.RepairNeedsRootSpace)
				{
					allocatedBytes = AllocateExtraMemory(storage);
				}
				return storage.Repair();
			}
			catch (Exception)
			{
				// Any exception during repair counts as a failed repair.
				return false;
			}
			finally
			{
				// When the RAM disk was enlarged, the old size is set again. If that reports a
				// compact or partial reset, the application exits and reboots.
				if (allocatedBytes > 0 && ResetMemoryAllocation(allocatedBytes))
				{
					PeldevioApplication.ExitAndReboot();
				}
			}

		}

		private int AllocateExtraMemory(IStorage storage)
		{
			const int minimumAllocationSize = 1024*1024; // 1MB
			// Requests the storage size plus 1 MB; for example 5,000,000 bytes gives 6,048,576. A
			// size that does not fit in int makes Convert.ToInt32 throw, which
			// DatabaseRepairAllowed turns into false.
			int requestedStorageSpaceBytes = Convert.ToInt32(storage.Size) + minimumAllocationSize;
			int availableStorageSpace = NativeApi.GetRamDiskSize();
			// When the RAM disk is already large enough, 0 is returned and nothing is changed.
			if (requestedStorageSpaceBytes <= availableStorageSpace)
			{
				return 0;
			}

			if (NativeApi.SetRamDiskSize(requestedStorageSpaceBytes) != SysMemResult.Success)
			{
				return 0;
			}

			// Returns the previous size so it can be set again later, or 0 when the resize did not
			// succeed.
			return availableStorageSpace;
		}

		private bool ResetMemoryAllocation(int requestedStorageSpaceBytes)
		{
			var resizingResult = NativeApi.SetRamDiskSize(requestedStorageSpaceBytes);
			// True only when setting the size reports CompactReset or PartialReset, which triggers
			// a reboot in DatabaseRepairAllowed.
			return resizingResult == SysMemResult.CompactReset || resizingResult == SysMemResult.PartialReset;
		}

		private void RepairPrimaryKeys(IStorage storage, bool isVersionsFileMissing)
		{
			if (storage.Exists())
			{
				RepairAnyMultiplePrimaryKeys(storage, isVersionsFileMissing);
			}
		}

		private bool IsPrimaryKeyToBeResolved(IStorage storage, string tableName, IStorageColumnType tableVersionPrimaryKeyColumn, bool isVersionsFileMissing)
		{
			// A table with no primary key in the versions data is never rebuilt. A table without
			// any key in the storage is always rebuilt; one with a key is rebuilt only when
			// ColumnTypeIsAnIntegerDataType holds.
			if (tableVersionPrimaryKeyColumn == null)
			{
				return false;
			}

			string primaryKeyColumnName = storage.Scheme.GetPrimaryKeyColumnName(tableName);
			if (string.IsNullOrEmpty(primaryKeyColumnName))
			{
				return true;
			}

			return ColumnTypeIsAnIntegerDataType(storage, tableName, primaryKeyColumnName, isVersionsFileMissing);
		}

		private void RepairAnyMultiplePrimaryKeys(IStorage storage, bool isVersionsFileMissing)
		{
			foreach (string tableName in storage.Scheme.GetTableNames())
			{
				// Each table whose key needs resolving is read completely, dropped, and recreated
				// by the bulk insert with the versions key column marked as primary key, typed
				// long and given the versions auto-increment setting.
				IStorageColumnType tableVersionPrimaryKeyColumn = GetTableVersionPrimaryKeyColumn(tableName);
				if (!IsPrimaryKeyToBeResolved(storage, tableName, tableVersionPrimaryKeyColumn, isVersionsFileMissing))
				{
					continue;
				}

				string replaceDatabaseTableMessage = tableName + StringResolver.Resolve("", 59921) + TextsCF.RepairingPrimaryKey;
				Log.Info(replaceDatabaseTableMessage);
				ServiceContainerCF.GetService<ISplashService>().AddMessage(replaceDatabaseTableMessage, false);

				string primaryKeyColumnName = tableVersionPrimaryKeyColumn.Name;
				var databaseManager = storage as IDatabaseManagerLegacy;
				// For a storage that lacks IDatabaseManagerLegacy no data is read and the table is
				// not rebuilt; only the check after the rebuild applies.
				StorageDataTable tableContents = databaseManager != null ? databaseManager.GetTableData(tableName) : null;
				try
				{
					if (tableContents != null)
					{
						IStorageColumnType primaryKey = tableContents.ColumnTypes.FirstOrDefault(c => c.Name == primaryKeyColumnName);
						if (primaryKey != null)
						{
							primaryKey.IsPrimaryKey = true;
							primaryKey.IsAutoIncrement = tableVersionPrimaryKeyColumn.IsAutoIncrement;
							primaryKey.DataType = typeof(long);
						}

						storage.Scheme.RemoveTable(tableName);

						databaseManager.BulkInsertTableData( tableContents ); //Insert the update table in one bulk insert. 
					}
				}
				finally
				{
					tableContents?.Dispose();
				}

				ServiceContainerCF.GetService<ISplashService>().RemoveMessage(replaceDatabaseTableMessage);

				// A table that still has no primary key after the rebuild is reported and dropped.
				if (!string.IsNullOrEmpty(storage.Scheme.GetPrimaryKeyColumnName(tableName)))
				{
					continue;
				}
				
				string multiplePrimaryKeysMessage = tableName + StringResolver.Resolve("", 59921) + TextsCF.RepairingPrimaryKeyFailed;
				SetErrorStatus(multiplePrimaryKeysMessage);
				storage.Scheme.RemoveTable(tableName);
			}
		}

		private bool ColumnTypeIsAnIntegerDataType(IStorage storage, string tableName, string primaryKeyColumnName, bool isVersionsFileMissing)
		{
			// All three must hold: the preferences storage, a missing versions file, and a key
			// column of type int. For example an int key in the preferences storage on a first
			// start is widened to long.
			if (!IsSqlServerStorage(storage.Name))
			{
				return false;
			}
			if (string.IsNullOrEmpty(primaryKeyColumnName))
			{
				return false;
			}
			if (!isVersionsFileMissing)
			{
				return false;
			}
			return storage.Scheme.IsColumnDataType(tableName, primaryKeyColumnName, typeof(int));
		}

		private IStorageColumnType GetTableVersionPrimaryKeyColumn(string tableName)
		{
			IStorageColumnType tableVersionPrimaryKeyColumn = null;
			if (StorageColumnTypesFromVersions.ContainsKey(tableName))
			{
				// Returns the first column marked as primary key in the versions data, or null
				// when the table has none or is not listed.
				tableVersionPrimaryKeyColumn = StorageColumnTypesFromVersions[tableName].Where(du => du.Value.IsPrimaryKey).Select(du => du.Value).FirstOrDefault();
			}

			return tableVersionPrimaryKeyColumn;
		}
		
		#region StorageColumnType Parsing

		private Dictionary<string, Dictionary<string, IStorageColumnType>> StorageColumnTypesFromVersions
		{
			get
			{
				// Built once from the versions data and then reused.
				if ( _storageColumnTypesFromVersions != null )
					return _storageColumnTypesFromVersions;
				
				_storageColumnTypesFromVersions = new Dictionary<string, Dictionary<string, IStorageColumnType>>();

				foreach ( var du in StorageTableVersions )
				{
					// Tables with null or empty column lists are left out, so looking them up
					// later fails.
					if ( du.StorageColumnTypes == null )
						continue;
					
					if ( !du.StorageColumnTypes.Any() )
						continue;
					
					try
					{
						// ToDictionary throws ArgumentException on a repeated column name, and Add
						// throws it on a repeated table name. Either one leads to the duplicate
						// report and application exit; for a repeated table name no duplicate
						// column is found, so no message is shown.
						var scc = du.StorageColumnTypes.ToDictionary(d => d.Name);
						
						_storageColumnTypesFromVersions.Add(du.StorageTableName, scc);
					} 
					catch (ArgumentException)
					{
						LogTheDuplicateColumnName(du);
						
						CloseCurrentApplication();
					}
				}

				return _storageColumnTypesFromVersions;
			}
		}

		void LogTheDuplicateColumnName(IStorageTableVersion tableVersion)
		{		
			// Column names are grouped ignoring case and joined with "; "; for example Id, Name
			// and id yield Id.
			string columnName = string.Join("; ", tableVersion.StorageColumnTypes.GroupBy(c => c.Name, StringComparer.OrdinalIgnoreCase).Where(c => c.Count() > 1).Select(c => c.Key).ToArray());

			if (!string.IsNullOrEmpty(columnName))
			{
				SetErrorStatus(string.Format(TextsCF.DuplicateColumnNamesError, tableVersion.StorageTableName, columnName));
			}
		}
		#endregion

		#region CheckIfValidDb

		private static bool TableVersionsAreIdentical(StorageTableVersion lhs, StorageTableVersion rhs)
		{
			// Identical only when rhs exists and both guid and schema version match; a null rhs
			// counts as a mismatch.
			if (rhs != null && lhs.Guid == rhs.Guid)
			{
				return rhs.SchemaVersion == lhs.SchemaVersion;
			}
			return false;
		}

		private static IEnumerable<StorageTableVersion> ReadTableversionsFromStorage(IStorage storage)
		{
			try
			{
				// A read failure gives an empty list, so the comparison loop in IsValidDbSchema
				// checks no rows.
				return storage.Query.Select<IEnumerable<StorageTableVersion>>(StorageTableVersion.Create, StorageTableVersion.TableVersionTableName);
			}
			catch (StorageReaderException)
			{
				return new List<StorageTableVersion>();
			}
		}

		private static void CopyLocalSchemaFilesToSdCard(string sourceFile, string targetDirectory, string fileExtension)
		{
			// The new name is the source name without its extension plus the given extension; for
			// example Data.db with .x becomes Data.x. An existing file is overwritten.
			string targetFileName = ChangeFileExtension(Path.GetFileNameWithoutExtension(sourceFile), fileExtension);
			if (!Directory.Exists(targetDirectory))
			{
				Directory.CreateDirectory(targetDirectory);
			}
			File.Copy(sourceFile, Path.Combine(targetDirectory, targetFileName), true);
		}

		private static string ChangeFileExtension(string fileName, string currentSchemaFileExtension)
		{
			// An empty name is returned unchanged and gets no extension.
			if (string.IsNullOrEmpty(fileName))
			{
				return fileName;
			}
			return fileName + currentSchemaFileExtension;
		}

		private static void CleanUpDatabases(string directory)
		{
			try
			{
				// Deletes recursively; failures are logged and not rethrown, so cleanup in a
				// finally block cannot replace the real result.
				if (Directory.Exists(directory))
				{
					Directory.Delete(directory, true);
				}
			}
			catch (Exception ex)
			{
				Log.Error("Failed to delete directory: " + directory + StringResolver.Resolve("", 60294), ex);
			}
		}
		#endregion

		private void RemoveStorage(IStorage storage)
		{
			StorageCacheService.RemoveStorage(storage.Name);
		}

		#region LocalVersions
		private static void CreateVersionsFile()
		{
			// Stores the current provider display name as an XML string, which
			// GetDefaultStorageProvider reads on the next start. A missing or empty file is
			// created with write-through; an existing file is truncated and rewritten by
			// File.Create.
			var versionFileName = GetStorageProviderSettingsLocation();
			var serializer = new XmlSerializer(typeof(string));
			if (!FileHelper.ExistsAndNotEmpty(versionFileName))
			{
				using (FileStream fileStream = FileHelper.CreateWriteThrough(versionFileName))
				{
					serializer.Serialize(fileStream, ProjectStorageProviderSettings.DisplayName);
				}
			}
			else
			{
				using (var fs = File.Create(versionFileName))
				{
					serializer.Serialize(fs, ProjectStorageProviderSettings.DisplayName);
				}
			}
		}
		#endregion LocalVersions

		void IStoppable.Stop()
		{
			Stop();
		}

		void IStorageClientService.InitStorage(IStorage storage)
		{
			InitStorage(storage);
		}
		
		void IStorageClientService.UnInitStorage(IStorage storage)
		{
			UnInitStorage(storage);
		}

		bool IStorageClientService.InternalBackup(IStorage storage, out string message)
		{
			// Callers through the interface use the queued backup path.
			return InternalBackup(storage, out message, false);
		}
		
		void IStorageClientService.SetStorageErrorSystemTag(string errorMessage)
		{
			SetStorageErrorSystemTag(errorMessage);
		}

		bool IStorageClientService.IsValidDbSchema(string storageFileName)
		{
			const string temp = "temp";
			// A new guid per call gives each check its own temporary directory next to the checked
			// file.
			string tempstring = temp + Guid.NewGuid().ToString();
			
			string outpath = Path.Combine(Path.GetDirectoryName(storageFileName) ?? string.Empty, tempstring);
			IStorage storage = null;
			
			try
			{
				string localStorageName = Path.GetFileNameWithoutExtension(storageFileName);
				if (string.IsNullOrEmpty(localStorageName))
				{
					return false;
				}

				var localProjectSettings = PeldevioApplication.ProjectStorageProviderSettings as ILocallyHostedStorageProviderSettings;
				if (localProjectSettings == null)
				{
					return false;
				}

				string storageProviderName = localProjectSettings.DisplayName;
				string copyExtension = Constants.UpgradeFileExtension + StorageService.GetStorageProviderFileExtension(storageProviderName);
				
				// The file is copied into the temporary directory under the provider's file
				// extension and opened there with the size check turned off, so the original file
				// is never opened.
				CopyLocalSchemaFilesToSdCard(storageFileName, outpath, copyExtension);

				var storageSettings = new LocallyHostedProjectStorageProviderSettings(localProjectSettings) { CheckMaxSize = false, RootDirectory = outpath };

				try
				{
					storage = StorageService.CreateStorage(localStorageName, storageSettings);

					storage.Open();
				}
				catch
				{
					Log.Error("Schema file version error: CRC");
					return false;
				}

				string projectGuid = GlobalsBase.Instance != null ? GlobalsBase.Instance.SystemSettings.ProjectGuid.ToString() : Guid.Empty.ToString();
				// First throws when no row exists, which the outer catch turns into false.
				string projectGuidFromSetting = storage.Query.Select<IEnumerable<string>>(DataReaderToEnumerableConverter.Convert<string>, StringResolver.Resolve("", 63170), null, new[] { StringResolver.Resolve("", 61361) })
										   .First();
				if (projectGuid != projectGuidFromSetting)
				{
					Log.Error($"Invalid schema id. Expected {projectGuid}, but was {projectGuidFromSetting}");
					return false;
				}

				IList<StorageTableVersion> createdVersions = ReadTableversionsFromStorage(storage).ToList();
				IList<StorageTableVersion> deployedSchemaVersions = ReadTableversionsFromStorage(StorageCacheService.GetStorage(FileNaming.SchemaFileName)).ToList();
				var matchingVersions = true;
				int counter = 0;

				// Created rows are checked in order, up to the shorter of the two lists, each
				// against the deployed row with the same table name. For example 3 created rows
				// and 2 deployed rows checks only the first 2 created rows.
				while (counter < deployedSchemaVersions.Count && counter < createdVersions.Count)
				{
					var createdversion = createdVersions[counter];
					var deployedversion = deployedSchemaVersions.FirstOrDefault(scftv => scftv.StorageTableName == createdVersions[counter].StorageTableName);
					if (!TableVersionsAreIdentical(createdversion, deployedversion))
					{
						matchingVersions = false;
						break;
					}
					counter++;
				}

				if(!matchingVersions)
				{
					Log.Error(StringResolver.Resolve("", 61405));
				}

				return matchingVersions;
			}
			catch (Exception e)
			{
				Log.Error("Schema file version error: " + e.Message);
				return false;
			}
			finally
			{
				// The temporary storage and its directory are removed on every path, including
				// early returns.
				storage?.Delete();
				CleanUpDatabases(outpath);
			}
		}

		void IStorageClientService.MoveDatabaseFile(string storageName, string newRootStorageLocationDirectory, string fileExtension)
		{
			// An empty name, or project settings that are not locally hosted, throw before any
			// storage is created.
			if (string.IsNullOrEmpty(storageName))
			{
				throw new ArgumentException("Cannot be null or empty", "storage name");
			}

			var projectSpecificLocallyHostedSettings = PeldevioApplication.ProjectStorageProviderSettings as ILocallyHostedStorageProviderSettings;
			if (projectSpecificLocallyHostedSettings == null)
			{
				throw new NullReferenceException("Cast of storage provider settings to locally hosted provider failed");
			}
			var storageSettings = new LocallyHostedProjectStorageProviderSettings(projectSpecificLocallyHostedSettings) { CheckMaxSize = false, RootDirectory = newRootStorageLocationDirectory };

			// Creates the storage under the given root directory, backs it up with the given
			// extension, then deletes the storage at that root.
			using (var storage = StorageService.CreateStorage(storageName, storageSettings))
			{
				storage.Backup(fileExtension);
				storage.Delete();
			}
		}

		Bitmap IStorageClientService.StorageBitmap
		{
			// The same bitmap as the notifications use; null when the resource is missing.
			get { return StorageChangedNotificationBitmap; }
		}
		#endregion // METHODS
	}
}
