/*
 * Switches which project executable the machine launches by editing values under a local-machine
 * registry key, then starting that executable and ending the current process. RunTemplateProject
 * extracts a template archive found beside the active executable into a TemplateProject folder
 * under the default project path. It then saves the current active executable as the extension
 * project, points the active value at the template executable and starts it. RunExtensionProject
 * copies the saved extension value back into the active value. Both run inside RunAsyncBlockUI,
 * and paths read from the registry and the ini file are cached in fields.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using Core.Api.DI.PlatformFactory;
using Core.Api.Notification;
using Core.Api.Platform;
using Core.Api.ProjectOutput;
using Core.Api.Service;
using Core.Api.Utilities;
using Ionic.Zip;
using log4net;
using Microsoft.Win32;
using Peldevio.ApplicationFramework.CustomerExtensions.IntegratorSwapActiveProjectCF;
using Peldevio.ApplicationFramework.CustomerExtensions.IntegratorSwapActiveProjectCF.Resources;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.CustomerExtensions.IntegratorSwapActiveProject
{
    /// <summary>
    /// Generic service for IntegratorSwapActiveProject
    /// </summary>
    [PlatformFactory(typeof(IntegratorSwapActiveProjectService), typeof(IIntegratorSwapActiveProjectActions))]
    [PlatformFactoryUsage(TargetPlatform.Windows, CpuArchitecture.All)]
    [CopyToOutput("Ionic.Zip.dll", true)]
    internal sealed class IntegratorSwapActiveProjectService : IntegratorSwapActiveProjectServiceBase, IIntegratorSwapActiveProjectActions
    {
        /// <summary>
        /// Key under HKEY_LOCAL_MACHINE that holds the ActiveProject, ExtensionProject and
        /// DefaultProjectPath values; every access opens it through CreateSubKey, which creates it
        /// if it is missing.
        /// </summary>
        private const string ProjectKey = @"SOFTWARE\Beijers\Project";
        private const string ActiveProjectRegistryKeyName = @"ActiveProject";
        private const string ExtensionProjectRegistryKeyName = @"ExtensionProject";
        private const string DefaultProjectPathRegistryKeyName = @"DefaultProjectPath";
        private const string TemplateProjectFolderName = @"TemplateProject";
        private const string ExtensionProjectFolderName = @"ExtensionProject";

        private readonly ILazy<IMessageBoxServiceCF> m_MessageBoxService;
        private static readonly ILog Log = LogManager.GetLogger(typeof(IntegratorSwapActiveProjectService));

        /// <summary>
        /// These caches are filled on the first non-empty read; an empty result is not stored, so
        /// the next access reads the source again.
        /// </summary>
        private string m_ActiveProjectPath;
        private string m_DefaultProjectPath;
        private string m_TemplateProjectExeFileName;

        /// <summary>
        /// Constructs a new instance of the <see cref="IntegratorSwapActiveProjectService"/>
        /// </summary>
        public IntegratorSwapActiveProjectService() : this(ServiceContainerCF.GetServiceLazy<IMessageBoxServiceCF>())
        {
        }

        /// <summary>
        /// Constructs a new instance of the <see cref="IntegratorSwapActiveProjectService"/>
        /// </summary>
        /// <param name="messageBoxService">A <see cref="IMessageBoxServiceCF"/></param>
        public IntegratorSwapActiveProjectService(ILazy<IMessageBoxServiceCF> messageBoxService)
        {
            m_MessageBoxService = messageBoxService;
        }

        /// <inheritdoc />
        public void RunTemplateProject()
        {
            // The check, extraction and registry update all run in this delegate; when the
            // precondition fails, a message is shown and the process keeps running.
            RunAsyncBlockUI(() =>
            {
                if (PreconditionsSetForRunTemplateProject())
                {
                    // Extraction runs before the registry update, so TemplateProjectExeFileName
                    // reads project.ini only after the archive has been written out.
                    UnzipProject(ActiveProjectPath, TemplateProjectPath);
                    UpdateActiveProjectToTemplateProject();
                    // The new executable has already been started with /WaitForAppShutdown when
                    // this process exits with code 0.
                    Environment.Exit(0);
                }
            }, IntegratorSwapActiveProjectTexts.ReplacingWithTemplateProject);
        }

        /// <inheritdoc />
        public void RunExtensionProject()
        {
            RunAsyncBlockUI(() =>
            {
                if (PreconditionsSetForRunExtensionProject())
                {
                    UpdateActiveProjectToExtensionProject();
                    Environment.Exit(0);
                }
            }, IntegratorSwapActiveProjectTexts.ReplacingWithExtensionProject);
        }

        private bool PreconditionsSetForRunTemplateProject()
        {
            // The archive is looked for in the folder of the active executable: an ActiveProject
            // value of X\App\app.exe gives X\App\tem_TemplateProject.zip.
            bool ok = File.Exists(Path.Combine(ActiveProjectPath, @"tem_TemplateProject.zip"));
            if (!ok)
                m_MessageBoxService.Value.Show(IntegratorSwapActiveProjectTexts.NoTemplateProjectToReplaceWith);

            return ok;
        }

        private bool PreconditionsSetForRunExtensionProject()
        {
            // The swap is allowed only when the active folder has no template archive and a
            // non-empty ExtensionProject value is stored; if either fails, the
            // ExtensionProjectAlreadyRunning text is shown.
            bool ok = !File.Exists(Path.Combine(ActiveProjectPath, @"tem_TemplateProject.zip"));
            if (ok)
            {
                using (RegistryKey localMachineKey = Registry.LocalMachine)
                using (RegistryKey projectKey = localMachineKey.CreateSubKey(ProjectKey))
                    ok = !string.IsNullOrEmpty(projectKey.GetValue(ExtensionProjectRegistryKeyName) as string);
            }
            if (!ok)
                m_MessageBoxService.Value.Show(IntegratorSwapActiveProjectTexts.ExtensionProjectAlreadyRunning);

            return ok;
        }

        private void UpdateActiveProjectToTemplateProject()
        {
            using (RegistryKey localMachineKey = Registry.LocalMachine)
            using (RegistryKey projectKey = localMachineKey.CreateSubKey(ProjectKey))
            {
                // The current ActiveProject value is read fresh and saved as ExtensionProject
                // before the next lines overwrite it, so RunExtensionProject can restore it later.
                projectKey.SetValue(ExtensionProjectRegistryKeyName, ActiveProjectRegistryKeyValue);
                // The template folder is joined with the name from project.ini: default path D
                // with name tpl.exe gives D\TemplateProject\tpl.exe.
                string exeFileName = Path.Combine(TemplateProjectPath, TemplateProjectExeFileName);
                projectKey.SetValue(ActiveProjectRegistryKeyName, exeFileName);
                Process.Start(exeFileName, "/WaitForAppShutdown");
            }
        }

        private void UpdateActiveProjectToExtensionProject()
        {
            using (RegistryKey localMachineKey = Registry.LocalMachine)
            using (RegistryKey projectKey = localMachineKey.CreateSubKey(ProjectKey))
            {
                // The precondition check ensures a stored value exists before this is reached.
                string exeFileName = projectKey.GetValue(ExtensionProjectRegistryKeyName) as string;
                // The stored ExtensionProject value is left in place after the swap.
                projectKey.SetValue(ActiveProjectRegistryKeyName, exeFileName);
                Process.Start(exeFileName, "/WaitForAppShutdown");
            }
        }

        /// <summary>
        /// Extracts the template archive from the active project folder into outputPath and shows a
        /// progress notification while it works.
        /// </summary>
        private void UnzipProject(string activeProjectPath, string outputPath)
        {
            INotification notification = ShowNotification(IntegratorSwapActiveProjectTexts.UnzipTemplateProjects);
            try
            {
                using (ZipFile zip = ZipFile.Read(Path.Combine(activeProjectPath, @"tem_TemplateProject.zip")))
                {
                    foreach (ZipEntry entry in zip)
                    {
                        string filePath = Path.Combine(outputPath, entry.FileName);
                        // An entry is extracted only if its file is missing on disk or its archive
                        // timestamp is later than the file's last write time, so newer local files
                        // are kept; entry sub\a.dll maps to outputPath\sub\a.dll.
                        if (!File.Exists(filePath) || entry.LastModified > File.GetLastWriteTime(filePath))
                            entry.Extract(outputPath, ExtractExistingFileAction.OverwriteSilently);
                    }
                }
            }
            finally
            {
                // The notification is hidden even when reading or extracting throws.
                HideNotification(notification);
            }
        }

        private string TemplateProjectExeFileName
        {
            get
            {
                if (!string.IsNullOrEmpty(m_TemplateProjectExeFileName))
                    return m_TemplateProjectExeFileName;

                string projectIniFileName = Path.Combine(TemplateProjectPath, @"project.ini");
                // The whole file is decoded as UTF-16 and only its final path segment is kept, so
                // content some\folder\tpl.exe yields tpl.exe.
                m_TemplateProjectExeFileName = Path.GetFileName(File.ReadAllText(projectIniFileName, Encoding.Unicode));
                return m_TemplateProjectExeFileName;
            }
        }

        /// <summary>
        /// This value is not cached, so it returns the full executable path currently stored, or an
        /// empty string when the value is missing.
        /// </summary>
        private string ActiveProjectRegistryKeyValue
        {
            get
            {
                using (RegistryKey localMachineKey = Registry.LocalMachine)
                using (RegistryKey projectKey = localMachineKey.CreateSubKey(ProjectKey))
                    return projectKey.GetValue(ActiveProjectRegistryKeyName, string.Empty).ToString();
            }
        }

        private string ActiveProjectPath
        {
            get
            {
                if (!string.IsNullOrEmpty(m_ActiveProjectPath))
                    return m_ActiveProjectPath;

                using (RegistryKey localMachineKey = Registry.LocalMachine)
                using (RegistryKey projectKey = localMachineKey.CreateSubKey(ProjectKey))
                {
                    string exeFile = projectKey.GetValue(ActiveProjectRegistryKeyName, string.Empty).ToString();
                    // Only the directory part of the stored executable path is kept; a missing or
                    // empty value yields an empty path, which is read again on the next access.
                    m_ActiveProjectPath = string.IsNullOrEmpty(exeFile) ? string.Empty : Path.GetDirectoryName(exeFile);
                }
                return m_ActiveProjectPath;
            }
        }

        private string DefaultProjectPath
        {
            get
            {
                if (!string.IsNullOrEmpty(m_DefaultProjectPath))
                    return m_DefaultProjectPath;

                using (RegistryKey localMachineKey = Registry.LocalMachine)
                using (RegistryKey projectKey = localMachineKey.CreateSubKey(ProjectKey))
                    m_DefaultProjectPath = projectKey.GetValue(DefaultProjectPathRegistryKeyName, string.Empty).ToString();

                return m_DefaultProjectPath;
            }
        }

        /// <summary>
        /// With an empty DefaultProjectPath, this gives the relative path TemplateProject.
        /// </summary>
        private string TemplateProjectPath => Path.Combine(DefaultProjectPath, TemplateProjectFolderName);
    }
}
