/*
 * Copies the simulation files that build tools supply for a target into the generated project's IO
 * folder, and deletes temporary files ending in ".div_" or ".dia_" from a given folder.
 * AddSimulationFilesFromTools walks every tool from the lazily resolved tool manager and passes
 * each one on. Tools that do not implement IAdditionalStorage are skipped. Each file name a tool
 * returns is resolved against the startup path and copied flat into the IO folder, overwriting any
 * existing copy. The explicit interface members only forward to the internal methods.
 */
namespace Peldevio.ApplicationFramework.Tools.Build.BuildManager.Implementations
{
    using log4net;
    using Peldevio.ApplicationFramework.Common.Utilities;
    using System;
    using System.IO;
    using System.Linq;
    using System.Windows.Forms;
    using Core.Api.Service;
    using Core.Api.Tools;
    using Core.Api.ProjectTarget;
    using Core.Api.ProjectOutput;
    using global::Core.Utilities.Assertion;
    using Core.Api.Utilities;
    using Abstractions;
    
    /// <summary>
    /// Contains procedures to handle the files for a build.
    /// </summary>
    internal class BuildFilesHandler : IBuildFilesHandler
    {
        #region ---Private Fields---

        private readonly ILog log = LogManager.GetLogger(typeof(BuildFilesHandler));
        /// <summary>
        /// Resolved only on the first access to Value in AddSimulationFilesFromTools, so building
        /// this handler does not yet need the tool manager.
        /// </summary>
        private readonly ILazy<IToolManagerIde> toolManagerIde;

        #endregion ---Private Fields---

        /// <summary>
        /// Initializes a new instance of the <see cref="BuildFilesHandler"/> class.
        /// </summary>
        public BuildFilesHandler() :
            this(ServiceContainerCF.GetServiceLazy<IToolManagerIde>())
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BuildFilesHandler"/> class.
        /// </summary>
        /// <param name="toolManagerIde">The tool manager.</param>
        private BuildFilesHandler(ILazy<IToolManagerIde> toolManagerIde)
        {
            // Fails fast here rather than at the first build that reads the tool list.
            Assert.IsNotNull(toolManagerIde, nameof(toolManagerIde));
            this.toolManagerIde = toolManagerIde;
        }

        /// <summary>
        /// Adds the simulation files from tools.
        /// </summary>
        /// <param name="targetInfo">The target information.</param>
        /// <param name="target">The target.</param>
        internal void AddSimulationFilesFromTools(ITargetInfo targetInfo, ITarget target)
        {
            foreach (var tool in this.toolManagerIde.Value.Tools)
            {
                // The "as" cast yields null for tools without additional storage, which the callee
                // treats as "nothing to copy".
                this.CopySimulationFilesToTempDirectory(tool as IAdditionalStorage, targetInfo, target);
            }
        }

        /// <summary>
        /// Copies the simulation files. These files are only copied to the temp folder 
        /// </summary>
        /// <param name="simulationTool"> The simulation tool.</param>
        /// <param name="targetInfo">The target information.</param>
        /// <param name="target"> The target.</param>
        internal void CopySimulationFilesToTempDirectory(IAdditionalStorage simulationTool, ITargetInfo targetInfo, ITarget target)
        {
            if (simulationTool == null)
            {
                return; // Not all tools will support this...
            }

            // Each tool is asked for the files of this target only, by its id.
            var filenames = simulationTool.GetSimulationFiles(target.Id);
            for (var i = 0; i < filenames.Length; i++)
            {
                var filename = filenames[i];
                this.CopyFilesToTempDirectory(targetInfo, filename);
            }
        }

        private string CopyFileToDirectoryOverwriteIfExists(string source, string targetDirectory)
        {
            // A source with no directory part is treated as relative to the application startup
            // folder.
            if (Path.GetDirectoryName(source) == string.Empty)
            {
                source = Path.Combine(Application.StartupPath, source);
            }

            try
            {
                // A missing source is not an error; the method falls through and returns null.
                if (File.Exists(source))
                {
                    if (!Directory.Exists(targetDirectory))
                    {
                        Directory.CreateDirectory(targetDirectory);
                    }

                    // Only the file name is kept, so sub-folders are flattened. For example,
                    // "Sim\a.div_" becomes "<target>\a.div_".
                    var targetFile = Path.Combine(targetDirectory, Path.GetFileName(source));

                    File.Copy(source, targetFile, true);

                    // Clears the read-only flag on the copy, so a later overwrite or delete of it
                    // can succeed.
                    FileInfo fileInfo = new FileInfo(targetFile);
                    if (fileInfo.IsReadOnly)
                    {
                        fileInfo.IsReadOnly = false;
                    }

                    return targetFile;

                }
            }
            catch (Exception ex)
            {
                // Only the message is logged and null is returned, so a failed copy does not stop
                // the build.
                this.log.Error(ex.Message);
            }

            return null;
        }

        private void DeleteFilesInTempDivisibleFolder(string projectTempFilesDir)
        {
            if (!Directory.Exists(projectTempFilesDir))
                return;

            // Only the top folder is searched, and files are chosen by their name suffix alone.
            var files = Directory.GetFiles(projectTempFilesDir, "*", System.IO.SearchOption.TopDirectoryOnly).Where(s => s.EndsWith(".div_") || s.EndsWith(".dia_"));

            foreach (var file in files)
            {
                // Delete failures are not caught here and reach the caller.
                File.Delete(file);
            }
        }

        private void CopyFilesToTempDirectory(ITargetInfo targetInfo, string simulationFileName)
        {
            // If simulationFileName is already rooted, Path.Combine returns it unchanged and the
            // startup path is ignored.
            var fileName = Path.Combine(PeldevioApplication.StartupPath, simulationFileName);

            // For example, a GeneratedPath of "C:\Gen" gives "C:\Gen\Project\IO".
            var targetFile = Path.Combine(targetInfo.GeneratedPath, @"Project\IO");
            // The copied path, or null, is discarded, so callers cannot tell whether the copy
            // happened.
            this.CopyFileToDirectoryOverwriteIfExists(fileName, targetFile);
            
        }

        void IBuildFilesHandler.AddSimulationFilesFromTools(ITargetInfo targetInfo, ITarget target)
        {
            this.AddSimulationFilesFromTools(targetInfo, target);
        }

        void IBuildFilesHandler.CopySimulationFilesToTempDirectory(IAdditionalStorage simulationTool, ITargetInfo targetInfo, ITarget target)
        {
            this.CopySimulationFilesToTempDirectory(simulationTool, targetInfo, target);
        }

        void IBuildFilesHandler.DeleteProjectTempFiles(string targetTemp)
        {
            // Only the ".div_" and ".dia_" files are removed. Other files and sub-folders in
            // targetTemp remain.
            this.DeleteFilesInTempDivisibleFolder(targetTemp);
        }
    }
}
