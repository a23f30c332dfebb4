/*
 * Finds every .dll file under a directory, including subfolders, through the injected directory
 * wrapper. It keeps one path per assembly name. The name is the file name without its extension,
 * compared ignoring case.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Peldevio.ApplicationFramework.Common.IO;

namespace Peldevio.ApplicationFramework.Tools.ProjectManager.Validation
{
    internal class AssemblyUtility
    {
        public const string AssemblyFilterPattern = "*.dll";

        private readonly IDirectoryWrapper _directoryWrapper;

        public AssemblyUtility(IDirectoryWrapper directoryWrapper)
        {
            _directoryWrapper = directoryWrapper;
        }

        public IEnumerable<string> GetAssemblyFileNames(string fileDirectory)
        {
            // SearchOption.AllDirectories searches every subfolder, so the same assembly can turn
            // up in several folders before the duplicates are removed.
            var files = _directoryWrapper.GetFiles(fileDirectory, AssemblyFilterPattern, SearchOption.AllDirectories);

            return files.Distinct(IsSameAssemblyName, GetHashCodeOfAssemblyName);
        }

        public static bool IsSameAssemblyName(string firstFile, string secondFile)
        {
            return Path.GetFileNameWithoutExtension(firstFile).Equals(Path.GetFileNameWithoutExtension(secondFile), StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// This hash must agree with IsSameAssemblyName, so it also drops the directory and
        /// extension and ignores case. For example, "bin\Foo.dll" and "lib\foo.DLL" both reduce to
        /// foo, so they compare equal and hash alike.
        /// </summary>
        public static int GetHashCodeOfAssemblyName(string path)
        {
            return StringComparer.OrdinalIgnoreCase.GetHashCode(Path.GetFileNameWithoutExtension(path));
        }
    }
}
