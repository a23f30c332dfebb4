using System.Threading;
using System.Threading.Tasks;

namespace Peldevio.ApplicationFramework.Tools.CliProcess
{
	public interface ICliProcessWrapper
	{
		// Run the executable and wait for it to end (with or without a time out)
		int Run(string executablePath, string executableArguments, CliProcessOptions options = null);

		/// <summary>
		/// Async form of Run; a null options argument is allowed, and the token defaults to none.
		/// </summary>
		Task<int> RunAsync(string executablePath, string executableArguments, CliProcessOptions options = null, CancellationToken cancellationToken = default);
	}
}
