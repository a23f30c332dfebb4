using Core.Utilities.Assertion;

namespace Peldevio.ApplicationFramework.Tools.ProjectManager.Validation.AssemblyVersion
{
    /// <summary>
    /// Only the file path is required; name and versions may be null, and a null full name makes
    /// the entry skipped during validation.
    /// </summary>
    internal sealed class AssemblyFileInformation
    {
        public AssemblyFileInformation(string filePath, string fullName, string assemblyVersion, string assemblyFileVersion)
        {
            Assert.IsNotNull(filePath, nameof(filePath));

            FilePath = filePath;
            FullName = fullName;
            AssemblyVersion = assemblyVersion;
            AssemblyFileVersion = assemblyFileVersion;
        }

        public string FilePath { get; }

        public string FullName { get; }

        public string AssemblyVersion { get; }

        public string AssemblyFileVersion { get; }

        /// <summary>
        /// The culture named in the full name; empty for a neutral assembly (a satellite resource
        /// assembly names its culture), null without a full name.
        /// </summary>
        public string AssemblyCulture
        {
            get { return FullName == null ? null : new System.Reflection.AssemblyName(FullName).CultureName; }
        }
    }
}
