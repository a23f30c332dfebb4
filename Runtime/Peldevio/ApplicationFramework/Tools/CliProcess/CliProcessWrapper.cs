/*
 * Starts external command line processes and waits for them, either blocking with Run or
 * asynchronously with RunAsync, which can kill the process on cancellation. StartProcess is the
 * common path. It builds the start info from the optional options, applies environment variables
 * and output or error redirection before starting, and begins asynchronous line reading
 * afterwards. For console window options that carry environment variables, RunAsync instead writes
 * a wrapper batch file and starts that without the variables. Output and error lines reach the
 * caller's callbacks only when they are not null.
 */
using Core.Utilities.Assertion;
using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using log4net;

namespace Peldevio.ApplicationFramework.Tools.CliProcess
{
   /// <summary>
   /// A helper class for easily working with command line processes.
   /// Solves the pitfalls from standard C#'s <see cref="Process"/>.
   /// </summary>
   public sealed class CliProcessWrapper : ICliProcessWrapper
   {
      private static readonly ILog s_log = LogManager.GetLogger(typeof(CliProcessWrapper));

      /// <summary>
      /// Runs an executable file and blocks until the process is completed.
      /// </summary>
      /// <param name="executablePath">Path to the executable</param>
      /// <param name="executableArguments">Arguments to pass to the executable</param>
      /// <param name="options">Options for the underlying <see cref="Process"/></param>
      /// <returns>The program's exit code</returns>
      public int Run(string executablePath, string executableArguments, CliProcessOptions options = null)
      {
         // This calls StartProcess directly, so Run never uses the wrapper batch file path.
         Process process = StartProcess(executablePath, executableArguments, options);
         process.WaitForExit();
         return process.ExitCode;
      }

      /// <summary>
      /// Asynchronously runs an executable file and waits for the process to complete.
      /// </summary>
      /// <param name="executablePath">Path to the executable</param>
      /// <param name="executableArguments">Arguments to pass to the executable</param>
      /// <param name="options">Options for the underlying <see cref="Process"/></param>
      /// <param name="cancellationToken">A token to monitor for cancellation requests</param>
      /// <returns>An awaitable task completing when the process finishes</returns>
      public async Task<int> RunAsync(string executablePath, string executableArguments, CliProcessOptions options = null, CancellationToken cancellationToken = default)
      {
         using Process process = CreateProcess(executablePath, executableArguments, options);

         using CancellationTokenRegistration registration = cancellationToken.Register(() => KillProcess(process));

         // The cancellation registration above is made after the process has already started, and
         // it kills the process if cancellation is requested while waiting.
         try
         {
            await process.WaitForExitAsync();
         }
         catch (PlatformNotSupportedException)
         {
            // If asynchronous waiting throws PlatformNotSupportedException, a blocking wait runs
            // on a dedicated long-running thread, so the caller still gets an awaitable.
            await Task.Factory.StartNew(process.WaitForExit, TaskCreationOptions.LongRunning);
         }

         // A cancelled run throws OperationCanceledException here instead of returning an exit
         // code, even though the killed process has exited.
         cancellationToken.ThrowIfCancellationRequested();
         
         int exitCode = process.ExitCode;
         return exitCode;
      }

      private Process RunConsoleWindowAppWrapped(string executablePath, string executableArguments, ConsoleWindowCliProcessOptions options)
      {
         Assert.IsTrue(options.UseWrapperBatchFile, "Internal error. Options aren't configured to use a wrapper batch file.");
         // The path returned by the writer becomes the executable, and it is started with empty
         // arguments.
         string wrapperBatchFile = TempFileWriter.WriteDiagnosticsFile(executablePath, executableArguments, options);
         // The clone keeps the working directory but passes null for the variables, so
         // StartProcess applies none of them to the batch process itself.
         ConsoleWindowCliProcessOptions cleanOptions = options.CloneWithoutEnvironmentVariables();
         return StartProcess(wrapperBatchFile, string.Empty, cleanOptions);
      }

      private Process CreateProcess(string executablePath, string executableArguments, CliProcessOptions options)
      {
         ConsoleWindowCliProcessOptions windowOptions = null;
         Process process = null;

         if (options is ConsoleWindowCliProcessOptions p)
         {
            windowOptions = p;
         }

         // Only console window options with at least one environment variable take the wrapper
         // path. All other options, including null, start the executable directly.
         if (windowOptions is not null && windowOptions.UseWrapperBatchFile)
         {
            process = RunConsoleWindowAppWrapped(executablePath, executableArguments, windowOptions);
         }
         else
         {
            process = StartProcess(executablePath, executableArguments, options);
         }

         return process;
      }

      private static Process StartProcess(string executablePath, string executableArguments, CliProcessOptions options = null)
      {
         Assert.IsNotNull(executablePath, "executablePath != null");
         Assert.IsNotNull(executableArguments, "executableArguments != null");

         // No console window is created, and shell execution stays off unless the options turn it
         // on.
         var process = new Process
         {
            StartInfo =
               {
                  FileName = executablePath,
                  Arguments = executableArguments,
                  CreateNoWindow = true,
                  UseShellExecute = options?.UseShellExecute ?? false
               }
         };

         if (options?.EnvironmentVariables != null)
         {
            foreach (var entry in options.EnvironmentVariables)
            {
               // Assigning through the indexer overrides an inherited variable of the same name
               // instead of throwing on a duplicate.
               process.StartInfo.EnvironmentVariables[entry.Key] = entry.Value;
            }
         }

         // We have to set the redirects before starting the process.
         SetOutputRedirecting(process, options);
         SetErrorRedirecting(process, options);

         if (!string.IsNullOrEmpty(options?.WorkingDirectory))
         {
            process.StartInfo.WorkingDirectory = options.WorkingDirectory;
         }

         process.Start();

         // This uses the same condition as SetOutputRedirecting, so asynchronous reading only
         // begins on a stream that was redirected. BeginOutputReadLine must come after Start.
         if (options?.ReceiveOutput != null)
         {
            process.BeginOutputReadLine();
         }

         if (options?.ReceiveError != null)
         {
            process.BeginErrorReadLine();
         }

         return process;
      }

      private static void SetOutputRedirecting(Process workerProcess, CliProcessOptions options)
      {
         if (options?.ReceiveOutput == null)
         {
            return;
         }

         workerProcess.StartInfo.RedirectStandardOutput = true;
         workerProcess.OutputDataReceived += (o, ev) => SafeCall(options.ReceiveOutput, ev.Data);
         if (options.TextEncoding != null)
         {
            workerProcess.StartInfo.StandardOutputEncoding = options.TextEncoding;
         }
      }

      private static void SetErrorRedirecting(Process workerProcess, CliProcessOptions options)
      {
         if (options?.ReceiveError == null)
         {
            return;
         }

         workerProcess.StartInfo.RedirectStandardError = true;
         workerProcess.ErrorDataReceived += (o, ev) => SafeCall(options.ReceiveError, ev.Data);
         if (options.TextEncoding != null)
         {
            workerProcess.StartInfo.StandardErrorEncoding = options.TextEncoding;
         }
      }

      private static void KillProcess(Process p)
      {
         try
         {
            // Kill can throw, for example when the process has already exited. The failure is
            // logged as a warning so the cancellation callback does not throw.
            p.Kill();
         }
         catch(Exception ex)
         {
            s_log.Warn("Could not stop the process: ", ex);
         }
      }

      private static void SafeCall(Action<string> callback, string data)
      {
         // Process raises a final event with null data at the end of the stream. Dropping it means
         // callbacks only ever see real lines.
         if (data != null)
         {
            callback(data);
         }
      }
   }
}
