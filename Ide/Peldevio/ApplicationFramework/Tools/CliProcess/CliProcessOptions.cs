/*
 * Holds the settings for launching a command-line process: working directory, callbacks for
 * standard output and standard error lines, the encoding of those redirected streams, environment
 * variables and the shell-execute flag. The constructor sets every value, and each of its
 * arguments defaults to null or false. Only UseShellExecute can change afterwards.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Peldevio.ApplicationFramework.Tools.CliProcess
{
    public class CliProcessOptions
    {
        private readonly string workingDirectory;
        /// <summary>
        /// When null, CliProcessWrapper leaves standard output unredirected; when set, it is called
        /// once for each non-null line.
        /// </summary>
        private readonly Action<string> receiveOutput;
        private readonly Action<string> receiveError;
        /// <summary>
        /// Applied to both redirected streams; null leaves their encodings unchanged.
        /// </summary>
        private readonly Encoding textEncoding;
        private readonly Dictionary<string, string> environmentVariables;

        public string WorkingDirectory { get { return this.workingDirectory; } }

        public Action<string> ReceiveOutput
        {
            get { return this.receiveOutput; }
        }

        public Action<string> ReceiveError
        {
            get { return this.receiveError; }
        }

        public bool UseShellExecute { get; set; }

        public Encoding TextEncoding
        {
            get { return this.textEncoding; }
        }

        public Dictionary<string, string> EnvironmentVariables
        {
            get { return this.environmentVariables; }
        }

        public CliProcessOptions(string workingDirectory = null, Action<string> receiveOutput = null, Action<string> receiveError = null, Encoding textEncoding = null, Dictionary<string, string> environmentVariables = null, bool useShellExecute = false)
        {
            this.workingDirectory = workingDirectory;
            this.receiveOutput = receiveOutput;
            this.receiveError = receiveError;
            this.UseShellExecute = useShellExecute;
            this.textEncoding = textEncoding;
            // The dictionary reference is stored as passed, so changes the caller makes later show
            // through EnvironmentVariables.
            this.environmentVariables = environmentVariables;
        }
    }
}
