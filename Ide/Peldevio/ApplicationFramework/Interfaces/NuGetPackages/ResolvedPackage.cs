using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.Interfaces.NuGetPackages
{
    /// <summary>
    /// A NuGet package of the project as resolved for the script editor: the assembly files it brings.
    /// </summary>
    public sealed class ResolvedPackage
    {
        public ResolvedPackage(IReadOnlyList<string> assemblyFilePaths)
        {
            AssemblyFilePaths = assemblyFilePaths;
        }

        /// <summary>
        /// The package's assembly files; null when the package brings none.
        /// </summary>
        public IReadOnlyList<string> AssemblyFilePaths { get; }
    }
}
