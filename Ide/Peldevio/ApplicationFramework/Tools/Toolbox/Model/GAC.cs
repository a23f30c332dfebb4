/*
 * Lists global assembly cache entries as AssemblyName objects, filtered by processor architecture
 * and optionally by name. Fusion name objects are pulled lazily from an AssemblyCacheEnumerator,
 * turned into display strings and parsed, so the cache is read only while a caller enumerates. The
 * newest-version query filters that same stream.
 */
namespace Peldevio.ApplicationFramework.Tools.Toolbox.Model
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using System.Text;

    public class GAC : GACBase
    {
        protected override IEnumerable<AssemblyName> GetAssemblyNames(string assemblyName, ProcessorArchitectures processorArchitectures)
        {
            foreach (var fusionAssemblyName in this.GetFusionAssemblyNames(assemblyName))
            {
                var assemblyNameFromGac = new AssemblyName(this.GetDisplayName(fusionAssemblyName));

                if (!this.AssemblyNameHasMatchingArchitecture(assemblyNameFromGac, processorArchitectures))
                {
                    continue;
                }

                yield return assemblyNameFromGac;
            }
        }

        protected override IEnumerable<AssemblyName> GetNewestAssemblyNames(string assemblyName, ProcessorArchitectures processorArchitectures)
        {
            var allAssemblyNames = this.GetAssemblyNames(assemblyName, processorArchitectures);

            // Groups by simple name and keeps every entry whose Version equals its group's
            // maximum, so ties survive: Foo 1.0, Foo 2.0 x86 and Foo 2.0 AMD64 yield both 2.0
            // entries.
            return allAssemblyNames.GroupBy(x => x.Name).SelectMany(x => x, (a, b) => new { a, b }).Where(x => x.b.Version == x.a.Max(s => s.Version)).Select(x => x.b);
        }

        private bool AssemblyNameHasMatchingArchitecture(AssemblyName assemblyName, ProcessorArchitectures processorArchitectures)
        {
            if (processorArchitectures == ProcessorArchitectures.All)
            {
                return true;
            }

            // Architecture-neutral assemblies match only a filter of exactly None, not a
            // combination of flags.
            if (assemblyName.ProcessorArchitecture == ProcessorArchitecture.None)
            {
                return processorArchitectures == ProcessorArchitectures.None;
            }

            var processorArchitecture = this.GetProcessorArchitecture(assemblyName);

            // The assembly's architecture is mapped by member name onto the flags enum and must be
            // set in the filter.
            return !processorArchitectures.HasFlag(processorArchitecture) ? false : true;
        }

        private ProcessorArchitectures GetProcessorArchitecture(AssemblyName assemblyName)
        {
            var name = Enum.GetName(typeof(ProcessorArchitecture), assemblyName.ProcessorArchitecture);

            // The name match ignores case; if parsing fails, result keeps the enum's default zero
            // value.
            Enum.TryParse(name, true, out ProcessorArchitectures result);

            return result;
        }

        private IEnumerable<IAssemblyName> GetFusionAssemblyNames()
        {
            return this.GetFusionAssemblyNames(null);
        }

        private IEnumerable<IAssemblyName> GetFusionAssemblyNames(string assemblyName)
        {
            var assemblyCacheEnumerator = new AssemblyCacheEnumerator(assemblyName);
            var assemblyNameFromGac = assemblyCacheEnumerator.GetNextAssembly();

            // The enumerator signals the end of the cache by returning null.
            while (assemblyNameFromGac != null)
            {
                yield return assemblyNameFromGac;
                assemblyNameFromGac = assemblyCacheEnumerator.GetNextAssembly();
            }
        }

        private string GetDisplayName(IAssemblyName fusionAssemblyName)
        {
            // Requests every display field so the parsed name carries the version and architecture
            // that the filters use.
            return this.GetDisplayName(fusionAssemblyName, AssemblyNameDisplayFlags.ALL);
        }

        private string GetDisplayName(IAssemblyName fusionAssemblyName, AssemblyNameDisplayFlags flags)
        {
            var sbName = new StringBuilder(1024);
            var bufferSize = 1024;
            // bufferSize is passed by reference and matches the 1024-character StringBuilder
            // capacity.
            var hResult = fusionAssemblyName.GetDisplayName(sbName, ref bufferSize, (int)flags);

            // A negative HRESULT means failure and is rethrown as the matching .NET exception.
            if (hResult < 0)
            {
                Marshal.ThrowExceptionForHR(hResult);
            }

            return sbName.ToString();
        }
    }
}
