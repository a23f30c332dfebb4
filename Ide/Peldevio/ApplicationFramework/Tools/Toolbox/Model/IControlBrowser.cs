using System.Collections.Generic;
using System.Reflection;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.Toolbox.Model
{
    /// <summary>
    /// Interface for controlbrowser.
    /// </summary>
    public interface IControlBrowser
    {
        /// <summary>
        /// Gets the controls in assembly with specified name.
        /// </summary>
        /// <param name="assemblyName">The string representation of the AssemblyName.</param>
        /// <returns>Enumerable with the IRemoteType objects.</returns>
        IEnumerable<IRemoteType> GetControlsInAssembly(string assemblyName);

        /// <summary>
        /// Gets the controls in the assembly with the specified name.
        /// </summary>
        /// <param name="assemblyName">The AssemblyName object.</param>
        /// <returns>Enumerable with the IRemoteType object.</returns>
        IEnumerable<IRemoteType> GetControlsInAssembly(AssemblyName assemblyName);

        /// <summary>
        /// Gets the controls of all the assemblies within the GAC.
        /// </summary>
        /// <returns>Enumerable with enumerables of the IRemoteType objects.</returns>
        IEnumerable<IEnumerable<IRemoteType>> GetControlsInGAC();

        /// <summary>
        /// Gets the controls of all the assemblies within the GAC.
        /// </summary>
        /// <param name="cancellationToken">The cancellation token used to cancel the processing.</param>
        /// <returns>Enumerable with enumerables of the IRemoteType objects.</returns>
        IEnumerable<IEnumerable<IRemoteType>> GetControlsInGAC(System.Threading.CancellationToken cancellationToken);
        /// <summary>
        /// Gets the controls in the assemblies with the specified name.
        /// </summary>
        /// <param name="assemblyNames">The string representations of the AssemblyName.</param>
        /// <returns>Enumerable with enumerables of the IRemoteType objects.</returns>
        IEnumerable<IEnumerable<IRemoteType>> GetControlsInAssemblies(IEnumerable<string> assemblyNames);

        /// <summary>
        /// Gets the controls in the assemblies with the specified name.
        /// </summary>
        /// <param name="assemblyNames">The string representations of the AssemblyName.</param>
        /// <param name="cancellationToken">The cancellation token used to cancel the processing.</param>
        /// <returns>Enumerable with enumerables of the IRemoteType objects.</returns>
        IEnumerable<IEnumerable<IRemoteType>> GetControlsInAssemblies(IEnumerable<string> assemblyNames, System.Threading.CancellationToken cancellationToken);
    }
}
