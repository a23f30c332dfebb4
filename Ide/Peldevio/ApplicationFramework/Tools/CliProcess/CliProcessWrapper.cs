/*
 * Starts an external executable and reports its exit code, either blocking in Run or as a
 * cancellable task in RunAsync. RunAsync goes through ExecuteProject. When the options are
 * ConsoleWindowCliProcessOptions with environment variables, ExecuteProject starts a batch file
 * made by BatchFileWrapper and strips the variables from the options; otherwise it starts the
 * executable through ExecuteProjectInternal. The static Read helpers only alter StartInfo, so they
 * must run before the process starts.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;

using log4net;

using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.Tools.Extensions.Process;

namespace Peldevio.ApplicationFramework.Tools.CliProcess
{
    public sealed partial class CliProcessWrapper : ICliProcessWrapper
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(CliProcessWrapper));

        public int Run(string executablePath, string executableArguments, CliProcessOptions options = null)
        {
            var process = this.ExecuteProjectInternal(executablePath, executableArguments, options);

            process.WaitForExit();

            return process.ExitCode;
        }

        public async Task<int> RunAsync(string executablePath, string executableArguments, CliProcessOptions options = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            var exitCode = -1;

            var process = this.ExecuteProject(executablePath, executableArguments, options);

            // Cancellation kills the process instead of abandoning the wait, so the await below
            // still ends only once the process has exited.
            var registration = cancellationToken.Register(() => KillProcess(process));

            try
            {
                // No token is passed because the kill above is what ends the wait; disposing the
                // registration in finally stops a later cancel from killing an exited process.
                await process.WaitForExitAsync(CancellationToken.None);
            }
            finally
            {
                registration.Dispose();
            }

            // The parameterless WaitForExit also waits for redirected streams to reach their end,
            // so every callback line arrives before ExitCode is read; LongRunning keeps this
            // blocking wait off the thread pool.
            await Task.Factory.StartNew(process.WaitForExit, TaskCreationOptions.LongRunning);

            exitCode = process.ExitCode;
            // After a cancel the exit code of the killed process is discarded and the caller gets
            // OperationCanceledException instead.
            cancellationToken.ThrowIfCancellationRequested();

            return exitCode;
        }

        /// <summary>
        /// Requires UseWrapperBatchFile to be true; the wrapper file becomes the executable and is
        /// started with empty arguments.
        /// </summary>
        private Process ExecuteProject(string executablePath, string executableArguments, ConsoleWindowCliProcessOptions options = null)
        {
            Assert.IsTrue(options.UseWrapperBatchFile);

            var wrapper = BatchFileWrapper.CreateBatchFileWrapper(executablePath, executableArguments, options);

            // Pass environment to wrapper and not to process
            options = options.CloneWithoutEnvironmentVariables();

            return this.ExecuteProjectInternal(wrapper, string.Empty, options);
        }

        private Process ExecuteProject(string executablePath, string executableArguments, CliProcessOptions options)
        {
            Process process = null;

            var consoleWindowCliProcessOptions = options as ConsoleWindowCliProcessOptions;

            // The cast variable has the ConsoleWindowCliProcessOptions type, so the call below
            // binds to the more specific overload instead of recursing into this one.
            if (consoleWindowCliProcessOptions != null && consoleWindowCliProcessOptions.UseWrapperBatchFile)
                process = this.ExecuteProject(executablePath, executableArguments, consoleWindowCliProcessOptions);
            else process = this.ExecuteProjectInternal(executablePath, executableArguments, options);
            return process;
        }
        private static void ReadTextFromStandardOutput(Process process, CliProcessOptions options)
        {
            if (options == null || options.ReceiveOutput == null)
            {
                return;
            }

            process.StartInfo.RedirectStandardOutput = true;
            // Data is null when the stream ends; InvokeWithPayload drops that case, so callbacks
            // only see real lines.
            process.OutputDataReceived += (sender, e) => InvokeWithPayload(options.ReceiveOutput, e.Data);

            if (options.TextEncoding != null)
            {
                process.StartInfo.StandardOutputEncoding = options.TextEncoding;
            }
        }

        private static void ReadTextFromStandardError(Process process, CliProcessOptions options)
        {
            if (options?.ReceiveError == null)
            {
                return;
            }

            process.StartInfo.RedirectStandardError = true;
            process.ErrorDataReceived += (sender, e) => InvokeWithPayload(options.ReceiveError, e.Data);

            if (options.TextEncoding != null)
            {
                process.StartInfo.StandardErrorEncoding = options.TextEncoding;
            }
        }

        /// <summary>
        /// Kill throws if the process has already exited; catching and logging keeps that exception
        /// out of the cancellation callback that calls this.
        /// </summary>
        private static void KillProcess(Process process)
        {
            try
            {
                process.Kill();
            }
            catch (Exception e)
            {
                Logger.Warn("An error occurred when trying to kill the process.", e);
            }
        }

        private static void InvokeWithPayload(Action<string> target, string payload)
        {
            if (payload != null)
            {
                target(payload);
            }
        }
    }
}
