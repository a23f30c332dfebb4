using System;
using System.Diagnostics;
using System.Reflection;

namespace Peldevio.ApplicationFramework.Tools.ProjectManager.Validation
{
    /// <summary>
    /// Wrapper for reading file versions and assembly names.
    /// </summary>
    internal class FileInfoUtility : IFileInfoUtility
    {
        /// <summary>
        /// Gets the file version of an assembly.
        /// </summary>
        /// <param name="filePath">Path to assembly</param>
        /// <returns>Assembly file version</returns>
        public string GetAssemblyFileVersion(string filePath)
        {
            // FileVersion may be null when the file has no version resource, and two nulls compare
            // as equal.
            return FileVersionInfo.GetVersionInfo(filePath).FileVersion;
        }

        /// <summary>
        /// Gets the <see cref="AssemblyName"/>'s full name for an assembly. Please note, unmanaged
        /// code will return <code>null</code>.
        /// </summary>
        /// <param name="path">Path to the assembly</param>
        /// <returns>The <see cref="AssemblyName"/>'s full name</returns>
        public string GetAssemblyName(string path)
        {
            try
            {
                // Reads the identity from metadata without loading the assembly into the process.
                var assemblyName = AssemblyName.GetAssemblyName(path);
                return assemblyName.FullName;
            }
            catch (BadImageFormatException)
            {
                return null;
            }
        }
    }
}
