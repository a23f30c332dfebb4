/*
 * Options for a process started with shell execute and without output callbacks or encoding.
 * Non-empty environment variables turn on UseWrapperBatchFile, and the clone keeps only the
 * working directory, so the variables reach the batch file and not the process.
 */
using System.Collections.Generic;
using System.Linq;

namespace Peldevio.ApplicationFramework.Tools.CliProcess
{
    public class ConsoleWindowCliProcessOptions : CliProcessOptions
    {
        public ConsoleWindowCliProcessOptions(string workingDirectory, Dictionary<string, string> environmentVariables) : base(workingDirectory, null, null, null, environmentVariables, true)
        {
        }

        public bool UseWrapperBatchFile
        {
            get { return this.EnvironmentVariables != null && this.EnvironmentVariables.Any(); }
        }

        public ConsoleWindowCliProcessOptions CloneWithoutEnvironmentVariables()
        {
            return new ConsoleWindowCliProcessOptions(this.WorkingDirectory, null);
        }
    }
}
