/*
 * Rebuilds, runs and exports the current project. A rebuild saves the project, then cleans
 * provisioning files, then builds. A run starts the runtime engine as a child process, sets the
 * starting and running flags around it and raises started and stopped events. An export passes the
 * work to the project exporter and reports any returned text as a failure.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Forms;
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.CliProcess;

namespace Peldevio.ApplicationFramework.Tools.ProjectManager
{
    public partial class ProjectManager : ToolBaseIde, IProjectManager, INotifyPropertyChanged, IProjectItemFinder
    {
        public async Task BuildProjectAsync(string rstpPath, bool rebuild)
        {
            await BuildProjectInternalAsync(rstpPath, rebuild);
        }

        private async Task RebuildAsync()
        {
            await RebuildProjectAsync();
        }

        private async Task<bool> StartProjectAsync(bool rebuild)
        {
            return await RunProjectAsync(rebuild);
        }

        public async Task RebuildProjectAsync()
        {
            if (log.IsDebugEnabled)
            {
                log.Debug($"Entering RebuildProjectAsync.");
            }

            try
            {
                // If saving returns false, the method stops before any files are cleaned or any
                // build starts.
                if (!SaveProject(null))
                {
                    return;
                }
                
                CleanProvisioningFiles();
                
                await BuildProjectAsync(true);
            }
            catch (IOException ex)
            {
                HandleException(ex, TextsIde.RebuildFailedHeader);
                return;
            }
            catch (UnauthorizedAccessException ex)
            {
                HandleException(ex, TextsIde.RebuildFailedHeader);
                return;
            }
        }

        private async Task<bool> RunProjectAsync(bool rebuild)
        {
            // IsProjectStarting stays true for the whole run, not just the launch, because the
            // outer finally clears it only after the engine task has finished.
            this.IsProjectStarting = true;
            try
            {
                var cliToolPath = buildService.Value.GetExecutablePath();
                var workingDirectory = System.IO.Path.GetDirectoryName(cliToolPath);
                // A missing engine shows a message and returns false without raising
                // ProjectStarted or ProjectStopped.
                if (!File.Exists(cliToolPath))
                {
                    System.Windows.Forms.MessageBox.Show("Could not find runtime engine, please contact support: " + cliToolPath);
                    return false;
                }
                // The child process gets DOTNET_ROOT set to the SDK path from the environment
                // service.
                var environmentVariables = new Dictionary<string, string>
                {
                    {"DOTNET_ROOT", ixEnvironmentService.Value.GetDotNetSdkPath() }
                };
                // An elemental run uses console-window options, and any other run uses plain
                // options; both use the engine's folder as working directory.
                var processOptions = !this.IsElementalRun() ? new CliProcessOptions(workingDirectory, environmentVariables: environmentVariables) as CliProcessOptions : new ConsoleWindowCliProcessOptions(workingDirectory, environmentVariables: environmentVariables);
                var engineArguments = GetEngineArguments(rebuild);
                Task<int> runTask = this.cliProcessWrapper.RunAsync(cliToolPath, engineArguments, processOptions);

                this.IsProjectRunning = true;
                try
                {
                    this.FireProjectStarted();
                    // If runTask throws, ProjectStopped is still raised and IsProjectRunning is cleared.
                    await runTask;
                }
                finally
                {
                    this.FireProjectStopped();
                    this.IsProjectRunning = false;
                }
                // The exit code from runTask is not checked, so true only means the process task
                // completed.
                return true;
            }
            finally
            {
                this.IsProjectStarting = false;
            }
        }

        private async Task ExportProjectAsync(string rstpPath, string targetPath)
        {
            var result = await this.projectExporter.Value.ExportProjectAsync(rstpPath, targetPath, Project.Name, ((IProjectManager)this).GetProjectExecutableName(), Project.SystemRequirements);
            // The exporter signals failure with a non-empty string, and null or empty means
            // success.
            if (!string.IsNullOrEmpty(result))
            {
                // The failure event gets the header and details joined by a newline, and the
                // message box shows the raw result.
                this.FireProjectExportFailed(ErrorCodes.ExportingProjectFailed, rstpPath, string.Join(Environment.NewLine, TextsIde.ExportingProjectFailed, result), null);
                this.messageBoxService.Value.Show(result, TextsIde.ExportingProjectFailed);
            }
        }
    }
}
