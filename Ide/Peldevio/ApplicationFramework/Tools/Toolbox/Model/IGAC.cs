using System;
using System.Collections.Generic;
using System.Reflection;

namespace Peldevio.ApplicationFramework.Tools.Toolbox.Model
{
    /// <summary>
    /// Interface for the GAC.
    /// </summary>
    public interface IGAC
    {
        /// <summary>
        /// Gets the collection of the AssemblyName objects in the gac using the default processorarchitecture.
        /// </summary>
        /// <returns>Collection of the AssemblyName objects.</returns>
        IEnumerable<AssemblyName> GetAssemblyNames();

        /// <summary>
        /// Gets the collection of the AssemblyName objects in the gac using the specified ProcessorArchitecture.
        /// </summary>
        /// <param name="processorArchitectures">Wanted ProcessorArchitectures.</param>
        /// <returns>Collection of the AssemblyName objects.</returns>
        IEnumerable<AssemblyName> GetAssemblyNames(ProcessorArchitectures processorArchitectures);

        /// <summary>
        /// Gets the collection of the AssemblyName objects,
        /// whose name matches the given string, 
        /// in the gac using the specified ProcessorArchitecture.
        /// </summary>
        /// <param name="assemblyName">Name of wanted assembly.</param>
        /// <param name="processorArchitectures">ProcessorArchitecture.</param>
        /// <returns>Collection of the AssemblyName objects.</returns>
        IEnumerable<AssemblyName> GetAssemblyNames(string assemblyName, ProcessorArchitectures processorArchitectures);

        /// <summary>
        /// Gets the collection of the AssemblyName objects in the gac with the newest versions using the default ProcessorArchitecture.
        /// </summary>
        /// <returns>Collection of the AssemblyName objects.</returns>
        IEnumerable<AssemblyName> GetNewestAssemblyNames();

        /// <summary>
        /// Gets the collection of the AssemblyName objects in the gac with the newest versions using the specified ProcessorArchitecture.
        /// </summary>
        /// <param name="processorArchitectures">Wanted processor architectures.</param>
        /// <returns>Collection of the AssemblyName objects.</returns>
        IEnumerable<AssemblyName> GetNewestAssemblyNames(ProcessorArchitectures processorArchitectures);

        /// <summary>
        /// Gets the collection of the AssemblyName objects,
        /// whose name matches the given string, 
        /// in the gac with the newest versions using the specified ProcessorArchitecture.
        /// </summary>
        /// <param name="assemblyName">Name of wanted assembly.</param>
        /// <param name="processorArchitectures">ProcessorArchitecture.</param>
        /// <returns>Collection of the AssemblyName objects.</returns>
        IEnumerable<AssemblyName> GetNewestAssemblyNames(string assemblyName, ProcessorArchitectures processorArchitectures);
    }

    /// <summary>
    /// Constants which represent processor architectures.
    /// </summary>
    [Flags]
    public enum ProcessorArchitectures
    {
        /// <summary>
        /// None of processor architectures, this is not even valid architecture.
        /// </summary>
        None = 0,

        /// <summary>
        /// Processor-agnostic MSIL.
        /// </summary>
        MSIL = 1 << 0,

        /// <summary>
        /// 32-bit Intel processor.
        /// </summary>
        X86 = 1 << 1,

        /// <summary>
        /// 64-bit Intel processor.
        /// </summary>
        IA64 = 1 << 2,

        /// <summary>
        /// 64-bit AMD processor.
        /// </summary>
        Amd64 = 1 << 3,

        /// <summary>
        /// Processor-agnostic MSIL together with a 32-bit Intel processor.
        /// </summary>
        MSILAndX86 = 1 | (1 << 1),

        /// <summary>
        /// All known processor architectures.
        /// </summary>
        ALL = MSIL | X86 | IA64 | Amd64,

        /// <summary>
        /// Another name of <see cref="ALL"/>.
        /// </summary>
        All = ALL
    }
}
