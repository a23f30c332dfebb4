/*
 * Holds the settings for starting a command-line process: working directory, output and error
 * callbacks, text encoding, extra environment variables and the shell-execute flag. Each
 * constructor argument is optional and is stored exactly as given, so null means the setting was
 * not supplied.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Peldevio.ApplicationFramework.Tools.CliProcess
{
    public class CliProcessOptions
    {
        private readonly string _workingDirectory;
        private readonly Action<string> _receiveOutput;
        private readonly Action<string> _receiveError;

        private readonly Encoding _textEncoding;
        /// <summary>
        /// The constructor stores the caller's dictionary itself rather than a copy, so later edits
        /// to that dictionary show through EnvironmentVariables.
        /// </summary>
        private readonly Dictionary<string, string> _environmentVariables;

        public string WorkingDirectory { get { return _workingDirectory; } }
        public Action<string> ReceiveOutput { get { return _receiveOutput; } }
        public Action<string> ReceiveError { get { return _receiveError; } }
        /// <summary>
        /// This is the only setting with a public setter, so it can still be changed after
        /// construction.
        /// </summary>
        public bool UseShellExecute { get; set; }
        public Encoding TextEncoding { get { return _textEncoding; } }
        public Dictionary<string, string> EnvironmentVariables { get { return _environmentVariables; } }

        public CliProcessOptions(
            string workingDirectory = null,
            Action<string> receiveOutput = null,
            Action<string> receiveError = null,
            Encoding textEncoding = null,
            Dictionary<string, string> environmentVariables = null,
            bool useShellExecute = false)
        {
            _workingDirectory = workingDirectory;
            _receiveOutput = receiveOutput;
            _receiveError = receiveError;
            // No default encoding is substituted here; a null argument stays null.
            _textEncoding = textEncoding;
            _environmentVariables = environmentVariables;
            UseShellExecute = useShellExecute;
        }
    }
}
