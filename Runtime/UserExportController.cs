/*
 * Exports the user-accounts security file by a route that depends on the environment. In design
 * mode a save dialog picks the target and securityService.Save writes it. On Windows CE the file
 * in the startup folder is copied to the hard-disk path, and elsewhere the file in the project's
 * local app-data folder goes to the folder from ResolveExportFolder. Both IReportExporter.Export
 * methods lead here and run on the application thread. Each route asks for confirmation and for
 * overwrite consent before writing, and reports completion.
 */
using Core.Api.Service;
using Peldevio.ApplicationFramework.Common.MultiLanguage;
using Peldevio.ApplicationFramework.Common.Utilities;
using Core.Utilities.IO;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;
using System;
using System.IO;
using System.Windows.Forms;

internal class UserExportController : ExportControllerBase, IReportExporter {

	/// <summary>
	/// Used as both source and destination file name, and as the file whose existence triggers the
	/// overwrite prompt.
	/// </summary>
	private const string SecurityIdentifier = "Security";

	public UserExportController() : base(ServiceContainerCF.GetService<ISecurityServiceCF>(), ServiceContainerCF.GetService<IMessageBoxServiceCF>()) {
	}

	public UserExportController(ISecurityServiceCF securityService, IMessageBoxServiceCF messageBoxService) : base(securityService, messageBoxService) {
	}

	/// <summary>
	/// Steps run in order: dialog, directory check, export confirmation, overwrite prompt, save.
	/// Only IOException is caught and shown; other save errors propagate.
	/// </summary>
	private void ExportUsersToUSBMemory() {
		string filePath, directoryName;
		var fileHelper = new FileHelperCF();

		using(var saveFileDialog = new SaveFileDialog()) {
			saveFileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
			saveFileDialog.FileName = StringResolver.Resolve("", 62490);

			if(saveFileDialog.ShowDialog() != DialogResult.OK)
				return;

			filePath = saveFileDialog.FileName;
			directoryName = Path.GetDirectoryName(filePath);
		}

		if(!fileHelper.DirectoryExists(directoryName)) {
			ShowDirectoryNotFoundMessage();
			return;
		}

		if(CheckIfUSBMemoryWasPullout())
			return;

		if(fileHelper.Exists(filePath) && !PromptToOverwrite())
			return;

		try {
			securityService.Save(filePath);
			NotifyUsersAreExported();
		} catch(IOException ex) {
			ShowIOError(ex);
		}
	}

	/// <summary>
	/// Passing true gives ResolveExportFolder isImport for the locations that forward it. A null
	/// result has already been reported, or was silent when no path resolved.
	/// </summary>
	private void ExportUsersAfterCheckConditions() {
		if(PeldevioApplication.IsInvNextSimulationMode) {
			messageBoxService.Show(TextsCF.NoExportUAInSimulationMode.GetTranslation(), string.Empty, true, null);
			return;
		}

		if(Environment.OSVersion.Platform == PlatformID.WinCE) {
			ExportUsersOnCE();
			return;
		}

		var usbMemoryPath = ResolveExportFolder(true);
		if(string.IsNullOrEmpty(usbMemoryPath))
			return;

		if(!EnsureDirectoryExists(usbMemoryPath))
			return;

		if(CopyFileSafely(PeldevioApplication.ProjectLocalAppDataFolder, SecurityIdentifier,
			usbMemoryPath, SecurityIdentifier))
			NotifyUsersAreExported();
	}

	/// <summary>
	/// Returns true only when basePath exists, the user confirms the export, and either no Security
	/// file is there yet or the user agrees to overwrite it.
	/// </summary>
	private bool EnsureDirectoryExists(string basePath) {
		var fileHelper = new FileHelperCF();
		var securityPath = Path.Combine(basePath, SecurityIdentifier);

		if(!fileHelper.DirectoryExists(basePath)) {
			ShowInsertUsbPrompt();
			return false;
		}

		if(CheckIfUSBMemoryWasPullout())
			return false;

		if(!fileHelper.Exists(securityPath) || PromptToOverwrite())
			return true;
		return false;
	}

	private void ExportUsersOnCE() {
		if(!EnsureDirectoryExists(HardDiskPath))
			return;

		// The source here is the startup folder rather than the local app-data folder used on
		// other platforms.
		if(CopyFileSafely(PeldevioApplication.StartupPath, SecurityIdentifier, HardDiskPath, SecurityIdentifier))
			NotifyUsersAreExported();
	}

	private void NotifyUsersAreExported() {
		messageBoxService.Show(TextsCF.ExportCompleted.GetTranslation(), TextsCF.ExportUsers.GetTranslation(),
			PeldevioMessageBoxButtons.OK, PeldevioMessageBoxIcon.Information, PeldevioDialogResult.OK);
	}

	/// <summary>
	/// Button2, No, is the default button, so accepting the default declines the overwrite.
	/// </summary>
	private bool PromptToOverwrite() => messageBoxService.Show(TextsCF.DestinationFileExists.GetTranslation(), TextsCF.Overwrite.GetTranslation() + "?",
			   PeldevioMessageBoxButtons.YesNo, PeldevioMessageBoxIcon.Question, PeldevioMessageBoxDefaultButton.Button2, PeldevioDialogResult.Yes) == PeldevioDialogResult.Yes;

	private void ShowDirectoryNotFoundMessage() => messageBoxService.Show(TextsCF.DirectoryCouldNotBeFound.GetTranslation(), TextsCF.Error.GetTranslation());

	/// <summary>
	/// Returns true, meaning abort, for any answer other than Yes to the export confirmation.
	/// </summary>
	private bool CheckIfUSBMemoryWasPullout() => messageBoxService.Show(TextsCF.UsersWillBeExported.GetTranslation(),
		TextsCF.ExportUsers.GetTranslation(), PeldevioMessageBoxButtons.YesNo, PeldevioDialogResult.Yes) != PeldevioDialogResult.Yes;

	/// <summary>
	/// Design mode always takes the save-dialog route, whatever the platform. Otherwise the work is
	/// marshaled with InvokeSynchronized when called off the application thread.
	/// </summary>
	private void PerformPlatformSpecificAction() {
		if(Core.Controls.Api.Designer.PeldevioDesignerProperties.IsInDesignMode) {
			ExportUsersToUSBMemory();
			return;
		}

		if(PeldevioApplication.InvokeRequired) {
			PeldevioApplication.InvokeSynchronized(() => ExportUsersAfterCheckConditions());
			return;
		}

		ExportUsersAfterCheckConditions();
	}

	// Explicit interface implementations
	void IReportExporter.Export(ExportLocation exportLocation) {
		// Set first so GetUSBPath picks the matching directory. The parameterless Export keeps
		// whatever Location was set last.
		Location = exportLocation;
		PerformPlatformSpecificAction();
	}

	void IReportExporter.Export() => PerformPlatformSpecificAction();
}
