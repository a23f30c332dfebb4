/*
 * Runs a project build in a separate ProjectBuilder.exe process and turns its outcome into
 * Succeeded or Error events that carry CompilerResults. Start records the project path, launches
 * the builder with that path quoted as its only argument, and streams stdout and stderr lines to
 * the output window. When the process exits, HandleProcessExit picks the result source from the
 * exit code: the first line of the userLog file for a missing-file exit, otherwise a
 * BuildCompilerResult file deserialized from the project's directory. The project path stored by
 * Start is shared state that the exit handler and log loader read, so Start must run before them.
 */
namespace Peldevio.ApplicationFramework.Tools.Build
{
    using System;
    using System.IO;
    using System.CodeDom.Compiler;
    using System.Diagnostics;
    using System.Resources;
    using System.Runtime.Serialization;
    using System.Runtime.Serialization.Formatters.Binary;

    using Core.Api.Service;
    using Common.Utilities;
    using Resources.Texts;
    using Peldevio.ApplicationFramework.Interfaces;
    using log4net;

	/// <summary>
	/// BuildProcess
    /// </summary>
    internal class BuildProcess
    {
        /// <summary>
        /// Logger
        /// </summary>
        private static readonly ILog logger = LogManager.GetLogger(typeof(BuildProcess));

        /// <summary>
        /// ProjectBuilderExitCode
        /// </summary>
        private enum ProjectBuilderExitCode
        {
            /// <summary>
            /// Ok
            /// </summary>
            Ok = 0,

            /// <summary>
            /// BuildError
            /// </summary>
            BuildError = 1,

            /// <summary>
            /// FileNotFound
            /// </summary>
            FileNotFound = 2
        }

        /// <summary>
        /// Event statement for error when building.
        /// </summary>
        internal event EventHandler<CompilerResultEventArgs> Error;

        /// <summary>
        /// Event statement for succeeded in building.
        /// </summary>
        internal event EventHandler<CompilerResultEventArgs> Succeeded;

        /// <summary>
        /// File path of the project being built.
        /// </summary>
        private string filePathProject;

        /// <summary>
        /// Output window service.
        /// </summary>
        private IOutputWindowService outputWindowService;

        /// <summary>
        /// Error list service.
        /// </summary>
        private IErrorListService errorListService;

        /// <summary>
        /// Gets OutputWindow Service.
        /// </summary>
        private IOutputWindowService OutputWindow
        {
	        get
	        {
		        // The service is looked up on first use and then cached. A null lookup is not
		        // cached, so later accesses try again.
		        if (this.outputWindowService == null)
		        {
			        this.outputWindowService = ServiceContainerCF.GetServiceSafe<IOutputWindowService>();
		        }

		        return this.outputWindowService;
	        }
        }
         
        /// <summary>
        /// Gets ErrorList Service.
        /// </summary>
        private IErrorListService ErrorList
        {
	        get
	        {
		        // Same lazy lookup as OutputWindow: the service is cached once found, and a null
		        // lookup is retried on the next access.
		        if (this.errorListService == null)
		        {
			        this.errorListService = ServiceContainerCF.GetServiceSafe<IErrorListService>();
		        }

		        return this.errorListService;
	        }
        }

        /// <summary>
        /// Start process.
        /// </summary>
        /// <param name="filePath">File path.</param>
        [System.Diagnostics.CodeAnalysis.SuppressMessage(
            "Microsoft.Reliability",
            "CA2000:DisposeObjectsBeforeLosingScope",
            Justification = "Dispose() will do nothing.")]
        internal void Start(string filePath)
        {
            // Stored before launching because HandleProcessExit and LoadProjectBuilderLogText run
            // later, on exit, and derive the result and log file locations from this path.
            this.filePathProject = filePath;

            Process process = new Process();
            // Without this the Exited event is never raised, and no Succeeded or Error event would
            // follow.
            process.EnableRaisingEvents = true;
            // The lambda captures the local process so the handler can read ExitCode. Exited is
            // raised on a thread pool thread, so the events fired from the exit handler are raised
            // on that thread too.
            process.Exited += (s, e) => { this.HandleProcessExit(process.ExitCode); };

            // The path is wrapped in double quotes so that a path with spaces reaches the builder
            // as a single argument. For example, C:\My Projects\a.proj is passed as "C:\My
            // Projects\a.proj".
            ProcessStartInfo processStartInfo = new ProcessStartInfo(
                Path.Combine(PeldevioApplication.StartupPath, "ProjectBuilder.exe"),
                "\"" + filePath + "\"");

            // Redirecting the standard streams requires UseShellExecute to be false.
            processStartInfo.UseShellExecute = false;
            processStartInfo.RedirectStandardOutput = true;
            processStartInfo.RedirectStandardError = true;
            processStartInfo.WorkingDirectory = PeldevioApplication.StartupPath;

            process.StartInfo = processStartInfo;
            process.OutputDataReceived += new DataReceivedEventHandler(OutputDataReceived);
            // Both streams go to the same handler, so error and normal lines appear interleaved in
            // the output window in order of arrival.
            process.ErrorDataReceived += new DataReceivedEventHandler(OutputDataReceived);

            logger.InfoFormat("Building {0}", filePath);

            process.Start();
            // Asynchronous reading can begin only after Start. From then on, the handlers attached
            // above fire once per line on background threads.
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
        }

        /// <summary>
        /// Output data.
        /// </summary>
        /// <param name="sender">OutputDataReceived process sender.</param>
        /// <param name="e">Data.</param>
        private void OutputDataReceived(object sender, DataReceivedEventArgs e)
        {
	        // Nothing is printed when no output window service is available. The last event for
	        // each stream carries null Data to signal end of stream.
	        if (this.OutputWindow != null)
	        {
		        this.OutputWindow.Print(e.Data);
	        }
        }

        /// <summary>
        /// Handle process exit.
        /// </summary>
        /// <param name="exitcode">Exitcode.</param>
        private void HandleProcessExit(int exitcode)
        {
            CompilerResults compilerResults = null;

            // Logged for every exit, including exit code 0, so the log always records the project
            // and the code returned.
            string unKnowErrorText = string.Format(TextsIde.BuildProcessExitedWithErrorCode, this.filePathProject, exitcode);
            logger.InfoFormat(unKnowErrorText, new object[0]);
            // Only exit code 2 (FileNotFound) uses the builder's userLog. For example, a log whose
            // first line names a missing file becomes a single CompilerError with that text, which
            // makes HasErrors true and raises Error.
            if (exitcode == Convert.ToInt32(ProjectBuilderExitCode.FileNotFound))
            {
                string errorText = this.LoadProjectBuilderLogText();
                if (!string.IsNullOrEmpty(errorText))
                {
                    CompilerError compilerError = new CompilerError { ErrorText = errorText };
                    // The null argument is the temporary file collection; only the Errors list is
                    // used here.
                    compilerResults = new CompilerResults(null);
                    compilerResults.Errors.Add(compilerError);
                }
            }

            // Reached for exit codes 0, 1 and any other code. It is also reached for code 2 when
            // userLog is absent or its first line is empty.
            if (compilerResults == null)
            {
                compilerResults = this.LoadCompilerResult(filePathProject);
            }

            if (compilerResults != null)
            {
                // HasErrors ignores warnings, so a result that contains only warnings still raises
                // Succeeded.
                if (!compilerResults.Errors.HasErrors)
                {
                    this.OnSucceeded(compilerResults);
                }
                else
                {
                    this.OnError(compilerResults);
                }
            }
            else
            {
                // When no result could be loaded, Succeeded is raised with null results, so
                // subscribers must accept a null CompilerResults.
                this.OnSucceeded(compilerResults);
            }
        }

        /// <summary>
        /// Loads the compiler result.
        /// </summary>
        /// <param name="filePath">The file path.</param>
        /// <returns><see cref="CompilerResults"/></returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage(
            "Microsoft.Reliability",
            "CA2000:DisposeObjectsBeforeLosingScope",
            Justification = "Dispose() will do nothing.")]
        private CompilerResults LoadCompilerResult(string filePath)
        {
            CompilerResults results = null;
            // The result file is expected next to the project file and is named
            // BuildCompilerResult, with no extension.
            string resultFilepath = Path.Combine(Path.GetDirectoryName(filePath), "BuildCompilerResult");
            try
            {
                // OpenOrCreate creates an empty file when none exists. Deserializing that empty
                // stream throws a SerializationException, which is handled below.
                using (FileStream fstream = new FileStream(resultFilepath, FileMode.OpenOrCreate, FileAccess.Read))
                {
                    // The as-cast yields null if the file holds some other type, which then takes
                    // the same path as a failed read.
                    results = new BinaryFormatter().Deserialize(fstream) as CompilerResults;

                    // Errors are added to the error list here, before the caller chooses between
                    // Succeeded and Error. The userLog path in HandleProcessExit never calls this
                    // method, so its error is not added to the list.
                    if (this.ErrorList != null && results != null)
                    {
                        this.ErrorList.Add(results.Errors);
                    }
                }
            }
            catch (IOException ioException)
            {
                // Read failures are logged by message only and returned to the caller as null.
                results = null;
                logger.Error(ioException.Message);
            }
            catch (SerializationException serializationException)
            {
                results = null;
                logger.Error(serializationException.Message);
            }

            return results;
        }

        /// <summary>
        /// Raises the <see cref="E:Succeeded"/> event.
        /// </summary>
        /// <param name="results">The <see cref="CompilerResults"/> that indicates the product of the assembly.</param>
        protected virtual void OnSucceeded(CompilerResults results)
        {
	        if (this.Succeeded != null)
	        {
		        // Handlers run synchronously on the calling thread, which is the process exit
		        // thread when this is called from HandleProcessExit.
		        this.Succeeded(this, new CompilerResultEventArgs(results));
	        }
        }

        /// <summary>
        /// Raises the <see cref="E:Error"/> event.
        /// </summary>
        /// <param name="results">The <see cref="CompilerResults"/> that indicates the product of the assembly.</param>
        protected virtual void OnError(CompilerResults results)
        {
	        if (this.Error != null)
	        {
		        this.Error(this, new CompilerResultEventArgs(results));
	        }
        }

        /// <summary>
        /// Loads userLog.
        /// </summary>
        /// <returns>string</returns>
	    private string LoadProjectBuilderLogText()
        {
            // The log is read from a file named userLog in the project's directory, so it relies
            // on filePathProject being set by Start.
            string filepath = Path.Combine(Path.GetDirectoryName(this.filePathProject), "userLog");
            if (File.Exists(filepath))
            {
	            using (StreamReader stream = File.OpenText(filepath))
	            {
		            // Only the first line is returned. A missing or empty file yields an empty
		            // string, which HandleProcessExit treats as no log.
		            if (!stream.EndOfStream)
		            {
			            return stream.ReadLine();
		            }
	            }
            }
         
            return string.Empty;
        }
    }
}
