/*
 * Checks the project's referenced assemblies against the DLLs shipped under the application
 * startup path. The startup folder is scanned recursively on first use. The file list, the file
 * names and the full assembly names derived from it are cached in three lazily filled fields.
 * GetErrors walks each reference and yields a not-found or name-conflict message, while references
 * unrelated to any shipped DLL yield nothing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Core.Api.ProjectValidation;
using Core.Api.Service;
using Core.Api.Utilities;
using log4net;
using Peldevio.ApplicationFramework.Common.Data;
using Peldevio.ApplicationFramework.Common.Utilities;
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.Build.BuildManager.ProjectValidation;
using Peldevio.ApplicationFramework.Tools.OpcClient;

namespace Peldevio.ApplicationFramework.Tools.ProjectManager.Validation
{
    /// <summary>
    /// Checks the referenced assemblies of the project against the assemblies found in the
    /// application startup path, to make sure they exist and do not conflict with them.
    /// </summary>
    [Export(typeof(IProjectValidator))]
    internal sealed class ReferencedAssemblyValidator : ProjectValidatorBase
    {
        /// <summary>
        /// This is a search pattern passed to DirectoryInfo.GetFiles, not a bare extension.
        /// </summary>
        private const string c_assemblyFileExtension = "*.dll";

        private readonly ILazy<IProjectManager> _projectManager;
        private readonly string _peldevioStartupPath;

        /// <summary>
        /// These caches stay null until the matching property is first read, and nothing here
        /// resets them.
        /// </summary>
        private IEnumerable<FileInfo> _extractedAssemblies;
        private IEnumerable<string> _extractedAssemblyNames;
        private IEnumerable<string> _extractedAssemblyFullNames;

        public ReferencedAssemblyValidator()
            : this(ServiceContainerCF.GetServiceLazy<IProjectManager>(), PeldevioApplication.StartupPath)
        {
        }

        public ReferencedAssemblyValidator(ILazy<IProjectManager> projectManager, string peldevioStartUpPath)
        {
            Assert.IsNotNull(projectManager, nameof(projectManager));
            // The startup path must already exist because it is scanned later without another
            // check.
            Assert.IsTrue(Directory.Exists(peldevioStartUpPath), nameof(peldevioStartUpPath));
            _peldevioStartupPath = peldevioStartUpPath;
            _projectManager = projectManager;
        }

        private IEnumerable<FileInfo> ExtractedAssemblies
        {
            get
            {
                var result = _extractedAssemblies;
                if (result == null)
                {
                    // ToArray runs the recursive directory scan once, and both derived caches read
                    // from this array.
                    result = _extractedAssemblies = GetExtractedAssemblyFiles().ToArray();
                }

                return result;
            }
        }

        private IEnumerable<string> ExtractedAssemblyNames
        {
            get
            {
                var result = _extractedAssemblyNames;
                if (result == null)
                {
                    result = _extractedAssemblyNames = GetFileNames(ExtractedAssemblies).ToSet();
                }

                return result;
            }
        }

        private IEnumerable<string> ExtractedAssemblyFullNames
        {
            get
            {
                var result = _extractedAssemblyFullNames;
                if (result == null)
                {
                    // Full names include version, culture and public key token.
                    result = _extractedAssemblyFullNames = GetFullAssemblyNames(ExtractedAssemblies).ToSet();
                }

                return result;
            }
        }

        #region Current File Validation

        /// <summary>
        /// Compares each reference with the shipped DLLs by its assembly simple name and by its
        /// file name, both ignoring case. If neither matches, the reference is unrelated and
        /// skipped. If only one matches, or the full name is missing from the shipped full names,
        /// it conflicts. For example, Bar.dll holding assembly Foo, with Foo.dll shipped, matches
        /// only by assembly name. Foo.dll version 2.0 against a shipped version 1.0 matches both
        /// names but fails the full-name check.
        /// </summary>
        private IEnumerable<string> GetErrors(IEnumerable<IReferencedAssemblyInfo> referenceAssemblies)
        {
            foreach (var referenceAssembly in referenceAssemblies)
            {
                Assert.IsNotNull(referenceAssembly, nameof(referenceAssembly));
                // A missing file cannot be inspected, so it gets its own message and skips the
                // name checks.
                if (!File.Exists(referenceAssembly.FilePath))
                {
                    yield return string.Format(Resources.Texts.TextsIde.ReferencedAssemblyNotFound,
                        referenceAssembly.Filename);
                    continue;
                }

                var referencedAssemblyFullName = AssemblyName.GetAssemblyName(referenceAssembly.FilePath);
                var isValidAssemblyName =
                    ExtractedAssemblyNames.Contains(referencedAssemblyFullName.Name,
                        StringComparer.InvariantCultureIgnoreCase);

                // This is checked separately because a file can be renamed without changing the
                // assembly it contains.
                var isValidFileName = ExtractedAssemblyNames.Contains(
                    Path.GetFileNameWithoutExtension(referenceAssembly.FilePath) ?? string.Empty,
                    StringComparer.InvariantCultureIgnoreCase);

                if (!isValidAssemblyName && !isValidFileName)
                {
                    continue;
                }

                if (!isValidAssemblyName || !isValidFileName ||
                    !ExtractedAssemblyFullNames.Contains(referencedAssemblyFullName.FullName,
                        StringComparer.InvariantCultureIgnoreCase))
                {
                    yield return string.Format(Resources.Texts.TextsIde.ReferencedAssemblyNameConflict,
                        referenceAssembly.Filename);
                }
            }
        }

        #endregion

        #region Extracted directory validation

        private IEnumerable<FileInfo> GetExtractedAssemblyFiles()
        {
            var info = new DirectoryInfo(_peldevioStartupPath);
            // Files that share a name without extension collapse to one entry, compared ordinally
            // and case-sensitively, whereas later lookups ignore case. The hash lambda uses the
            // same key so that equal names hash alike.
            var files = info.GetFiles(c_assemblyFileExtension, SearchOption.AllDirectories)
                .Distinct(
                    (file, info1) =>
                        Path.GetFileNameWithoutExtension(file.FullName).Equals(
                            Path.GetFileNameWithoutExtension(info1.FullName), StringComparison.Ordinal),
                    file => Path.GetFileNameWithoutExtension(file.FullName).GetHashCode());
            return files;
        }

        private IEnumerable<string> GetFileNames(IEnumerable<FileInfo> files)
        {
            return files.Select(file => Path.GetFileNameWithoutExtension(file.FullName));
        }

        private IEnumerable<string> GetFullAssemblyNames(IEnumerable<FileInfo> files)
        {
            return files.Select(file => GetFullAssemblyName(file.FullName));
        }

        /// <summary>
        /// A BadImageFormatException, raised for files that are not managed assemblies, becomes an
        /// empty string so that one native DLL does not stop the whole scan.
        /// </summary>
        private string GetFullAssemblyName(string filePath)
        {
            try
            {
                var assemblyName = AssemblyName.GetAssemblyName(filePath).FullName;
                return assemblyName;
            }
            catch (BadImageFormatException)
            {
                return string.Empty;
            }
        }

        #endregion

        #region Validation

        /// <summary>
        /// Returns true without inspecting any reference.
        /// </summary>
        public override bool Validate()
        {
            return true;
        }

        #endregion
    }
}
