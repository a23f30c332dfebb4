using System;
using System.IO;
using Core.Utilities.Assertion;

namespace Peldevio.ApplicationFramework.Tools.CliProcess
{
    /// <summary>
    /// In order to have any arbitrary command available in the console,
    /// this class wraps the launching of any process in a batch file
    /// which can be run with the help of cmd.exe. This allows us to
    /// use command line built-ins like `copy`, etc that are not acxessible via ShellExecute.
    /// </summary>
    internal static class BatchFileWrapper
    {
        public static string Create ( 
            string pExecutableFilePath,
            string pArguments,
            ConsoleWindowCliProcessOptions pConsoleWindowCliProcessOptions )
        {
            // Each call removes older batch files from the shared directory first, so a file still
            // in use by an earlier launch may be deleted or skipped.
            string vBatchFilePath = GetTempBatchFilePath ();

            using ( FileStream vFileStream = File.OpenWrite ( vBatchFilePath ) )
            using ( StreamWriter vStreamWriter = new StreamWriter ( vFileStream ) )
            {
                WriteExecutionBatchContents ( pExecutableFilePath, pArguments, pConsoleWindowCliProcessOptions, vStreamWriter );
            }

            return vBatchFilePath;
        }

        /// <summary>
        /// Gets the path to a valid temporary batch file where the commands can be written.
        /// </summary>
        /// <returns>The path of the temporary batch file.</returns>
        private static string GetTempBatchFilePath ()
        {
            string vBuildTempDirectory = Path.Combine ( Path.GetTempPath (), $"PeldevioTemp-3fb907fb-9066-425d-8baa-d2a9f194b072" );
            // Creates the directory if it does not exist, then empties it.
            CleanaupDirectory ( vBuildTempDirectory );

            // A random name keeps this file from clashing with the files being cleaned up.
            return Path.Combine ( vBuildTempDirectory, Path.GetRandomFileName () + @".bat" );
        }

        private static void CleanaupDirectory ( string pDirectoryPath )
        {
            DirectoryInfo vDirectoryInfo = Directory.CreateDirectory ( pDirectoryPath );
            FileInfo[] vRemainingFiles = vDirectoryInfo.GetFiles ();
            for ( int vIndex = 0; vIndex < vRemainingFiles.Length; vIndex++ )
            {
                FileInfo vFileInfo = vRemainingFiles[vIndex];
                try
                {
                    vFileInfo.Delete ();
                }
                catch ( Exception ) { }
            }
        }

        private static void WriteExecutionBatchContents (
            string pExecutableFilePath,
            string pArguments,
            ConsoleWindowCliProcessOptions pConsoleWindowCliProcessOptions,
            TextWriter pTextWriter )
        {
            // Write out the command
            string vCommand = $"echo off";
            pTextWriter.WriteLine ( vCommand );

            foreach ( string vKey in pConsoleWindowCliProcessOptions.EnvironmentVariables.Keys )
            {
                // Values are written as they are, so characters the batch interpreter treats
                // specially, such as & or %, take effect when the file runs.
                vCommand = $"set {vKey}={pConsoleWindowCliProcessOptions.EnvironmentVariables[vKey]}";
                pTextWriter.WriteLine ( vCommand );
            }

            // The executable path is quoted so spaces survive; the arguments are written as they
            // are.
            vCommand = $"{pExecutableFilePath.ToQuoted ()} {pArguments}";

            pTextWriter.WriteLine ( $"title Task Operation" );
            // The command is echoed first so the console shows what is about to run.
            pTextWriter.WriteLine ( $"echo {vCommand}" );
            pTextWriter.WriteLine ( vCommand );
        }
    }
}
