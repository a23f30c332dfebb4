/*
 * Starts a command-line executable without a shell or console window and waits for it, either
 * blocking or asynchronously with cancellation. Both entry points share one setup path: it
 * configures the start info, wires redirection and line callbacks from the options, starts the
 * process and only then begins asynchronous line reading. Cancellation kills the process and
 * surfaces as an OperationCanceledException once the process has exited.
 */
namespace Peldevio.ApplicationFramework.Tools.CliProcess
{
  using System;
  using System.Diagnostics;
  using System.Threading;
  using System.Threading.Tasks;
  using log4net;
  using global::Core.Utilities.Assertion;
  using Peldevio.ApplicationFramework.Tools.Extensions.Process;

  public sealed class CliProcessWrapper : ICliProcessWrapper
  {
    private static readonly ILog log = LogManager.GetLogger( typeof( CliProcessWrapper ) );

    /// <summary>
    /// Runs the given command line process.
    /// </summary>
    /// <param name="executablePath">Path to the executable.</param>
    /// <param name="executableArguments">Arguments for the executable.</param>
    /// <param name="options">Output for the process.</param>
    /// <returns>Exit code for the process.</returns>
    public int Run( string executablePath, string executableArguments, CliProcessOptions options = null )
    {
      var process = CreateProcess( executablePath, executableArguments, options );

      // Blocks with no timeout or cancellation; the parameterless WaitForExit also waits until
      // redirected output and error lines have reached the callbacks.
      process.WaitForExit();

      return process.ExitCode;
    }

    /// <summary>
    /// Runs the given command line process asynchronously.
    /// </summary>
    /// <param name="executablePath">Path to the executable.</param>
    /// <param name="executableArguments">Arguments for the executable.</param>
    /// <param name="options">Output for the process.</param>
    /// <returns>The Exit Code property value of the new process.</returns>
    public async Task<int> RunAsync( string executablePath, string executableArguments, CliProcessOptions options = null, CancellationToken cancellationToken = default( CancellationToken ) )
    {
      var process = CreateProcess( executablePath, executableArguments, options );

      // The registration is disposed as soon as the wait ends, so a later cancellation no longer
      // tries to kill the process.
      using( cancellationToken.Register( () => KillProcess( process ) ) )
      {
        await process.WaitForExitAsync( CancellationToken.None );
      }

      // The parameterless WaitForExit runs on a dedicated thread so that redirected output and
      // error events are drained before the exit code is read, without blocking the caller.
      await Task.Factory.StartNew(
        process.WaitForExit,
        TaskCreationOptions.LongRunning );

      // If cancellation killed the process, this throws instead of returning the killed process's
      // exit code.
      cancellationToken.ThrowIfCancellationRequested();

      return process.ExitCode;
    }

    private static Process CreateProcess( string executablePath, string executableArguments, CliProcessOptions options = null )
    {
      Assert.IsNotNull( executablePath, nameof( executablePath ) );

      Assert.IsNotNull( executableArguments, nameof( executableArguments ) );

      var process = new Process
      {
        StartInfo = new ProcessStartInfo()
        {
          FileName = executablePath,
          Arguments = executableArguments,
          CreateNoWindow = true,
          UseShellExecute = false,
        }
      };

      // Redirection flags and encodings must be set on StartInfo before Start, because they are
      // read when the process launches.
      SetProcessOutput( process, options );

      SetProcessError( process, options );

      if( !String.IsNullOrEmpty( options?.WorkingDirectory ) )
      {
        process.StartInfo.WorkingDirectory = options.WorkingDirectory;
      }

      process.Start();

      if( options != null &&
          options.ReceiveOutput != null )
      {
        // Asynchronous reading may only begin after Start and on a redirected stream, so it uses
        // the same ReceiveOutput check as SetProcessOutput.
        process.BeginOutputReadLine();
      }

      if( options != null &&
          options.ReceiveError != null )
      {
        process.BeginErrorReadLine();
      }

      return process;
    }

    private static void SetProcessOutput( Process process, CliProcessOptions options )
    {
      if( options?.ReceiveOutput == null )
      {
        return;
      }

      process.StartInfo.RedirectStandardOutput = true;
      process.OutputDataReceived += ( sender, args ) => ReceiveProcessOutput( options.ReceiveOutput, args.Data );

      if( options.TextEncoding != null )
      {
        process.StartInfo.StandardOutputEncoding = options.TextEncoding;
      }
    }

    private static void SetProcessError( Process process, CliProcessOptions options )
    {
      if( options?.ReceiveError == null )
      {
        return;
      }

      process.StartInfo.RedirectStandardError = true;
      process.ErrorDataReceived += ( sender, args ) => ReceiveProcessOutput( options.ReceiveError, args.Data );

      if( options.TextEncoding != null )
      {
        process.StartInfo.StandardErrorEncoding = options.TextEncoding;
      }
    }

    /// <summary>
    /// Kill throws if the process has already exited, which can race with cancellation; any
    /// exception is logged as a warning rather than escaping the cancellation callback.
    /// </summary>
    private static void KillProcess( Process process )
    {
      try
      {
        process.Kill();
      }
      catch( Exception exception )
      {
        log.Warn( $"Attempted to kill process in {nameof( CliProcessWrapper )}, but the process has already exited.", exception );
      }
    }

    private static void ReceiveProcessOutput( Action<string> receiver, string dataLine )
    {
      // A null line marks the end of the stream, so receivers only see actual lines.
      if( dataLine != null )
      {
        receiver( dataLine );
      }
    }
  }
}
