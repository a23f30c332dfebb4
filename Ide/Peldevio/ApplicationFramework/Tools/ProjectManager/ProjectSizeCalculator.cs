using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text.Json.Nodes;
using Core.Api.ProjectTarget;
using Core.Api.Service;
using Core.Api.Utilities;
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Constants;
using Peldevio.ApplicationFramework.Tools.Alarm;
using Peldevio.ApplicationFramework.Tools.AuditTrail;
using Peldevio.ApplicationFramework.Tools.DataLogger;
using Peldevio.ApplicationFramework.Tools.Recipe;
using Peldevio.ApplicationFramework.Storage.Common;
using Peldevio.ApplicationFramework.Storage.Settings;

namespace Peldevio.ApplicationFramework.Tools.ProjectManager;

// ReSharper disable once LocalizableElement
internal partial class ProjectSizeCalculator
{
	private const long BytesInMegabyte = 1048576; // 1Mb in bytes
	private const long BytesInGigabyte = 1073741824; // 1GB in bytes

	private readonly ILazy<IProjectManager> projectManager;
	private readonly ILazy<IStorageService> storageService;
	private readonly ILazy<IOpcClientServiceIde> opcClientService;
	private readonly ILazy<ITargetService> targetService;
	private readonly ILazy<IProjectExportSettingsService> projectExportSettingsService;
	private readonly ILazy<IFileBlacklistService> fileBlacklistService;
	private readonly ILazy<IProjectItemFinder> projectItemFinder;

	public ProjectSizeCalculator()
		: this(ServiceContainerCF.GetServiceLazy<IProjectManager>(),
			ServiceContainerCF.GetServiceLazy<IStorageService>(),
			ServiceContainerCF.GetServiceLazy<IOpcClientServiceIde>(),
			ServiceContainerCF.GetServiceLazy<ISystemGenerationService>(),
			ServiceContainerCF.GetServiceLazy<ITargetService>(),
			ServiceContainerCF.GetServiceLazy<IProjectExportSettingsService>(),
			ServiceContainerCF.GetServiceLazy<IFileBlacklistService>(),
			ServiceContainerCF.GetServiceLazy<IProjectItemFinder>())
	{
	}

	internal ProjectSizeCalculator(ILazy<IProjectManager> projectManager, ILazy<IStorageService> storageService,
		ILazy<IOpcClientServiceIde> opcClientService, ILazy<ISystemGenerationService> systemGenerationService,
		ILazy<ITargetService> targetService, ILazy<IProjectExportSettingsService> projectExportSettingsService,
		ILazy<IFileBlacklistService> fileBlacklistService, ILazy<IProjectItemFinder> projectItemFinder)
	{
		this.projectManager = projectManager;
		this.storageService = storageService;
		this.opcClientService = opcClientService;
		this.targetService = targetService;
		this.projectExportSettingsService = projectExportSettingsService;
		this.fileBlacklistService = fileBlacklistService;
		this.projectItemFinder = projectItemFinder;
	}

	/// <summary>Calculates the size of a runtime binaries</summary>
	/// <returns>Size of binaries in bytes</returns>
	public long GetRuntimeBinariesSize()
	{
		return this.CalculateRuntimeBinariesSize();
	}

	/// <summary>
	/// Estimates the size of the application package built from the published binaries. The
	/// package holds the same binaries; no compression is assumed, so it takes the project size.
	/// </summary>
	/// <param name="projectSize">The estimated project size in bytes.</param>
	/// <returns>Size of the package in bytes</returns>
	public double GetPackageSize(double projectSize)
	{
		return projectSize;
	}

	/// <summary>Calculates the size of a runtime binaries</summary>
	/// <returns>Size of binaries in megabytes</returns>
	public double ConvertToMegabytes(double estimatedSize)
	{
		return estimatedSize / BytesInMegabyte;
	}

	/// <summary>Calculates the size of the alarms database</summary>
	/// <returns>Size of the alarms database in bytes</returns>
	public long GetAlarmDatabaseSize()
	{
		return this.CalculateMaximumAlarmDatabaseSize();
	}

	/// <summary>Calculates the size of a project database that contains Volatile Data Logger groups
	/// </summary>
	/// <returns>Size of volatile data logger groups in bytes</returns>
	public long GetVolatileDataLoggerSize()
	{
		return this.CalculateMaximumVolatileDataLogDatabaseSize();
	}

	/// <summary>Calculates the size of a project database that contains Volatile Recipe projects.
	/// </summary>
	/// <returns>Size of volatile recipe projects in bytes</returns>
	public long GetVolatileRecipeSize()
	{
		return this.CalculateMaximumVolatileRecipeDatabaseSize();
	}

	/// <summary>
	/// Calculates the size of project audit trail file on runtime.
	/// </summary>
	/// <returns>Size of audit trail file in bytes</returns>
	public long GetAuditTrailSize()
	{
		return this.CalculateAuditTrailSize();
	}

	/// <summary> 
	/// Calculates the size(in bytes) of tags configured to be non-volatile 
	/// </summary>
	/// <returns>size of non-volatile tags in bytes</returns>
	public long GetNonVolatileTagsSize()
	{
		return this.NonVolatileDatabaseSize();
	}

	/// <summary>
	/// Calculates the size of a project database that contains project configuration, alarms, volatile data log and volatile recipes
	/// </summary>
	/// <returns>Size of the project database in bytes</returns>
	public long GetProjectDatabaseSize()
	{
		return this.CalculateProjectDatabaseSize();
	}

	/// <summary>
	/// Calculates the size for database increments
	/// </summary>
	public long GetDatabaseIncrementSize()
	{
		return this.CalculateAdditionalDatabaseFileSize();
	}

	private static long GetDirectorySize(string runtimeBinaries)
	{
		// Entries are listed recursively and directories add 0. This stops FileInfo.Length from
		// being read on a directory path, which would throw.
		return Directory.GetFileSystemEntries(runtimeBinaries, "*", SearchOption.AllDirectories).Sum(a =>
			File.Exists(a) ? new FileInfo(a).Length : 0);
	}

	private long CalculateRuntimeBinariesSize()
	{
		// Publish settings are checked before measuring, because the doubling and the 76 MB
		// allowance assume these defaults.
		AssertPublishSettings();
		var projectPath = targetService.Value.CurrentTargetInfo.ProjectPath;
		// The folder path is built from the host's OS architecture, lowercased, which is used
		// twice along with the .NET moniker. It therefore finds only binaries published for the
		// architecture of the machine running this tool.
		var runtimeBinaries = Path.Combine(projectPath,
			$"{SettingsManager.RuntimeBinariesLocalPath}{RuntimeInformation.OSArchitecture.ToString().ToLower()}{SettingsManager.DotnetPlatformFolderSeparator}{DotNetSdkConfig.DotNetMoniker}{SettingsManager.DotnetPlatformFolderSeparator}{RuntimeInformation.OSArchitecture.ToString().ToLower()}");

		// No published runtime folder means nothing has been published yet, so the binaries size
		// is 0 instead of an error.
		if (!Directory.Exists(runtimeBinaries)) //no exe published
			return 0;

		var initialSize = GetDirectorySize(runtimeBinaries);
		// When the runtime config sets invariant globalization, 262144 bytes (a quarter of
		// BytesInMegabyte) is taken off the measured size before it is doubled. The value stays in
		// bytes even though the name ends in Mb.
		var initialSizeMb = UsesInvariantGlobalization(runtimeBinaries)
			? initialSize - BytesInMegabyte / 4
			: initialSize;
		// The estimate reserves twice the published size on the target. For example, 40 MB of
		// published files gives an 80 MB estimate before any self-contained allowance is added.
		double estimatedSize = 2 * initialSizeMb;


		if (projectExportSettingsService.Value.PublishSelfContained)
		{
			// app was published self contained with the framework, we need to add additional 76Mb space to application Size
			estimatedSize += 76 * BytesInMegabyte;
		}

		return estimatedSize < int.MaxValue ? (long)estimatedSize : -1;
	}

	private bool UsesInvariantGlobalization(string runtimeBinaries)
	{
		// The config file name comes from the project name. If the project is renamed and
		// published again, the file is looked up under the new name, and the method returns false
		// when it is not found.
		var configFileName = $"{((IProjectItem)projectManager.Value.Project).Name}.runtimeconfig.json";
		var jsonFile = Path.Combine(runtimeBinaries, configFileName);
		if (!File.Exists(jsonFile))
			return false;

		// Only the presence of the property counts, not its value. Any non-null
		// System.Globalization.Invariant entry, even false, counts as invariant. Malformed JSON
		// makes JsonNode.Parse throw out of the size calculation.
		return JsonNode.Parse(File.ReadAllText(jsonFile))?["runtimeOptions"]?["configProperties"]?[
			"System.Globalization.Invariant"] != null;
	}

	private void AssertPublishSettings()
	{
		Assert.IsTrue(projectExportSettingsService.Value.DefaultPublishReadyToRunProductionMode,
			$"{nameof(projectExportSettingsService.Value.DefaultPublishReadyToRunProductionMode)} set to false could cause higher startup times and higher CPU usage ");
		Assert.IsTrue(projectExportSettingsService.Value.DefaultPublishSelfContained,
			$"{nameof(projectExportSettingsService.Value.DefaultPublishSelfContained)} set to false will generate app that depends on the NET runtime already installed on target instead of carrying its own framework binaries. The size estimate assumes a Self contained app");

		Assert.IsFalse(projectExportSettingsService.Value.DefaultPublishTrimmed,
			$"{nameof(projectExportSettingsService.Value.DefaultPublishTrimmed)} set to true will generate app with Self contained framework binaries where it will try to trim unused methods/binaries which would be problem if we want to decrease file size that is deployed to target");
		Assert.IsFalse(projectExportSettingsService.Value.DefaultPublishSingleFile,
			$"{nameof(projectExportSettingsService.Value.DefaultPublishSingleFile)} set to true will generate app as one file, which should help on decreasing size on disk but will provide higher load times as the application will become unreadable until it all loads");
	}

	/// <summary>
	/// File paths are checked against the blacklist service, which decides whether a file is
	/// ignored.
	/// </summary>
	protected bool IsFileIgnored(string filePacth) => this.fileBlacklistService.Value.IgnoreFile(filePacth);

	/// <summary>
	/// Method used to calculate the maximum size of the alarms database
	/// The calculation is done by creating a List of type StorageColumnType that represents the columns in the alarm database table
	/// This List is used along with the EstimatedDatabaseTableSize method from database API  
	/// </summary>
	public long CalculateMaximumAlarmDatabaseSize()
	{
		var dbName = projectManager.Value.Project.StorageProviderSettings.DisplayName;
		PropertyInfo[] propertyInfos = typeof(AlarmEvent).GetProperties(BindingFlags.Public | BindingFlags.Instance);
		var storageColumnsList = new List<IStorageColumnType>();
		// Only public instance properties marked StoragePersist become columns, so adding that
		// attribute to AlarmEvent changes the estimate.
		foreach (var propertyInfo in propertyInfos.Where(x => x.GetCustomAttributes(typeof(StoragePersistAttribute), false).Any()))
		{
			// Enum properties are all mapped to typeof(Enum), so every enum column gets the same
			// storage size no matter which enum type it is.
			if (!propertyInfo.PropertyType.IsEnum)
				storageColumnsList.Add(new StorageColumnType(propertyInfo.Name, propertyInfo.PropertyType, false,
					false));
			else
				storageColumnsList.Add(new StorageColumnType(propertyInfo.Name, typeof(Enum), false, false));
		}

		var projectItems = projectItemFinder.Value.GetProjectItems(typeof(AlarmServer));
		long maximumAlarmDatabaseSize = 0;

		foreach (var alarmDesignerItem in projectItems)
			maximumAlarmDatabaseSize += CalculateAlarmServerDatabaseSize(dbName, storageColumnsList, alarmDesignerItem);

		return maximumAlarmDatabaseSize;
	}

	private long CalculateAlarmServerDatabaseSize(string dbName, List<IStorageColumnType> storageColumnsList, IDesignerProjectItem item)
	{
		long singleRowSize = 0;
		if (item.ContainedObject is not IAlarmServer alarmServer)
			return 0;

		GetLongestAlarmTexts(alarmServer, out var alarmName, out var description, out var additionalMessage);
		// Each text length is raised to at least 1, so an alarm server with no alarms or empty
		// texts still adds a non-zero per-row size.
		if (alarmName == 0)
			alarmName = 1;
		if (description == 0)
			description = 1;
		if (additionalMessage == 0)
			additionalMessage = 1;

		// The per-row size passed to the estimator is the sum of the three longest text lengths,
		// each already scaled by 4 bytes per character. For example, texts of 10, 20 and 5
		// characters give 40 + 80 + 20 = 140.
		singleRowSize += alarmName + description + additionalMessage;

		return this.storageService.Value.EstimatedDatabaseTableSize(dbName, storageColumnsList,
			alarmServer.MaxNumberOfAlarms, singleRowSize, 0);
	}


	/// <summary>
	/// Method used to calculate the maximum size of the volatile data log database.
	/// This will create a System.Collections.Generic.List of Storage.Common.StorageColumnType where each element reprezents the columns of the VDL table
	/// This list is used in the EstimatedDatabaseTableSize method to obtain the maximum size of the volatile data log database
	/// </summary>
	public long CalculateMaximumVolatileDataLogDatabaseSize()
	{
		var dbName = projectManager.Value.Project.StorageProviderSettings.DisplayName;
		var projectItems = projectItemFinder.Value.GetProjectItems(typeof(DataLogger.DataLogger));
		long maximumVolatileDataLogDatabaseSize = 0;

		foreach (var projectItem in projectItems)
		{
			if (projectItem.ContainedObject is not IDataLogger dataLogger)
				continue;

			// Disabled data loggers are left out completely. IsEnabled goes through
			// Convert.ToBoolean, so it is not treated as a plain bool here.
			if (!Convert.ToBoolean(dataLogger.IsEnabled))
				continue;

			maximumVolatileDataLogDatabaseSize += this.storageService.Value.EstimatedDatabaseTableSize(dbName,
				dataLogger.StorageColumnTypes,
				dataLogger.MaxNumberOfLogItems, 0, 1);
		}

		return maximumVolatileDataLogDatabaseSize;
	}

	/// <summary> 
	/// Method used to calculate the maximum size of the volatile recipe database
	/// Creates a list of type <see cref="IStorageColumnType"/> based on the number of fields in each recipe,
	/// this list will be used in the method <see cref="IStorageService.EstimatedDatabaseTableSize"/> to obtain
	/// the size of volatile recipes
	/// </summary>
	/// <returns>total size for volatile recipes</returns>
	public long CalculateMaximumVolatileRecipeDatabaseSize()
	{
		var dbName = projectManager.Value.Project.StorageProviderSettings.DisplayName;
		var projectItems = projectItemFinder.Value.GetProjectItems(typeof(Recipe.Recipe));
		long maximumVolatileRecipeDatabaseSize = 0;
		foreach (var projectItem in projectItems)
		{
			if (projectItem.ContainedObject is not IRecipe recipe)
				continue;

			maximumVolatileRecipeDatabaseSize += this.storageService.Value.EstimatedDatabaseTableSize(dbName,
				recipe.StorageColumnTypes,
				recipe.FieldNames.Count, 215, 0);
		}

		return maximumVolatileRecipeDatabaseSize;
	}

	/// <summary>
	/// Calculates the size for audit trail logs that will be stored on target
	/// </summary>
	private long CalculateAuditTrailSize()
	{
		long auditTrailFileSize = 0;

		foreach (var auditTrailProjectItem in projectItemFinder.Value.GetProjectItems(typeof(AuditTrail.AuditTrail)))
		{
			if (auditTrailProjectItem.ContainedObject is not IAuditTrail auditTrail)
				continue;

			// MaxSize is multiplied by 1024, so it is taken as kilobytes. For example, a MaxSize
			// of 500 gives 512000 bytes.
			auditTrailFileSize += auditTrail.MaxSize * 1024;
		}

		//in case the data was marked as SafeData the size is doubled
		if (this.IsSafeDataEnabled)
		{
			// With Safe Data on, the audit trail reserve is doubled.
			auditTrailFileSize *= 2;
		}

		// The additional database file size is added only when at least one audit trail
		// contributed space, so no audit trail means 0.
		if (auditTrailFileSize > 0)
		{
			auditTrailFileSize += this.CalculateAdditionalDatabaseFileSize();
		}

		return auditTrailFileSize;
	}

	/// <summary>
	/// Method used to calculate the maximum size of non-volatile tags
	/// The calculation is done by adding the number of tags * number of bytes each tag occupies 
	/// </summary>
	/// <returns>Returns the size of non-volatile tags in bytes</returns>
	private long NonVolatileDatabaseSize()
	{
		long nonVolatileTableSize = 0;

		// No client service or no global controller means no non-volatile tags can be counted, so
		// 0 is returned.
		if (opcClientService.Value == null || ((IOpcClientServiceCF)opcClientService.Value).GlobalController == null)
			return nonVolatileTableSize;

		var nonVolatileDataItemsList = ((IOpcClientServiceCF)opcClientService.Value).GlobalController.NonVolatileDataItems.ToList();

		if (nonVolatileDataItemsList.Any())
		{
			//The size represents the maximum number of KBytes that can be used for non-volatile tags columns
			nonVolatileTableSize = 50 * 1024;

			// This base is doubled to 102400 bytes when Safe Data is off. Each non-volatile tag
			// then adds 215 bytes: 10 tags with Safe Data off give 102400 + 2150, plus the
			// additional file size.
			if (!this.IsSafeDataEnabled)
			{
				nonVolatileTableSize *= 2;
			}

			nonVolatileTableSize += nonVolatileDataItemsList.Count * 215;

			//Size represents max estimated size of 50 KB for tags columns + 215 bytes for each tag + additional size of triggers for the event
			nonVolatileTableSize += this.CalculateAdditionalDatabaseFileSize();
		}

		return nonVolatileTableSize;
	}

	/// <summary>
	/// Gets the setting Safe Data for the current project 
	/// This will be used for calculating maximum database size based on Safe Data option 
	/// </summary>
	private bool IsSafeDataEnabled =>
		Convert.ToBoolean(projectManager.Value.Project.StorageProviderSettings.Settings
			.FirstOrDefault(a => a.Key.Equals(SettingConstants.SafeData))?.Value ?? 0);

	/// <summary>
	/// Gets the maximum database size configured for the current project
	/// </summary>
	protected double MaximumDatabaseSize
	{
		get
		{
			var setting = projectManager.Value.Project.StorageProviderSettings.Settings
				.FirstOrDefault(a => a.Key.Equals("MaxDatabaseSize"));
			// A missing MaxDatabaseSize setting returns 0, so the configured limit then never
			// overrides the computed estimate.
			if (setting == null)
				return 0;

			// The setting is in gigabytes. For example, "2" gives 2147483648 bytes.
			return Convert.ToDouble(setting.Value) * BytesInGigabyte;
		}
	}

	/// <summary>
	/// Method used to calculate the maximum size of the project database
	/// The calculation is done by using the size of the empty database and the maximum size of alarms, volatile data log and volatile recipe databases
	/// to obtain the size of the project database. 
	/// </summary>
	/// <returns>Estimated size of the database</returns>
	private long CalculateProjectDatabaseSize()
	{
		double estimatedSize = 0;
		var dbName = projectManager.Value.Project.StorageProviderSettings.DisplayName;
		var databaseEmpty =
			this.storageService.Value.EstimatedDatabaseEmptySize(dbName, 1, 1, 0);

		estimatedSize = databaseEmpty;
		// Each of these getters recomputes its estimate through the storage service on every call.
		estimatedSize += GetAlarmDatabaseSize() + GetVolatileDataLoggerSize() + GetVolatileRecipeSize();

		// The configured maximum size is used whenever it is larger than the computed total of the
		// empty database, alarms, volatile data log and volatile recipes.
		if (this.MaximumDatabaseSize > estimatedSize)
			estimatedSize = this.MaximumDatabaseSize;

		if (this.IsSafeDataEnabled)
			estimatedSize *= 2;

		// The additional database file size is added only when the estimate is positive.
		if (estimatedSize > 0)
		{
			estimatedSize += CalculateAdditionalDatabaseFileSize();
		}

		// Convert.ToInt64 rounds to the nearest value and throws OverflowException if the estimate
		// is beyond the long range.
		return Convert.ToInt64(estimatedSize);
	}

	/// <summary>
	/// This method returns the maximum file size of the plugin database
	/// </summary>
	private long CalculateAdditionalDatabaseFileSize()
	{
		var dbName = projectManager.Value.Project.StorageProviderSettings.DisplayName;
		var pages = GetPageCount();
		// The page count is passed to the storage service, which works out the size of the
		// additional database file.
		return storageService.Value.AdditionalDatabaseFileMaxSize(dbName,
			pages);
	}

	private long GetPageCount()
	{
		return 0;
	}

	/// <summary>
	/// Calculates the setting with the biggest length that can have a maximum value 
	/// </summary>
	/// <param name="alarmServer">The alarm server object for which we will calculate the setting</param>
	/// <param name="name">This will represent the settings with the biggest length from all items, here we will keep the length multiplied with 4 to preserve the ratio between the number of bytes that corresponds to a character</param>
	/// <param name="displayText">This will represent the settings with the biggest length from all items, here we will keep the length multiplied with 4 to preserve the ratio between the number of bytes that corresponds to a character</param>
	/// <param name="additionalMessage">This will represent the settings with the biggest length from all items, here we will keep the length multiplied with 4 to preserve the ratio between the number of bytes that corresponds to a character</param>
	private void GetLongestAlarmTexts(IAlarmServer alarmServer, out int name, out int displayText,
		out int additionalMessage)
	{
		name = 0;
		displayText = 0;
		additionalMessage = 0;

		foreach (var alarmGroupResult in alarmServer.AlarmGroups)
		{
			foreach (var itemResult in alarmGroupResult.AlarmItems)
			{
				// The cast throws if an alarm group holds an item that is not an AlarmItem.
				var alarmItem = (AlarmItem)itemResult;
				if (alarmItem.Text.Length * 4 > additionalMessage)
					additionalMessage = alarmItem.Text.Length * 4;

				if (alarmItem.Name.Length * 4 > name)
					name = alarmItem.Name.Length * 4;

				if (alarmItem.DisplayName.Length * 4 > displayText)
					displayText = alarmItem.DisplayName.Length * 4;
			}
		}
	}
}
