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

public UserImportController(): base(Core.Api.Service.ServiceContainerCF.GetService<ISecurityServiceCF>(), Core.Api.Service.ServiceContainerCF.GetService<IMessageBoxServiceCF>())
{
}

public UserImportController(ISecurityServiceCF securityServiceCF, IMessageBoxServiceCF messageBoxService): base(securityServiceCF, messageBoxService)
{
    
}

#endregion constructors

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

    securityService.Load(xmlName);
}

void ExecuteImitatingPlatform()
{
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
    if (string.IsNullOrEmpty(projectFilePath))
        return;

    bool path1Exists;
    string xmlFileName2;
    CheckPathsExist(projectFilePath, out path1Exists, out xmlFileName2);
    if (path1Exists == false)
        return;

    if (CopyFileSafely(projectFilePath, TextsCF.Table + "_" + TextsCF.Security + ".xml", PeldevioApplication.ProjectLocalAppDataFolder, TextsCF.Table + "_" + TextsCF.Security + ".xml"))
    {
        securityService.Load(xmlFileName2);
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

    bool path1Exists;
    string xmlFileName2;
    CheckPathsExist("StartupPath", out path1Exists, out xmlFileName2);
    if (path1Exists == false)
        return;

    if (CopyFileSafely("StartupPath", TextsCF.Table + "_" + TextsCF.Security + ".xml", PeldevioApplication.StartupPath, TextsCF.Table + "_" + TextsCF.Security + ".xml"))
    {
        securityService.Load(xmlFileName2);
        ShowImportUserCompleteDialog();
    }
}

void CheckPathsExist(string path1, out bool path1Exists, out string xmlFileName2)
{
    path1Exists = true;
    string xmlFileName1;

    xmlFileName1 = Path.Combine(path1, TextsCF.Table + "_" + TextsCF.Security + ".xml");
    xmlFileName2 = Path.Combine(PeldevioApplication.ProjectLocalAppDataFolder, TextsCF.Table + "_" + TextsCF.Security + ".xml");

    FileHelperCF fileHelper = new FileHelperCF();

    if (fileHelper.DirectoryExists(path1) == false)
    {
        ShowInsertUsbPrompt();
        path1Exists = false;
        return;
    }

    if (fileHelper.Exists(xmlFileName1) == false)
    {
        ShowFileExistError(xmlFileName1);
        path1Exists = false;
        return;
    }

    if (IsOKToImport() == false)
    {
        path1Exists = false;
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
        Location = location;
        Execute();
    }
}
