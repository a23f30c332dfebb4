/*
 * Imports user accounts from a security XML file into the application's security service, started
 * through the document exporter interface. At run time it picks a path by mode and platform:
 * simulation modes only show a notice, Windows CE reads from the fixed hard disk path, and other
 * platforms ask for an export folder. Both of those paths check that the folder and file exist,
 * ask for confirmation, and copy Table_Security.xml into the project's local app data folder. Only
 * after a successful copy do they load that copy and report completion. In design mode a file
 * dialog lets the user pick any XML file, which is loaded in place.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Common.Utilities;
using Core.Utilities.IO;
using Peldevio.ApplicationFramework.Common.MultiLanguage;

internal class UserImportController : ExportControllerBase, IDocumentExporter
{
#region constructors

/// <summary>
/// Takes the security and message box services from the global service container; the other
/// constructor lets callers supply them directly.
/// </summary>
public UserImportController(): base(Core.Api.Service.ServiceContainerCF.GetService<ISecurityServiceCF>(), Core.Api.Service.ServiceContainerCF.GetService<IMessageBoxServiceCF>())
{
}

public UserImportController(ISecurityServiceCF securityServiceCF, IMessageBoxServiceCF messageBoxService): base(securityServiceCF, messageBoxService)
{
    
}

#endregion constructors

/// <summary>
/// Used only in design mode. The dialog starts in My Documents, and cancelling it ends the import
/// with no message. The user is asked twice: first with the chosen path, then with the generic
/// import confirmation.
/// </summary>
void ManuallyExecute()
{
    string xmlName;

    using (OpenFileDialog fileDialog = new OpenFileDialog())
    {
        fileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
        fileDialog.FileName = "*.xml";
        if (fileDialog.ShowDialog() == DialogResult.OK)
            xmlName = fileDialog.FileName;
        else
            return;
    }

    FileHelperCF fileHelper = new FileHelperCF();
    if (fileHelper.Exists(xmlName) == false)
    {
        ShowFileExistError(xmlName);
        return;
    }

    if (IsOKToImport(xmlName) == false)
        return;

    if (messageBoxService.Show(TextsCF.ImportUserAccountsConfirmation, TextsCF.ImportUserAccounts, PeldevioMessageBoxButtons.YesNo, PeldevioMessageBoxIcon.Question, PeldevioMessageBoxDefaultButton.Button1, PeldevioDialogResult.Yes) != PeldevioDialogResult.Yes)
        return;

    // The chosen file is loaded directly from where it is, without being copied first.
    securityService.Load(xmlName);
}

void ExecuteImitatingPlatform()
{
    // The simulation flag is checked before the platform, so simulation mode never reaches either
    // import path.
    if (PeldevioApplication.IsInvNextSimulationMode)
        ShowNoImportInSimulation();
    else if (Environment.OSVersion.Platform == PlatformID.WinCE)
        ExecuteWhenRunningInCE();
    else
        ExecuteWhenOnAWPFPlatform();
}

void ExecuteWhenOnAWPFPlatform()
{
    string projectFilePath = ResolveExportFolder(true);
    // A null or empty folder ends the import silently; ResolveExportFolder is expected to have
    // dealt with any user interaction.
    if (string.IsNullOrEmpty(projectFilePath))
        return;

    bool canImport;
    string securityFileName;
    CheckPathsExist(projectFilePath, out canImport, out securityFileName);
    if (canImport == false)
        return;

    // The file keeps its name and is copied into local app data. securityFileName already points
    // at that copy, so loading happens only if the copy succeeded.
    if (CopyFileSafely(projectFilePath, TextsCF.Table + "_" + TextsCF.Security + ".xml", PeldevioApplication.ProjectLocalAppDataFolder, TextsCF.Table + "_" + TextsCF.Security + ".xml"))
    {
        securityService.Load(securityFileName);
        ShowImportUserCompleteDialog();
    }
}

void ExecuteWhenRunningInCE()
{
    if (PeldevioApplication.IsInCESimulationMode)
    {
        ShowNoImportInSimulation();
        return;
    }

    bool canImport;
    string securityFileName;
    // On CE the source folder is always HardDiskPath rather than one the user picks.
    CheckPathsExist(HardDiskPath, out canImport, out securityFileName);
    if (canImport == false)
        return;

    if (CopyFileSafely(HardDiskPath, TextsCF.Table + "_" + TextsCF.Security + ".xml", PeldevioApplication.ProjectLocalAppDataFolder, TextsCF.Table + "_" + TextsCF.Security + ".xml"))
    {
        securityService.Load(securityFileName);
        ShowImportUserCompleteDialog();
    }
}

/// <summary>
/// Checks run in order: folder, then file, then user confirmation. The first failure shows its own
/// message and clears canImport. securityFileName is set before any check, so it is always
/// assigned, and it names the destination copy, not the source.
/// </summary>
void CheckPathsExist(string importFolder, out bool canImport, out string securityFileName)
{
    canImport = true;
    string importFileName;

    importFileName = Path.Combine(importFolder, TextsCF.Table + "_" + TextsCF.Security + ".xml");
    securityFileName = Path.Combine(PeldevioApplication.ProjectLocalAppDataFolder, TextsCF.Table + "_" + TextsCF.Security + ".xml");

    FileHelperCF fileHelper = new FileHelperCF();

    if (fileHelper.DirectoryExists(importFolder) == false)
    {
        ShowInsertUsbPrompt();
        canImport = false;
        return;
    }

    if (fileHelper.Exists(importFileName) == false)
    {
        ShowFileExistError(importFileName);
        canImport = false;
        return;
    }

    if (IsOKToImport() == false)
    {
        canImport = false;
        return;
    }
}

bool IsOKToImport(string filePath)
{
    return messageBoxService.Show(string.Format("{0}" + Environment.NewLine + "{1}" + Environment.NewLine + "{2}", TextsCF.UsersWillBeImportedFrom.GetTranslation(), filePath, TextsCF.DoYouWantToContinue.GetTranslation()),
        TextsCF.ImportUsers.GetTranslation(), PeldevioMessageBoxButtons.YesNo, PeldevioDialogResult.Yes) == PeldevioDialogResult.Yes;
}

void ShowImportUserCompleteDialog()
{
    messageBoxService.Show(TextsCF.ImportCompleted.GetTranslation(), TextsCF.ImportUsers.GetTranslation(), PeldevioMessageBoxButtons.OK, PeldevioMessageBoxIcon.Information, PeldevioDialogResult.OK);
}

void ShowFileExistError(string filePath)
{
    messageBoxService.Show(string.Format("{0}" + Environment.NewLine + "{1}" + Environment.NewLine + "{2}", TextsCF.CannotFindTheFile.GetTranslation(), filePath, TextsCF.MakeSureTheFileIs.GetTranslation()), TextsCF.Error.GetTranslation());
}

bool IsOKToImport()
{
    string message = TextsCF.ImportUserAccountsConfirmation.GetTranslation();

    // For any location other than LocalCE, the location's enum name is formatted into the
    // UsersImported text and placed on a line above the confirmation. LocalCE shows only the
    // confirmation.
    if (Location != ExportLocation.LocalCE)
    {
        string exportLocationText = GetExportLocationText();
        message = string.Format(TextsCF.UsersImported.GetTranslation(), exportLocationText) + Environment.NewLine + message;
    }

    return (messageBoxService.Show(message, TextsCF.ImportUsers.GetTranslation(), PeldevioMessageBoxButtons.YesNo, PeldevioDialogResult.Yes) == PeldevioDialogResult.Yes);
}

string GetExportLocationText()
{
    return Location.ToString();
}

void Execute()
{
    // Outside design mode the platform path is marshalled onto the application thread when needed,
    // because it shows dialogs.
    if (!Core.Controls.Api.Designer.PeldevioDesignerProperties.IsInDesignMode)
    {
        if (PeldevioApplication.InvokeRequired)
            PeldevioApplication.InvokeSynchronized(new Action(ExecuteImitatingPlatform));
        else
            ExecuteImitatingPlatform();
        return;
    }

    ManuallyExecute();
}

    void IDocumentExporter.Export()
    {
        Execute();
    }

    void IDocumentExporter.Export(ExportLocation location)
    {
        // Location is set before Execute so the confirmation text names it. The parameterless
        // Export keeps whatever Location was set last.
        Location = location;
        Execute();
    }
}
