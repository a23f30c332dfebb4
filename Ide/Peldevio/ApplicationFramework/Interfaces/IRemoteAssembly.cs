using System;

namespace Peldevio.ApplicationFramework.Interfaces
{
    // Why do we use this interface instead of calling Assembly.GetName to get the
    // AssemblyName object? We want to allow pulling metadata from files that have not been
    // loaded and have no other records of existence (which is something the ReflectionOnlyService
    // provides). In this case creating an AssemblyName object is not possible (without loading
    // the file). This interface lets us remotely expose metadata from a file.
    public interface IRemoteAssembly : IEquatable<IRemoteAssembly>
    {
        /// <summary>
        /// Setters exist so the metadata can be filled from a file without loading it.
        /// TargetsCompactFramework marks an assembly built for the Compact Framework.
        /// </summary>
        bool GlobalAssemblyCache { get; set; }
        bool TargetsCompactFramework { get; set; }
        string Name { get; set; }
        /// <summary>
        /// FullName is held as a string because an AssemblyName cannot be built without loading the
        /// file.
        /// </summary>
        string FullName { get; set; }
        string Location { get; set; }
    }
}
