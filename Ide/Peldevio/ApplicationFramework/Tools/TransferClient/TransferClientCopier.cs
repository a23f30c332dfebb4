/*
 * Copies the transfer client into an export target and then adjusts the copied client's
 * configuration for the current project. Copy builds the target subfolder and defaults the source
 * to the application startup path. It creates the folder and copies the source's transfer client
 * directory into it. It then rewrites the copied executable's config and finally writes the
 * transfer args file. The config step reads the project's production-mode flag through the lazily
 * held project manager, so a project must be loaded when Copy runs.
 */
using System.Configuration;
using System.IO;
using System.Linq;
using Core.Api.Service;
using Core.Api.Utilities;
using log4net;
using Peldevio.ApplicationFramework.Common.Constants;
using Peldevio.ApplicationFramework.Common.Utilities;
using Core.Utilities.IO;
using Core.Utilities.Assertion;
using static Peldevio.ApplicationFramework.Common.Constants.FileExtensions;
using static Peldevio.ApplicationFramework.Common.Constants.ApplicationPathConstants;
using static Peldevio.ApplicationFramework.Constants.CommandLineConstants;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.Transfer;
using Peldevio.ApplicationFramework.Tools.ProjectManager;
using Texts = Peldevio.ApplicationFramework.Resources.Texts.CommandTextsIde;

namespace Peldevio.ApplicationFramework.Tools.TransferClient
{
  public class TransferClientCopier : TransferCopierBase, ITransferClientCliCopier, ITransferClientCopier
  {
    private static readonly ILog Logger = LogManager.GetLogger(typeof(TransferClientCopier));
    private readonly DirectoryHelper directoryHelper = new DirectoryHelper();
    private readonly FileHelper fileHelper = new FileHelper();

    // ReSharper disable once UnusedMember.Global
    public TransferClientCopier()
      : this(ServiceContainerCF.GetServiceLazy<IProjectManager>())
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="TransferClientCopier" /> class.
    /// </summary>
    /// <param name="projectManager">The project manager.</param>
    public TransferClientCopier(ILazy<IProjectManager> projectManager)
    {
      // A null project manager is rejected at construction and not on first use.
      Assert.IsNotNull(projectManager, nameof(projectManager));

      m_ProjectManager = projectManager;
    }

    public void Copy(string targetPath, string sourcePath = null)
    {
      // Example: targetPath "C:\Out" gives "C:\Out" joined with TransferClientDirectoryName. The
      // copy always lands in that subfolder, never directly in targetPath.
      var targetTransferClientPath = Path.Combine(targetPath, TransferClientDirectoryName);

      if (sourcePath == null)
      {
        sourcePath = PeldevioApplication.StartupPath;
      }

      Logger.InfoFormat("Copying the transfer client to '{0}'...", targetTransferClientPath);
      Logger.InfoFormat("Preparing the {0}...", "transfer client files");

      // The folder is created before copying so the copy has a destination.
      directoryHelper.CreateDirectory(targetTransferClientPath);
      CopyFiles(targetTransferClientPath, sourcePath);
      // Runs last, after the files and config are in place.
      CreateTransferArgsFile(targetTransferClientPath, false, false);
    }

    private void CopyFiles(string transferClientPath, string sourcePath)
    {
      // The source is the same-named subfolder under sourcePath, mirroring the target layout.
      var transferClientSourcePath = Path.Combine(sourcePath, TransferClientDirectoryName);
      ((FileHelperCF)fileHelper).CopyDirectory(transferClientSourcePath, transferClientPath, true);
      setWindowsTitle(transferClientPath);
    }

    /// <summary>
    /// Edits the copied executable's .config file. FileAttributes.Normal clears every attribute so
    /// Save can write. The finally block puts back only the read-only flag, and does so even if the
    /// update throws.
    /// </summary>
    private void setWindowsTitle(string targetTransferClientPath)
    {
      var executablePath = string.Format("{0}\\{1}", targetTransferClientPath, TransferClientExecutableFileName);
      var filePath = executablePath + DotConfig;
      var readOnly = new FileInfo(filePath).IsReadOnly;
      File.SetAttributes(filePath, FileAttributes.Normal);
      // OpenExeConfiguration takes the executable path and resolves the .config file beside it.
      var configuration = ConfigurationManager.OpenExeConfiguration(executablePath);

      try
      {
        // The bool is stored as "True" or "False", from bool.ToString.
        updateAppSetting(configuration.AppSettings.Settings, BuildInProductionMode, m_ProjectManager.Value.Project.IsProductionMode.ToString());
        if (m_ProjectManager.Value.Project.IsProductionMode)
        {
          // Example: in production mode the title becomes ProductionBuildTitle, a space, then
          // Mode.
          updateAppSetting(configuration.AppSettings.Settings, WindowTitleKey, string.Format("{0} {1}", Texts.ProductionBuildTitle, Texts.Mode));
        }
        else
        {
          updateAppSetting(configuration.AppSettings.Settings, WindowTitleKey, string.Format("{0} {1}", Texts.TestBuildTitle, Texts.Mode));
        }
        configuration.Save();
      }
      finally
      {
        if (readOnly)
        {
          File.SetAttributes(filePath, FileAttributes.ReadOnly);
        }
      }
    }

    /// <summary>
    /// Only keys already present are updated and missing keys are never added, so the shipped
    /// config must already define BuildInProductionMode and WindowTitleKey.
    /// </summary>
    private void updateAppSetting(KeyValueConfigurationCollection settings, string key, string value)
    {
      if (settings.AllKeys.Any(k => k == key))
      {
        settings[key].Value = value;
      }
    }
  }
}
