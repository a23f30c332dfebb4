/*
 * Copies client files into a transfer folder named by GetGlassDirectoryName under the target path.
 * It writes the transfer arguments file, edits the build settings in the executable's config file,
 * then copies the Binaries directory. The production or test mode is read from the current project
 * through the lazy project manager. The config edit temporarily clears the file's attributes and
 * restores the read-only flag afterwards.
 */
using Core.Api.Service;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Common.Utilities;
using Core.Utilities.IO;
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.SecureTransfer;
using System.Configuration;
using System.IO;
using System.Linq;

namespace Peldevio.ApplicationFramework.Tools.ProjectManager.vNext;

public class VNextTransferClientCopier : VNextTransferCopierBase, ITransferClientCliCopier, ITransferClientCopier
{
    private static readonly log4net.ILog log = log4net.LogManager.GetLogger(typeof(VNextTransferClientCopier));
    private readonly DirectoryHelper directoryHelper = new DirectoryHelper();
    private readonly FileHelper fileHelper = new FileHelper();

    public VNextTransferClientCopier() : this(ServiceContainerCF.GetServiceLazy<IProjectManager>())
    {
    }

    public VNextTransferClientCopier(ILazy<IProjectManager> projectManager)
    {
        Assert.IsNotNull(projectManager, "The project manager must not be null.");
        m_ProjectManager = projectManager;
    }

    /// <summary>
    /// When sourcePath is omitted or null, the application's startup path is used as the source.
    /// The steps run in order: arguments file, config update and binaries copy, then
    /// CreateDirectory on the same folder.
    /// </summary>
    public void Copy(string targetPath, string sourcePath = null)
    {
        var glassFiles = Path.Combine(targetPath, GetGlassDirectoryName());

        if (sourcePath == null)
        {
            sourcePath = PeldevioApplication.StartupPath;
        }

        log.InfoFormat("=== Copy Start To {0} ===", glassFiles);

        CreateTransferArgsFile(glassFiles, compressImages: false, outputExpandedLogicProjectJson: false);
        CopyBinariesAndReports(glassFiles, sourcePath);
        directoryHelper.CreateDirectory(glassFiles);
        log.InfoFormat("=== TransferToFolderEnd {0} ===", ToolCommandTextsIde.TransferToFolderTitle);
    }

    /// <summary>
    /// The config under destinationDir is edited before the Binaries subfolder of sourceDir is
    /// copied into destinationDir.
    /// </summary>
    private void CopyBinariesAndReports(string destinationDir, string sourceDir)
    {
        const string binariesFolderName = "Binaries";
        SetBuildInformation(destinationDir, sourceDir);
        ((FileHelperCF)fileHelper).CopyDirectory(Path.Combine(sourceDir, binariesFolderName), destinationDir, true);
    }

    /// <summary>
    /// The first argument is the directory whose executable config is opened and saved.
    /// CopyBinariesAndReports passes its destination directory in that position.
    /// </summary>
    private void SetBuildInformation(string sourceDir, string destinationDir)
    {
        var targetExePath = $"{sourceDir}/{ProjectManagerConstants.ExecutableName}";
        var exeConfigPath = targetExePath + ProjectManagerConstants.ConfigFileExtension;
        var fileInfo = new FileInfo(exeConfigPath);
        // The read-only flag is recorded before the attributes are reset to Normal, so that Save
        // can write the file.
        var isReadOnly = fileInfo.IsReadOnly;
        File.SetAttributes(exeConfigPath, FileAttributes.Normal);
        var config = ConfigurationManager.OpenExeConfiguration(targetExePath);

        try
        {
            // The build type value is IsProductionMode as text, "True" or "False". The machine
            // role is then formatted with the production or the test build title.
            EnsureKeyValueConfigurationCollectionContainsValue(config.AppSettings.Settings, PeldevioApplication.BuildTypeConfigName, m_ProjectManager.Value.Project.IsProductionMode.ToString());
            if (m_ProjectManager.Value.Project.IsProductionMode)
            {
                EnsureKeyValueConfigurationCollectionContainsValue(config.AppSettings.Settings, PeldevioApplication.MachineRoleConfigName, string.Format("", CommandTextsIde.ProductionBuildTitle, CommandTextsIde.Mode));
            }
            else
            {
                EnsureKeyValueConfigurationCollectionContainsValue(config.AppSettings.Settings, PeldevioApplication.MachineRoleConfigName, string.Format("", CommandTextsIde.TestBuildTitle, CommandTextsIde.Mode));
            }

            config.Save();
        }
        finally
        {
            // Runs even when Save throws. Only the ReadOnly flag is put back, and only if the file
            // had it before.
            if (isReadOnly)
            {
                File.SetAttributes(exeConfigPath, FileAttributes.ReadOnly);
            }
        }
    }

    /// <summary>
    /// Overwrites a value only when the key already exists. A missing key is not added, so that
    /// setting stays absent from the saved config.
    /// </summary>
    private void EnsureKeyValueConfigurationCollectionContainsValue(KeyValueConfigurationCollection kvc, string key, string value)
    {
        if (kvc.AllKeys.Any(el => el == key))
        {
            kvc[key].Value = value;
        }
    }
}
