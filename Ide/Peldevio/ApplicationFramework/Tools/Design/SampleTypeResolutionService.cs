using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Reflection;
using Peldevio.ApplicationFramework.Resources.Texts;
using log4net;

namespace Peldevio.ApplicationFramework.Tools.Design
{
    /// <summary>
    /// View Designer 데이터 바인딩 시점에 Runtime Assembly를 참조하기 위하여 Load 하기 위해 만들어진 클래스. 
    /// </summary>
    internal sealed class SampleTypeResolutionService : ITypeResolutionService
    {
        #region Static
        /// <summary>
        /// Log. 
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(typeof(SampleTypeResolutionService));
        #endregion 

        #region Private
        /// <summary>
        /// Loaded Assembly가 저장된 Dictionary. 
        /// </summary>
        private Dictionary<string, Assembly> loadedAssemblies;

        /// <summary>
        /// assemblyName이 가리키는 Assembly가 아직 Load 되지 않았으면 Load 하여 추가한다. 
        /// </summary>
        /// <param name="assemblyName">assembly name.</param>
        private void FindReferencedAssemblyAndAdd(AssemblyName assemblyName)
        {
            // The dictionary is the visited set for the recursive walk, so an assembly reached
            // along several reference paths is loaded only once, and reference cycles end.
            if (this.loadedAssemblies.ContainsKey(assemblyName.FullName))
            {
                return;
            }

            // The caller must have created loadedAssemblies before this point. Only
            // ReferenceAssembly does so; otherwise this throws, so GetAssembly goes through
            // ReferenceAssembly.
            this.LoadAssemblyAndAddReferences(assemblyName);
        }

        /// <summary>
        /// Assembly를 Load 하고 Load 된 Assembly의 하부 Reference Assembly도 Load 한다. 
        /// </summary>
        /// <param name="name">Assembly Name.</param>
        [DebuggerStepThrough]
        private void LoadAssemblyAndAddReferences(AssemblyName name)
        {
            try
            {
                Assembly assembly = LoadAssembly(name);
                // The requested name is stored before recursing, so any cycle back to this
                // assembly stops at the ContainsKey check.
                this.loadedAssemblies.Add(name.FullName, assembly);
                // Loading can return an assembly whose full name differs from the requested one,
                // for example when only a simple name was asked for or the version was redirected.
                // Storing under both keys lets either name hit later.
                if (this.loadedAssemblies.ContainsKey(assembly.FullName) == false)
                {
                    this.loadedAssemblies.Add(assembly.FullName, assembly);
                }

                // Recursion stops at GAC assemblies, so framework dependencies are not walked or
                // loaded.
                if (assembly.GlobalAssemblyCache == true)    // don't get GAC assembly's references. 
                {
                    return;
                }

                AssemblyName[] referencedAssemblies = assembly.GetReferencedAssemblies();
                for (int i = 0; i < referencedAssemblies.Length; i++)
                {
                    AssemblyName referencedAssemblyName = referencedAssemblies[i];
                    this.FindReferencedAssemblyAndAdd(referencedAssemblyName);

                    log.Debug(
                        string.Format(
                            "Referenced Assembly to ViewDesigner : CurAssembly[{0} {1}], RefAssembly[{2} {3}]",
                            name.Name,
                            name.Version,
                            referencedAssemblyName.Name,
                            referencedAssemblyName.Version));
                }
            }
            catch (Exception ex)    // ignore loading exceptions: some referenced assemblies must not be loaded.
            {
                // A failed load is only logged, and the walk of the remaining references goes on.
                // If the failure comes after the first Add, that entry stays in the dictionary.
                log.ErrorFormat(
                    "Referenced Assembly load error : AssemblyName[{0}], Exception[{1}]",
                    name.FullName,
                    ex);
            }
        }

        /// <summary>
        /// Assembly를 Name으로 Load 한다. 
        /// </summary>
        /// <param name="name">Assembly Name.</param>
        /// <returns>Loaded Assembly.</returns>
        [DebuggerStepThrough]
        private static Assembly LoadAssembly(AssemblyName name)
        {
            return Assembly.Load(name);
        }
        #endregion 

        #region ITypeResolutionService 구현
        /// <summary>
        /// Assembly 참조. 
        /// 참조만 가능하지 Unreference 방법은 별도로 주어지지 않는다. 
        /// </summary>
        /// <param name="name">Reference Assembly Name. </param>
        public void ReferenceAssembly(AssemblyName name)
        {
            if (this.loadedAssemblies == null)
            {
                // Ordinal keys: full names must match exactly, including case, to hit the
                // dictionary.
                this.loadedAssemblies = new Dictionary<string, Assembly>(System.StringComparer.Ordinal);
            }

            this.FindReferencedAssemblyAndAdd(name);
        }

        /// <summary>
        /// Assembly를 Name으로 찾아 리턴한다. 
        /// </summary>
        /// <param name="name">Assembly Name. </param>
        /// <param name="throwOnError">Search Error시 Exception 발생 여부. </param>
        /// <returns>Found Assembly. </returns>
        public Assembly GetAssembly(AssemblyName name, bool throwOnError)
        {
            Assembly assembly = null;

            if ((this.loadedAssemblies != null) && (this.loadedAssemblies.ContainsKey(name.FullName) == true))
            {
                assembly = this.loadedAssemblies[name.FullName];
            }

            if (assembly == null)
            {
                // On a miss this tries to load the assembly and its references. The lookup is then
                // repeated because a failed load is swallowed and adds nothing.
                this.ReferenceAssembly(name);
                if (this.loadedAssemblies.ContainsKey(name.FullName) == true)
                {
                    assembly = this.loadedAssemblies[name.FullName];
                }
            }

            if ((assembly == null) && (throwOnError == true))
            {
                throw new Exception(
                    string.Format(TextsIde.AssemblyNotFoundInReferencedAssemblies, name.Name));
            }

            return assembly;
        }

        /// <summary>
        /// Assembly를 Name으로 찾는다. 
        /// throwOnError는 true. 
        /// </summary>
        /// <param name="name">Assembly Name. </param>
        /// <returns>Found Assembly. </returns>
        Assembly ITypeResolutionService.GetAssembly(AssemblyName name)
        {
            return this.GetAssembly(name, true);
        }

        /// <summary>
        /// type name을 가진 Type을 리턴한다. 
        /// </summary>
        /// <param name="name">type name. </param>
        /// <param name="throwOnError">Type Search Error시 Exception 발생 여부. </param>
        /// <param name="ignoreCase">case 무시하고 type 검색 여부. </param>
        /// <returns>Searched Type. </returns>
        public Type GetType(string name, bool throwOnError, bool ignoreCase)
        {
            // Resolution order: the runtime's own lookup first, then the referenced assemblies,
            // then everything already loaded in the AppDomain. The first match wins.
            Type type = Type.GetType(name, false, ignoreCase);

            if (type == null)
            {
                if (this.loadedAssemblies != null)
                {
                    // Dictionary order is not guaranteed, and the same assembly may appear under
                    // two keys, so it may be scanned twice.
                    foreach (Assembly assembly in loadedAssemblies.Values)
                    {
                        type = assembly.GetType(name, false, ignoreCase);
                        if (type != null)
                        {
                            break;
                        }

                        // This fallback matches only names with no namespace. The first type whose
                        // last dotted segment matches is returned.
                        type = FindTypeInAssembly(name, assembly);
                        if (type != null)
                        {
                            break;
                        }
                    }
                }
            }

            if (type == null)
            {
                // This covers assemblies loaded by other means that were never passed to
                // ReferenceAssembly.
                var assemblies = AppDomain.CurrentDomain.GetAssemblies();
                for (int i = 0; i < assemblies.Length; i++)
                {
                    Assembly assembly = assemblies[i];
                    type = assembly.GetType(name, false, ignoreCase);
                    if (type != null)
                    {
                        break;
                    }

                    type = FindTypeInAssembly(name, assembly);
                    if (type != null)
                    {
                        break;
                    }
                }
            }

            if ((type == null) && (throwOnError == true))
            {
                throw new Exception(
                    string.Format(TextsIde.TypeCouldNotBeFoundIfUnqualifiedName, name));
            }

            return type;
        }

        /// <summary>
        /// find type from assembly browsing with out namespaces. 
        /// </summary>
        /// <param name="name">type name. </param>
        /// <param name="assembly">assembly to check type. </param>
        /// <returns>found type. or null. </returns>
        private static Type FindTypeInAssembly(string name, Assembly assembly)
        {
            // A dotted name is treated as qualified and is never matched by its short segment.
            if (name.Contains(".") == false)
            {
                Type[] types;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException ex)
                {
                    types = ex.Types;
                }

                for (int i = 0; i < types.Length; i++)
                {
                    Type currentType = types[i];
                    if (currentType == null)
                    {
                        continue;
                    }

                    // For a nested type the full name uses '+', so "Ns.Outer+Inner" has the last
                    // segment "Outer+Inner" and cannot match "Inner". The comparison is always
                    // case-sensitive and ignores ignoreCase.
                    string[] typeNames = currentType.FullName.Split(new char[] { '.' });

                    // searching is using only last type name. maybe it is because of all assemblies has different namespaces. 
                    if (typeNames[typeNames.Length - 1] == name)
                    {
                        return currentType;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// type name을 가진 Type을 리턴한다. 
        /// </summary>
        /// <param name="name">type name. </param>
        /// <param name="throwOnError">Type Search Error시 Exception 발생 여부. </param>
        /// <returns>Searched Type. </returns>
        Type ITypeResolutionService.GetType(string name, bool throwOnError)
        {
            return this.GetType(name, throwOnError, false);
        }

        /// <summary>
        /// type name을 가진 Type을 리턴한다. 
        /// throwOnError는 true, ignoreCase는 false. 
        /// </summary>
        /// <param name="name">type name. </param>
        /// <returns>Searched Type. </returns>
        Type ITypeResolutionService.GetType(string name)
        {
            return this.GetType(name, true, false);
        }
        #endregion 

        #region 추가 구현
        /// <summary>
        /// Assembly를 Name으로 찾아 Path를 리턴한다. 
        /// </summary>
        /// <param name="name">Assembly Name. </param>
        /// <returns>Found Assembly의 Path. </returns>
        public string GetPathOfAssembly(AssemblyName name)
        {
            Assembly assembly = this.GetAssembly(name, false);
            if (assembly != null)
            {
                // Location may be empty for an assembly loaded from bytes. Null means the assembly
                // could not be found or loaded.
                return assembly.Location;
            }

            return null;
        }
        #endregion 
    }
}
