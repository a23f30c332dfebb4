using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Peldevio.ApplicationFramework.Common.IO;
using Core.Utilities.Assertion;

namespace Peldevio.ApplicationFramework.Tools.ProjectManager.Validation.AssemblyVersion
{
    /// <summary>
    /// Lists the assemblies under a build or runtime folder and compares them by file name and
    /// version. GetCachedAssemblies keeps one result per root and subfolder for the life of the
    /// instance, so later file changes are not seen there.
    /// </summary>
    internal sealed class AssemblyUtility
    {
        public AssemblyUtility(IDirectoryWrapper directoryWrapper, IFileInfoUtility fileInfoUtility)
        {
            m_DirectoryWrapper = directoryWrapper;
            m_FileInfoUtility = fileInfoUtility;
            m_AssemblyInfoCache = new Dictionary<string, IReadOnlyList<AssemblyFileInformation>>();
        }

        /// <summary>
        /// Compares the assembly name without the file ending.
        /// </summary>
        public static bool AssemblyNamesAreEqual(string first, string second)
        {
            // Lowercases both names and then compares ordinally, so "Foo.dll" and "foo.DLL" count
            // as equal. The version is not compared here.
            return string.Equals(Path.GetFileNameWithoutExtension(first).ToLowerInvariant(), Path.GetFileNameWithoutExtension(second).ToLowerInvariant(), System.StringComparison.Ordinal);
        }

        /// <summary>
        /// Returns true if both files point to the same assembly (includes the version check)
        /// </summary>
        public bool AssemblyFilesAreEqual(AssemblyFileInformation first, AssemblyFileInformation second)
        {
            Assert.IsNotNull(first, "First file must not be null");
            Assert.IsNotNull(second, "Second file must not be null");

            // Only the file name without extension is compared, so the same assembly found in two
            // folders counts as one file.
            if (!string.Equals(Path.GetFileNameWithoutExtension(first.FilePath), Path.GetFileNameWithoutExtension(second.FilePath), System.StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }

            return string.Equals(first.AssemblyVersion, second.AssemblyVersion, System.StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Returns read only list of used assemblies in given folder with TFM and RID folder structure.
        /// </summary>
        /// <remarks>
        /// Returns used assemblies in given TFM and RID folder structure. If you would like to handle only RID or TFM folder as parameter, see <see cref="GetAssemblies"/>.
        /// Please note, that <paramref name="assemblyDirectory"/> needs to be an absolute path and must not end with slash or delimiter.
        /// Also <paramref name="assemblySubFolder"/> is optional, because target frameworks e.g. netstandard21 does not have an rid in project output.
        /// </remarks>
        /// <param name="assemblyDirectory">Root folder, where TFM and RID structure exists. Must be an absolute path and must not end with slash or delimiter.</param>
        /// <param name="assemblySubFolder">Im TFM & RID structure. E.g. "net8.0-windows7.0/win-x64". Needs to be a concatenated string with TFM and RID folder below root folder.</param>
        public IReadOnlyList<AssemblyFileInformation> GetCachedAssemblies(string assemblyDirectory, string? assemblySubFolder = null)
        {
            // The cache key joins the two arguments with "/". With no subfolder the key ends in
            // "/", so it still differs from any key that has a subfolder.
            var assemblySubfolderPath = assemblyDirectory + "/" + assemblySubFolder;

            // Later calls with the same key get the stored list and do not read the disk again.
            return m_AssemblyInfoCache.GetOrAdd(assemblySubfolderPath, _ => GetAssemblies(assemblyDirectory, assemblySubFolder));
        }

        /// <summary>
        /// Returns read only list of used assemblies in given folder with TFM & RID folder structure.
        /// 
        /// Returns used assemblies in given TFM or RID folder structure.
        /// If you would like to handle both as parameter, see <see cref="GetCachedAssemblies"/>.
        /// </summary>
        public IReadOnlyList<AssemblyFileInformation> GetAssemblies(string assemblyDirectory, string? assemblySubFolder = null)
        {
            // Searches every level below the root. When a subfolder is given, files under the
            // target framework folder that sit in a different next-level folder are dropped.
            var fileInformation = m_DirectoryWrapper.GetFiles(assemblyDirectory, "*" + ProjectConst.File.AssemblyExtension, SearchOption.AllDirectories)
                .Where(filePathFromRoot => !IsFileInOtherSubFolder(filePathFromRoot, assemblySubFolder))
                .Select(m_FileInfoUtility.Get);

            // Keeps only entries with an empty culture, which leaves out satellite resource
            // assemblies. Null entries are dropped too.
            var nonResourceAssemblies = fileInformation.Where(information => information != null && information.AssemblyCulture == string.Empty);
            // The hash must agree with AssemblyFilesAreEqual. Both use the lowercased name without
            // extension plus the version, so equal files get equal hashes.
            var distinctAssemblies = nonResourceAssemblies.Distinct(AssemblyFilesAreEqual, GetAssemblyHashCode);

            return distinctAssemblies.ToList();
        }

        /// <summary>
        /// Returns the hashcode of an <see cref="AssemblyFileInformation"/> with the filename and assembly version.
        /// </summary>
        public static int GetAssemblyHashCode(AssemblyFileInformation x)
        {
            // The "|" keeps the name and version apart. Without it "a1" with "2" and "a" with "12"
            // would join to the same text.
            return (Path.GetFileNameWithoutExtension(x.FilePath).ToLowerInvariant() + "|" + x.AssemblyVersion).GetHashCode();
        }

        /// <summary>
        /// Checks if the given file lies in the target framework folder structure,
        /// but in a subfolder other than the given compare
        /// </summary>
        private static bool IsFileInOtherSubFolder(string file, string compare)
        {
            Assert.IsNotNull(file, "File must not be null!");

            // With no subfolder to compare against, every file is kept.
            if (compare == null)
            {
                return false;
            }

            // We have to normalize the path characters to prevent bugs with Path.GetFilename
            string normalizedFile = file.Replace(Path.AltDirectorySeparatorChar, Path.DirectorySeparatorChar);
            // Only the folder that directly follows the target framework folder is compared. Files
            // with no such folder, or with the marker as the last part, are kept.
            string[] splittedFilePath = normalizedFile.Split(Path.DirectorySeparatorChar);

            string file2;
            int fileIndex = Array.IndexOf(splittedFilePath, ProjectConst.Common.TargetFrameworkFolder);
            if (fileIndex != -1 && fileIndex != splittedFilePath.Length - 1)
            {
                file2 = splittedFilePath[fileIndex + 1];
            }
            else
            {
                return false;
            }

            // The match is ordinal, so the folder name must have the same case as compare.
            return !string.Equals(file2, compare, System.StringComparison.Ordinal);
        }

        public const string cAssemblyExceptionMask = "*.dll";

        private readonly IDirectoryWrapper m_DirectoryWrapper;
        private readonly IFileInfoUtility m_FileInfoUtility;
        private readonly Dictionary<string, IReadOnlyList<AssemblyFileInformation>> m_AssemblyInfoCache;
    }
}
