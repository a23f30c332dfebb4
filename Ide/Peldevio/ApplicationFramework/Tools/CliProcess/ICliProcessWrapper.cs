/*
 * Contract for starting an executable with an argument string and optional options, returning its
 * exit code either by blocking or as a cancellable task.
 */
using System.Threading;
using System.Threading.Tasks;

namespace Peldevio.ApplicationFramework.Tools.CliProcess
{
    public interface ICliProcessWrapper
    {
        int Run(string executablePath, string executableArguments, CliProcessOptions options = null);

        Task<int> RunAsync(string executablePath, string executableArguments, CliProcessOptions options = null, CancellationToken cancellationToken = default(CancellationToken));
    }
}
