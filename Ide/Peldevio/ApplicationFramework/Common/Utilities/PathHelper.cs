namespace Peldevio.ApplicationFramework.Common.Utilities
{
    using System;

    /// <summary>
    /// Helper class for Paths.
    /// </summary>
    public class PathHelper
    {
        private const string ProgramFilesEnvironmentVariableName = "ProgramFiles";
        private const string UserDirectoryEnvironmentVariableName = "Public";
        private const string WindowsDirectoryEnvironmentVariableName = "SystemRoot";

        /// <summary>
        /// Translates the value specified in path by combining information from the current process's ProgramFiles,
        /// User directory and the registry's local machine and current user hive environment variables for the specified variable.
        /// </summary>
        /// <param name="path">Path to collapse.</param>
        /// <param name="environmentVariable">The environment variable.</param>
        /// <returns><see cref="String"/> collapsed using environment variable; specified value is not changed.</returns>
        /// <exception cref="ArgumentException">If an environment variable with the given name is not found.</exception>
        public string CollapseEnvironmentVariable(string path, string environmentVariable)
        {
            CollapseEnvironmentVariable(ref path, environmentVariable);

            return path;
        }

        /// <summary>
        /// Translates the value specified in path by combining information from the current process's ProgramFiles,
        /// User directory and the registry's local machine and current user hive environment variables for the specified variable.
        /// </summary>
        /// <param name="path">Path to collapse. May be updated.</param>
        /// <param name="environmentVariable">The environment variable.</param>
        /// <returns>True if found, false otherwise.</returns>
        /// <exception cref="ArgumentException">If an environment variable with the given name is not found.</exception>
        public bool CollapseEnvironmentVariable(ref string path, string environmentVariable)
        {
            // A missing variable and an empty one are treated alike and both throw, so callers of
            // the collapsing overloads must expect an exception.
            var environmentVariableValue = Environment.GetEnvironmentVariable(environmentVariable);
            if (string.IsNullOrEmpty(environmentVariableValue))
            {
                throw new ArgumentException("The environment variable was not found.", "environmentVariable");
            }

            return TranslateToEnvironmentVariables(ref path, environmentVariable, environmentVariableValue);
        }

        private bool TranslateToEnvironmentVariables(ref string path, string environmentVariable, string value)
        {
            // The match is a case-insensitive string prefix with no separator check. With
            // ProgramFiles = "C:\Program Files", the path "C:\Program Files (x86)\A" becomes
            // "%ProgramFiles% (x86)\A".
            if (path.StartsWith(value, StringComparison.OrdinalIgnoreCase))
            {
                // The remainder keeps its leading separator. For example, "C:\Windows\x.dll" with
                // SystemRoot = "C:\Windows" gives "%SystemRoot%\x.dll".
                var remainderOfPath = path.Substring(value.Length);
                var replacementStart = string.Format("%{0}%", environmentVariable);
                path = replacementStart + remainderOfPath;

                return true;
            }

            return false;
        }

        /// <summary>
        /// Translates the value specified in FilePath by combining information from the current process's ProgramFiles, 
        /// User directory and the registry's local machine and current user hive environment variables.
        /// </summary>
        /// <param name="path">Path to collapse.</param>
        /// <returns><see cref="String"/> collapsed using environment variables; specified value is not changed.</returns>
        public string CollapseEnvironmentVariables(string path)
        {
            // The order matters because the first prefix that matches wins; SystemRoot, Public and
            // ProgramFiles are tried before any other variable. If any of these three is
            // undefined, the call throws.
            if (CollapseEnvironmentVariable(ref path, WindowsDirectoryEnvironmentVariableName))
            {
                return path;
            }

            if (CollapseEnvironmentVariable(ref path, UserDirectoryEnvironmentVariableName))
            {
                return path;
            }

            if (CollapseEnvironmentVariable(ref path, ProgramFilesEnvironmentVariableName))
            {
                return path;
            }

            // The remaining variables come in hashtable order, which is unspecified, so when
            // several values are prefixes of the path the chosen one may vary.
            var environmentVariables = Environment.GetEnvironmentVariables(EnvironmentVariableTarget.Process);
            var environmentForeach = environmentVariables.GetEnumerator();
            try
            {
                while (environmentForeach.MoveNext())
                {
                    var environmentVariable = (System.Collections.DictionaryEntry)environmentForeach.Current;
                    var value = environmentVariable.Value as string;
                    if (!string.IsNullOrEmpty(value))
                    {
                        var key = environmentVariable.Key as string;
                        if (!string.IsNullOrEmpty(key))
                        {
                            if (TranslateToEnvironmentVariables(ref path, key, value))
                            {
                                return path;
                            }
                        }
                    }
                }
            }
            finally
            {
                // The enumerator is disposed only if it implements IDisposable, which keeps the
                // early return inside the loop tidy.
                var disposable = environmentForeach as IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }

            // If nothing matched, the path is returned unchanged.
            return path;
        }

        /// <summary>
        /// Replaces the name of each environment variable embedded in the specified string with the string equivalent of the value of the variable, then returns the resulting string.
        /// </summary>
        /// <param name="path">Path containing literal or embedded environment variable names to resolve to their values.</param>
        /// <returns><see cref="string"/> with the variables substituded by their value.</returns>
        public string ExpandEnvironmentVariables(string path)
        {
            return Environment.ExpandEnvironmentVariables(path);
        }

        /// <summary>
        /// Trims from a Uri a prefix file.
        /// </summary>
        /// <param name="filePath">A file path.</param>
        /// <returns>A trimmed file path.</returns>
        public string TrimUriFilePrefix(string filePath)
        {
            var filePrefix = Uri.UriSchemeFile + Uri.SchemeDelimiter;
            if (filePath.StartsWith(Uri.UriSchemeFile + Uri.SchemeDelimiter))
            {
                var uri = new Uri(filePath);
                return uri.LocalPath;
            }

            return filePath;
        }
    }
}
