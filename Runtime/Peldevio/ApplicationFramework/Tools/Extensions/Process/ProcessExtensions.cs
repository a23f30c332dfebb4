/*
 * Adds an awaitable WaitForExitAsync to Process. The task completes when the Exited event fires or
 * when the process has already ended, and it is cancelled when the token is.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;

namespace Peldevio.ApplicationFramework.Tools.Extensions.Process
{
    public static class ProcessExtensions
    {
        public static async Task WaitForExitAsync(
             this System.Diagnostics.Process process,
             CancellationToken cancellationToken = default)
        {
            // The token is checked only while the process runs, so an exited process completes
            // even with a cancelled token.
            if (!process.HasExited)
                cancellationToken.ThrowIfCancellationRequested();

            try
            {
                process.EnableRaisingEvents = true;
            }
            catch (InvalidOperationException)
            {
                if (process.HasExited) return;
                throw;
            }

            var tcs = new TaskCompletionSource<object>(TaskCreationOptions.RunContinuationsAsynchronously);
            EventHandler handler = (sender, args) => tcs.TrySetResult(process.ExitCode);
            process.Exited += handler;
            try
            {
                // Checked after subscribing, so an exit just before the handler was attached is
                // not missed.
                if (process.HasExited) return;

                using (cancellationToken.Register(() => tcs.TrySetCanceled(cancellationToken)))
                {
                    // Cancellation makes this await throw; the finally block removes the handler
                    // either way.
                    await tcs.Task.ConfigureAwait(false);
                }
            }
            finally
            {
                process.Exited -= handler;
            }
        }
    }
}
