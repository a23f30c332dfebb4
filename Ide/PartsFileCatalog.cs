/*
 * Builds a type catalog for one assembly from a cached list of type names when that list is
 * current, and otherwise from the assembly's own types. GetTypes runs before the base constructor
 * receives the types, and the assembly name is stored only afterwards. The cache file sits in the
 * application base directory and is named after the assembly with a .parts extension.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

internal sealed class PartsFileCatalog : TypeArrayCatalog
{
    private const string PartsExtension = ".parts";

    private AssemblyName _assemblyName;
    public AssemblyName AssemblyName
    {
        get
        {
            return _assemblyName;
        }
        private set
        {
            _assemblyName = value;
        }
    }

    public PartsFileCatalog(string asmName)
        : this(new AssemblyName(asmName))
    {
    }

    public PartsFileCatalog(AssemblyName asmName)
        : base(GetTypes(asmName))
    {
        AssemblyName = asmName;
    }

    private static IEnumerable<Type> GetTypes(AssemblyName assemblyName)
    {
        string typeCacheFileName = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory,
                                                          assemblyName.Name + PartsExtension);

        // The cache is used when it exists and is at least as new as the assembly file beside it,
        // or when that file is absent.
        if (IsCacheUpToDate(assemblyName, typeCacheFileName))
        {
            return LoadTypesFromCache(typeCacheFileName);
        }

        return LoadTypesFromAssembly(assemblyName);
    }

    [DebuggerStepThrough]
    private static IEnumerable<Type> LoadTypesFromAssembly(AssemblyName assemblyName)
    {
        // If any type fails to load, the assembly contributes no types at all rather than a
        // partial list.
        try
        {
            return Assembly.Load(assemblyName).GetTypes();
        }
        catch (ReflectionTypeLoadException)
        {
        }

        return Enumerable.Empty<Type>();
    }

    private static List<Type> LoadTypesFromCache(string typeCacheFileName)
    {
        var containerOfTypes = new List<Type>();
        foreach (var typeString in XDocument.Load(typeCacheFileName).Descendants(StringLookup.nh(34809)))
        {
            // Names that Type.GetType cannot resolve give null and are skipped, so a stale entry
            // drops out instead of failing the load.
            Type type = Type.GetType(typeString.Attribute(StringLookup.nh(34758)).Value);
            if (type != null)
                containerOfTypes.Add(type);
        }

        return containerOfTypes;
    }

    private static bool IsCacheUpToDate(AssemblyName assemblyName, string typesCacheFileName)
    {
        var assemblyCacheFile = new FileInfo(typesCacheFileName);
        // The assembly file is looked up in the cache file's directory, under the assembly name
        // plus a looked-up suffix.
        var assemblyFile = new FileInfo(Path.Combine(Path.GetDirectoryName(typesCacheFileName), assemblyName.Name + StringLookup.nh(34763)));

        //If type cache file is missing, load from the assembly
        if (!assemblyCacheFile.Exists)
            return false;

        //If source is missing, load from cache
        if (!assemblyFile.Exists)
        {
            return true;
        }

        //If cache file is not older than the source, load from cache
        return assemblyCacheFile.LastWriteTime >= assemblyFile.LastWriteTime;
    }
}
