/*
 * Finds and creates the folder that exports are written to, and offers helpers that copy a file
 * and report errors in translated message boxes. ResolveExportFolder calls GetUSBPath to turn the
 * Location property into a path through filePathLogic, then calls EnsureDirectory to append and
 * create an "Exports" subfolder. On failure it shows the error text and returns null. Location
 * must be set before ResolveExportFolder is called, because it chooses which directory kind is
 * asked for.
 */
using Peldevio.ApplicationFramework.Common.MultiLanguage;
using Peldevio.ApplicationFramework.Common.Utilities;
using Core.Utilities.IO;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;
using System;
using System.IO;

using Core.Api.DI.PlatformFactory;
using Core.Api.Service;

internal abstract class ExportControllerBase {

	protected const string HardDiskPath = @"\Hard Disk\";
	protected readonly ISecurityServiceCF securityService;
	protected readonly IMessageBoxServiceCF messageBoxService;
	/// <summary>
	/// This is taken from the service container when the instance is built, not passed in, so it
	/// cannot be swapped through the constructors.
	/// </summary>
	protected readonly IFilePathLogic filePathLogic = ServiceContainerCF.GetService<IPlatformFactoryService>().Create<IFilePathLogic>();

	private ExportLocation _exportLocation;
	public ExportLocation Location { get => _exportLocation; set => _exportLocation = value; }

	private const string IdentifierSecurity = "Security";
	/// <summary>
	/// Name of the subfolder that EnsureDirectory appends to every resolved export path.
	/// </summary>
	private const string IdentifierExport = "Exports";

	protected ExportControllerBase(ISecurityServiceCF securityService, IMessageBoxServiceCF messageBoxService) {
		this.securityService = securityService;
		this.messageBoxService = messageBoxService;
	}

	/// <summary>
	/// Returns false without copying when either folder is null or empty. Any exception from
	/// Path.Combine or from the copy is shown with ShowException and turned into false, so callers
	/// only need to check the result.
	/// </summary>
	protected bool CopyFileSafely(string sourceFolder, string sourceFileName, string destinationFolder, string destinationFileName) {
		try {
			if(string.IsNullOrEmpty(sourceFolder) || string.IsNullOrEmpty(destinationFolder))
				return false;

			var source = Path.Combine(sourceFolder, sourceFileName);
			var destination = Path.Combine(destinationFolder, destinationFileName);

			if(string.IsNullOrEmpty(destination))
				return false;

			var fileHelper = new FileHelperCF();
			fileHelper.CopyWriteThrough(source, destination);
			return true;
		} catch(Exception ex) {
			ShowException(ex);
			return false;
		}
	}

	/// <summary>
	/// Unlike ShowException, this adds a period after the first text and joins the error with ": "
	/// instead of " - ".
	/// </summary>
	protected void ShowIOError(IOException ex) => messageBoxService.Show(
		TextsCF.AnErrorOccurredWhileCopying.GetTranslation() + "." + Environment.NewLine +
		TextsCF.Error.GetTranslation() + ": " + ex.Message, TextsCF.Error.GetTranslation(), PeldevioMessageBoxButtons.OK, PeldevioMessageBoxIcon.Warning, PeldevioDialogResult.OK);

	protected void ShowException(Exception ex) => messageBoxService.Show(
		TextsCF.AnErrorOccurredWhileCopying.GetTranslation() + Environment.NewLine +
		TextsCF.Error.GetTranslation() + " - " + ex.Message, TextsCF.Error.GetTranslation(), PeldevioMessageBoxButtons.OK, PeldevioMessageBoxIcon.Warning, PeldevioDialogResult.OK);

	protected void ShowInsertUsbPrompt() =>
		messageBoxService.Show(TextsCF.PleaseInsertUSB.GetTranslation(), TextsCF.Error.GetTranslation());

	protected void ShowNoImportInSimulation() =>
		messageBoxService.Show(TextsCF.NoImportUAInSimulationMode.GetTranslation(), string.Empty, true, null);

	/// <summary>
	/// Returns the created export folder, or null. When GetUSBPath yields null or empty,
	/// EnsureDirectory returns an empty ErrorMessage, so hasError stays false and null comes back
	/// with no warning.
	/// </summary>
	public string ResolveExportFolder(bool isImport = false) {
		string driverPath = GetUSBPath(isImport);

		// A two-character result is taken as a bare drive specifier such as "E:", and the packages
		// folder path is joined onto it before "Exports" is added.
		driverPath = driverPath?.Length == 2 ? Path.Combine(driverPath, Peldevio.ApplicationFramework.Common.Runtime.GlobalsBase.Environment.Application.OS3PackagesFolderPathwithGUID) : driverPath;

		var directoryCheckResult = EnsureDirectory(driverPath);
		bool hasError = !directoryCheckResult.IsCreated && !string.IsNullOrEmpty(directoryCheckResult.ErrorMessage);
		if(directoryCheckResult != null && !hasError)
			return directoryCheckResult.OutputPath;

		// Reached only after EnsureDirectory caught a DirectoryNotFoundException, so the message
		// shown is that exception's text.
		ShowUsbNotConnectedOrValidWarning(directoryCheckResult.ErrorMessage);
		return null;
	}

	/// <summary>
	/// Only the ManufacturingSecureDigital and OEM cases pass isImport through; the others always
	/// pass true. UAUnit alone resolves under TargetRoot with the translated user-accounts name,
	/// and the default case matches ManufacturingElectronicSecureDigital.
	/// </summary>
	private string GetUSBPath(bool isImport) {
		switch(Location) {
			case ExportLocation.ManufacturingElectronicSecureDigital: return
				filePathLogic.GetTargetPathForFile(FileDirectory.USBMemory, true, null);
			case ExportLocation.ManufacturingSecureDigital: return
				filePathLogic.GetTargetPathForFile(FileDirectory.USBMemoryManufacturing, isImport, null);
			case ExportLocation.OEM: return
				filePathLogic.GetTargetPathForFile(FileDirectory.USBMemoryOEM, isImport, null);
			case ExportLocation.UAUnit: return
				filePathLogic.GetTargetPathForFile(FileDirectory.TargetRoot, true, TextsCF.UserAccounts.GetTranslation());
			default: return
				filePathLogic.GetTargetPathForFile(FileDirectory.USBMemory, true, null);
		}
	}

	private void ShowUsbNotConnectedOrValidWarning(string errMsg) => messageBoxService.Show(
			errMsg, TextsCF.ErrorCaption.GetTranslation(), PeldevioMessageBoxButtons.OK, PeldevioMessageBoxIcon.Information, PeldevioDialogResult.OK);

	/// <summary>
	/// Joins "Exports" with exactly one separator: "D:\Pkg\" gives "D:\Pkg\Exports", and "D:\Pkg"
	/// plus "\Exports" gives the same. Only DirectoryNotFoundException is caught, so other failures
	/// from CreateDirectory reach the caller.
	/// </summary>
	private ExportDirectoryResult EnsureDirectory(string directoryPath) {
		var result = new ExportDirectoryResult();
		try {
			if(string.IsNullOrEmpty(directoryPath)) {
				result.IsCreated = false;
				result.ErrorMessage = string.Empty;
				result.OutputPath = null;
				return result;
			}
			var usersDirectory = directoryPath + (directoryPath.EndsWith(Path.DirectorySeparatorChar.ToString()) ? IdentifierExport : Path.Combine(Path.DirectorySeparatorChar.ToString(), IdentifierExport));
			Directory.CreateDirectory(usersDirectory);
			result.OutputPath = usersDirectory;
			result.IsCreated = true;
		} catch(DirectoryNotFoundException err) {
			result.IsCreated = false;
			result.ErrorMessage = err.Message;
		}
		return result;
	}
}

/// <summary>
/// IsCreated true means OutputPath holds the created folder. ErrorMessage is filled only when
/// directory creation failed.
/// </summary>
internal class ExportDirectoryResult {
	private string _outputPath;
	private bool _isCreated;
	private string _errorMessage;

	public string OutputPath { get => _outputPath; set => _outputPath = value; }
	public bool IsCreated { get => _isCreated; set => _isCreated = value; }
	public string ErrorMessage { get => _errorMessage; set => _errorMessage = value; }
}
