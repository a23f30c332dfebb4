/*
 * Supports reading an assembly's references. A finder turns each referenced name into a reference
 * info, and a collection stamps its owner as Parent on each inserted info. A wrapper presents a
 * loaded assembly as coming from the global assembly cache. A composite loader asks several
 * loaders in turn. The composite's Loaders list must be filled before use, and its order decides
 * which loader's answer wins.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;
using Peldevio.ApplicationFramework.Interfaces;
using System.Linq;
using System.Runtime.Serialization;
using System.Globalization;

namespace Peldevio.ApplicationFramework.Common.Ide.AssemblyReference
{
    #region AssemblyReferenceFinder

    public class AssemblyReferenceFinder : ReferenceFinder
    {
        /// <summary>
        /// Each entry of the assembly's reference list becomes one AssemblyReferenceInfo, built
        /// from the full display name (name, version, culture and token) and kept in the same
        /// order. An assembly with no references yields an empty list.
        /// </summary>
        protected override IList<IAssemblyReferenceInfo> GetReferences(_Assembly assembly)
        {
            AssemblyName[] referencedAssemblies = assembly.GetReferencedAssemblies();
            return new List<IAssemblyReferenceInfo>(referencedAssemblies.Select(a => new AssemblyReferenceInfo(a.FullName)));
        }
    }

    #endregion AssemblyReferenceFinder

    #region AssemblyReferenceInfoCollection

    [Serializable]
    public class AssemblyReferenceInfoCollection : System.Collections.ObjectModel.Collection<IAssemblyReferenceInfo>, IAssemblyReferenceInfoCollection
    {
        /// <summary>
        /// Owner assigned to every item as it is inserted; if it is null, the inserted items get a
        /// null Parent.
        /// </summary>
        private readonly IAssemblyReferenceInfo m_Parent;

        public AssemblyReferenceInfoCollection(IAssemblyReferenceInfo parent)
        {
            m_Parent = parent;
        }

        /// <summary>
        /// Collection&lt;T&gt;.Add and Insert both route here, so items added either way get Parent
        /// set before they are stored. Replacing an element through the indexer goes through
        /// SetItem, which is not overridden here.
        /// </summary>
        protected override void InsertItem(int index, IAssemblyReferenceInfo item)
        {
            item.Parent = m_Parent;
            base.InsertItem(index, item);
        }

        /// <summary>
        /// Lets callers that hold only the interface insert through the same override, so Parent is
        /// still assigned.
        /// </summary>
        void IAssemblyReferenceInfoCollection.InsertItem(int a, IAssemblyReferenceInfo b)
        {
            InsertItem(a, b);
        }
    }

    #endregion AssemblyReferenceInfoCollection

    #region CeGacAssembly

    /// <summary>
    /// The debugger shows the wrapped assembly prefixed with "CF:".
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("CF: {m_InternalAssembly}")]
    public class CeGacAssembly : _Assembly
    {
        private readonly Assembly m_InternalAssembly;

        internal CeGacAssembly(_Assembly assembly)
        {
            // The argument is kept only when it is a System.Reflection.Assembly; every forwarded
            // member reads this field.
            m_InternalAssembly = assembly as Assembly;
        }

        string _Assembly.CodeBase
        {
            get { return m_InternalAssembly.CodeBase; }
        }

        object _Assembly.CreateInstance(string typeName, bool ignoreCase, BindingFlags bindingAttr, Binder binder, object[] args, CultureInfo culture, object[] activationAttributes)
        {
            return m_InternalAssembly.CreateInstance(typeName, ignoreCase, bindingAttr, binder, args, culture, activationAttributes);
        }

        object _Assembly.CreateInstance(string typeName, bool ignoreCase)
        {
            return m_InternalAssembly.CreateInstance(typeName, ignoreCase);
        }

        object _Assembly.CreateInstance(string typeName)
        {
            return m_InternalAssembly.CreateInstance(typeName);
        }

        MethodInfo _Assembly.EntryPoint
        {
            get { return m_InternalAssembly.EntryPoint; }
        }

        /// <summary>
        /// Compares the wrapped assembly, not this wrapper, with obj. Because the members are
        /// explicit, Equals called on the class itself uses default reference equality.
        /// </summary>
        bool _Assembly.Equals(object obj)
        {
            return m_InternalAssembly.Equals(obj);
        }

        string _Assembly.EscapedCodeBase
        {
            get { return m_InternalAssembly.EscapedCodeBase; }
        }

        System.Security.Policy.Evidence _Assembly.Evidence
        {
            get { return m_InternalAssembly.Evidence; }
        }

        string _Assembly.FullName
        {
            get { return m_InternalAssembly.FullName; }
        }

        object[] _Assembly.GetCustomAttributes(bool inherit)
        {
            return m_InternalAssembly.GetCustomAttributes(inherit);
        }

        object[] _Assembly.GetCustomAttributes(Type attributeType, bool inherit)
        {
            return m_InternalAssembly.GetCustomAttributes(attributeType, inherit);
        }

        Type[] _Assembly.GetExportedTypes()
        {
            return m_InternalAssembly.GetExportedTypes();
        }

        System.IO.FileStream _Assembly.GetFile(string name)
        {
            return m_InternalAssembly.GetFile(name);
        }

        System.IO.FileStream[] _Assembly.GetFiles(bool getResourceModules)
        {
            return m_InternalAssembly.GetFiles(getResourceModules);
        }

        System.IO.FileStream[] _Assembly.GetFiles()
        {
            return m_InternalAssembly.GetFiles();
        }

        int _Assembly.GetHashCode()
        {
            return m_InternalAssembly.GetHashCode();
        }

        Module[] _Assembly.GetLoadedModules(bool getResourceModules)
        {
            return m_InternalAssembly.GetLoadedModules(getResourceModules);
        }

        Module[] _Assembly.GetLoadedModules()
        {
            return m_InternalAssembly.GetLoadedModules();
        }

        ManifestResourceInfo _Assembly.GetManifestResourceInfo(string resourceName)
        {
            return m_InternalAssembly.GetManifestResourceInfo(resourceName);
        }

        string[] _Assembly.GetManifestResourceNames()
        {
            return m_InternalAssembly.GetManifestResourceNames();
        }

        System.IO.Stream _Assembly.GetManifestResourceStream(string name)
        {
            return m_InternalAssembly.GetManifestResourceStream(name);
        }

        System.IO.Stream _Assembly.GetManifestResourceStream(Type type, string name)
        {
            return m_InternalAssembly.GetManifestResourceStream(type, name);
        }

        Module _Assembly.GetModule(string name)
        {
            return m_InternalAssembly.GetModule(name);
        }

        Module[] _Assembly.GetModules(bool getResourceModules)
        {
            return m_InternalAssembly.GetModules(getResourceModules);
        }

        Module[] _Assembly.GetModules()
        {
            return m_InternalAssembly.GetModules();
        }

        AssemblyName _Assembly.GetName(bool copiedName)
        {
            return m_InternalAssembly.GetName(copiedName);
        }

        AssemblyName _Assembly.GetName()
        {
            return m_InternalAssembly.GetName();
        }

        void _Assembly.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            m_InternalAssembly.GetObjectData(info, context);
        }

        AssemblyName[] _Assembly.GetReferencedAssemblies()
        {
            return m_InternalAssembly.GetReferencedAssemblies();
        }

        Assembly _Assembly.GetSatelliteAssembly(CultureInfo culture, Version version)
        {
            return m_InternalAssembly.GetSatelliteAssembly(culture, version);
        }

        Assembly _Assembly.GetSatelliteAssembly(CultureInfo culture)
        {
            return m_InternalAssembly.GetSatelliteAssembly(culture);
        }

        Type _Assembly.GetType(string name, bool throwOnError, bool ignoreCase)
        {
            return m_InternalAssembly.GetType(name, throwOnError, ignoreCase);
        }

        Type _Assembly.GetType(string name, bool throwOnError)
        {
            return m_InternalAssembly.GetType(name, throwOnError);
        }

        Type _Assembly.GetType(string name)
        {
            return m_InternalAssembly.GetType(name);
        }

        /// <summary>
        /// Called through the interface, this reports the wrapped assembly's runtime type, not
        /// CeGacAssembly.
        /// </summary>
        Type _Assembly.GetType()
        {
            return m_InternalAssembly.GetType();
        }

        Type[] _Assembly.GetTypes()
        {
            return m_InternalAssembly.GetTypes();
        }

        bool _Assembly.GlobalAssemblyCache
        {
            // This is the only member not forwarded: the wrapper always reports itself as coming
            // from the global assembly cache, whatever the wrapped assembly says.
            get { return true; }
        }

        bool _Assembly.IsDefined(Type attributeType, bool inherit)
        {
            return m_InternalAssembly.IsDefined(attributeType, inherit);
        }

        Module _Assembly.LoadModule(string moduleName, byte[] rawModule, byte[] rawSymbolStore)
        {
            return m_InternalAssembly.LoadModule(moduleName, rawModule, rawSymbolStore);
        }

        Module _Assembly.LoadModule(string moduleName, byte[] rawModule)
        {
            return m_InternalAssembly.LoadModule(moduleName, rawModule);
        }

        string _Assembly.Location
        {
            get { return m_InternalAssembly.Location; }
        }

        event ModuleResolveEventHandler _Assembly.ModuleResolve
        {
            // Handlers are added to and removed from the wrapped assembly's event, so the event is
            // raised by that assembly.
            add
            {
                m_InternalAssembly.ModuleResolve += value;
            }
            remove
            {
                m_InternalAssembly.ModuleResolve -= value;
            }
        }

        string _Assembly.ToString()
        {
            return m_InternalAssembly.ToString();
        }
    }

    #endregion CeGacAssembly

    #region CombinationLoader

    /// <summary>
    /// Exposes the same loader interface as its parts, so it can stand wherever a single loader is
    /// expected.
    /// </summary>
    internal class CombinationLoader : IAssemblyReferenceLoader
    {
        private readonly IList<IAssemblyReferenceLoader> m_Loaders;

        public CombinationLoader()
        {
            m_Loaders = new List<IAssemblyReferenceLoader>();
        }

        /// <summary>
        /// The list is returned directly. Callers add loaders here, and the list order is the order
        /// in which the loaders are tried.
        /// </summary>
        public IList<IAssemblyReferenceLoader> Loaders
        {
            get { return m_Loaders; }
        }

        /// <summary>
        /// Each protected virtual operation delegates to DoTask, so a subclass can override one
        /// without the others. The explicit interface members below route through these methods.
        /// </summary>
        protected virtual _Assembly Load(string assemblyString)
        {
            return DoTask((loader) => loader.Load(assemblyString));
        }

        protected virtual _Assembly LoadFrom(string assemblyString)
        {
            return DoTask((loader) => loader.LoadFrom(assemblyString));
        }

        protected virtual AssemblyName GetAssemblyName(string assemblyString)
        {
            return DoTask((loader) => loader.GetAssemblyName(assemblyString));
        }

        /// <summary>
        /// Tries the loaders in list order and stops at the first non-null result. Example: with
        /// loaders A and B, if A throws FileNotFoundException and B returns an assembly, B's
        /// assembly is returned. If A returns null and B throws FileLoadException, null is
        /// returned. Only these two exception types are swallowed; any other exception from a
        /// loader propagates and ends the search. An empty list returns null, and the class
        /// constraint is what lets null mean "no result".
        /// </summary>
        private T DoTask<T>(Func<IAssemblyReferenceLoader, T> task) where T : class
        {
            T result = null;
            foreach (var loader in Loaders)
            {
                try
                {
                    result = task(loader);
                    if (result != null)
                    {
                        break;
                    }
                }
                catch (System.IO.FileNotFoundException)
                { }
                catch (System.IO.FileLoadException)
                { }
            }

            return result;
        }

        _Assembly IAssemblyReferenceLoader.Load(string a)
        {
            return Load(a);
        }

        _Assembly IAssemblyReferenceLoader.LoadFrom(string a)
        {
            return LoadFrom(a);
        }

        AssemblyName IAssemblyReferenceLoader.GetAssemblyName(string a)
        {
            return GetAssemblyName(a);
        }
    }

    #endregion CombinationLoader
}
