using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.Tools.ProjectManager.Validation.AssemblyVersion
{
    /// <summary>
    /// Provides information about currently installed .NET runtime assemblies
    /// </summary>
    internal interface IDotNetRuntimeAssemblyProvider
    {
        /// <summary>
        /// Returns file information for the .NET runtime assemblies installed on this machine.
        /// </summary>
        IReadOnlyCollection<AssemblyFileInformation> GetDotNetRuntimeAssemblyFileInformation();
    }
}
