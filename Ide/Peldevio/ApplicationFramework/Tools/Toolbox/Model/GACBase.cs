/*
 * Gives IGAC callers a fixed set of query overloads, while subclasses implement only the two full
 * queries that take a name and an architecture filter. Each explicit interface method forwards to
 * a protected overload. The shorter overloads fill in a null name and, when no filter is given,
 * ProcessorArchitectures.All, so a subclass can override any level.
 */
namespace Peldevio.ApplicationFramework.Tools.Toolbox.Model
{
    using System.Collections.Generic;
    using System.Reflection;

    public abstract class GACBase : IGAC
    {
        /// <summary>
        /// Yields every cache entry matching the name and architecture filter; the overloads below
        /// pass a null name when none is given.
        /// </summary>
        protected abstract IEnumerable<AssemblyName> GetAssemblyNames(string assemblyName, ProcessorArchitectures processorArchitectures);

        /// <summary>
        /// Counterpart that narrows the results to the newest versions, as implemented by the
        /// subclass.
        /// </summary>
        protected abstract IEnumerable<AssemblyName> GetNewestAssemblyNames(string assemblyName, ProcessorArchitectures processorArchitectures);

        protected virtual IEnumerable<AssemblyName> GetAssemblyNames()
        {
            return this.GetAssemblyNames(null, ProcessorArchitectures.All);
        }

        protected virtual IEnumerable<AssemblyName> GetAssemblyNames(ProcessorArchitectures processorArchitectures)
        {
            return this.GetAssemblyNames(null, processorArchitectures);
        }

        protected virtual IEnumerable<AssemblyName> GetNewestAssemblyNames()
        {
            return this.GetNewestAssemblyNames(null, ProcessorArchitectures.All);
        }

        protected virtual IEnumerable<AssemblyName> GetNewestAssemblyNames(ProcessorArchitectures processorArchitectures)
        {
            return this.GetNewestAssemblyNames(null, processorArchitectures);
        }

        /// <summary>
        /// Explicit implementation keeps these members off the class's public surface, so callers
        /// must go through an IGAC reference.
        /// </summary>
        IEnumerable<AssemblyName> IGAC.GetAssemblyNames()
        {
            return this.GetAssemblyNames();
        }

        IEnumerable<AssemblyName> IGAC.GetAssemblyNames(ProcessorArchitectures processorArchitectures)
        {
            return this.GetAssemblyNames(processorArchitectures);
        }

        IEnumerable<AssemblyName> IGAC.GetAssemblyNames(string assemblyName, ProcessorArchitectures processorArchitectures)
        {
            return this.GetAssemblyNames(assemblyName, processorArchitectures);
        }

        IEnumerable<AssemblyName> IGAC.GetNewestAssemblyNames()
        {
            return this.GetNewestAssemblyNames();
        }

        IEnumerable<AssemblyName> IGAC.GetNewestAssemblyNames(ProcessorArchitectures processorArchitectures)
        {
            return this.GetNewestAssemblyNames(processorArchitectures);
        }

        IEnumerable<AssemblyName> IGAC.GetNewestAssemblyNames(string assemblyName, ProcessorArchitectures processorArchitectures)
        {
            return this.GetNewestAssemblyNames(assemblyName, processorArchitectures);
        }
    }
}
