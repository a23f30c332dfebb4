/*
 * Checks which building assemblies agree with the assemblies a project depends on. Each depended
 * assembly with a full name is paired with building assemblies whose file paths compare equal
 * through AssemblyUtility. A pair passes when its full names match and, if asked, its file
 * versions match. Failures are recorded in ValidationErrors, keyed by the building assembly's
 * path, and the passing building assemblies are returned.
 */
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.Resources.Texts;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Peldevio.ApplicationFramework.Tools.ProjectManager.Validation.AssemblyVersion
{
    internal sealed class ProjectAssemblyValidation
    {
        private readonly IFileInfoUtility fileInfoUtility;
        /// <summary>
        /// Holds at most one message per building assembly path: the first failure is kept and
        /// later ones for the same path are dropped. Nothing here clears it, so messages accumulate
        /// over repeated calls on one instance.
        /// </summary>
        private readonly Dictionary<string, string> validationErrors = new Dictionary<string, string>();

        public ProjectAssemblyValidation(IFileInfoUtility fileInfoUtility)
        {
            Assert.IsNotNull(fileInfoUtility, nameof(fileInfoUtility));
            this.fileInfoUtility = fileInfoUtility;
        }

        public Dictionary<string, string> ValidationErrors
        {
            get { return validationErrors; }
        }

        public IReadOnlyCollection<AssemblyFileInformation> GetValidAssemblies(
            IReadOnlyCollection<AssemblyFileInformation> buildingAssemblies,
            IReadOnlyCollection<AssemblyFileInformation> dependedAssemblies,
            bool shouldValidateVersion)
        {
            List<AssemblyFileInformation> existingAssemblies = new List<AssemblyFileInformation>();

            foreach (var depentedAssembly in dependedAssemblies)
            {
                // Depended assemblies without a full name are skipped, so they neither pass nor
                // add an error.
                if (depentedAssembly.FullName == null)
                    continue;

                var matches = buildingAssemblies.Where(x => AssemblyUtility.AssemblyNamesAreEqual(x.FilePath, depentedAssembly.FilePath));

                // A building assembly that matches several depended assemblies can be added more
                // than once.
                foreach (var match in matches)
                    if (IsAssemblyValid(depentedAssembly, match, shouldValidateVersion))
                        existingAssemblies.Add(match);
            }

            return existingAssemblies;
        }

        private bool IsAssemblyValid(
            AssemblyFileInformation dependedAssembly,
            AssemblyFileInformation assembly,
            bool shouldValidateVersion)
        {
            if (!string.Equals(dependedAssembly.FullName, assembly.FullName))
            {
                if (!ValidationErrors.ContainsKey(assembly.FilePath))
                    ValidationErrors.Add(assembly.FilePath, string.Format(TextsIde.ValidationErrorAssembliesFullNamesNotMatching, assembly.FullName, dependedAssembly.FullName));
                return false;
            }

            if (shouldValidateVersion && !VerifyVersion(dependedAssembly, assembly))
            {
                return false;
            }

            return true;
        }

        private bool VerifyVersion(AssemblyFileInformation dependedAssembly, AssemblyFileInformation assembly)
        {
            // Only file versions are compared here, with ordinal string equality, and two null
            // versions count as equal.
            if (string.Equals(dependedAssembly.AssemblyFileVersion, assembly.AssemblyFileVersion))
                return true;

            if (!ValidationErrors.ContainsKey(assembly.FilePath))
                ValidationErrors.Add(assembly.FilePath, string.Format(TextsIde.ValidationErrorAssembliesFileVersionsNotMatching,
                    Path.GetFileName(assembly.FilePath), assembly.AssemblyFileVersion, Path.GetFileName(dependedAssembly.FilePath), dependedAssembly.AssemblyFileVersion));
            return false;
        }
    }
}
