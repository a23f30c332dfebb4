namespace Peldevio.ApplicationFramework.Interfaces
{
    using System.IO;
    using System.Reflection;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Interface for anything that can load assemblies.
    /// </summary>
    public interface IAssemblyReferenceLoader
    {
        /// <summary>
        /// Load assembly from the display name. 
        /// </summary>
        /// <param name="assemblyDisplayName">Display name used to load the assembly.</param>
        /// <returns>Interface used to access assembly information.</returns>
        _Assembly Load(string assemblyDisplayName);

        /// <summary>
        /// Load assembly from the file's file path.
        /// </summary>
        /// <param name="assemblyFilePath">Assembly.</param>
        /// <returns>Interface used to access assembly information.</returns>
        _Assembly LoadFrom(string assemblyFilePath);

        /// <summary>
        /// Gets the assembly name from a file.
        /// </summary>
        /// <param name="filePath">Path to the file.</param>
        /// <returns>Name of the assembly.</returns>
        AssemblyName GetAssemblyName(string filePath);
    }
}
