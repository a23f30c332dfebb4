/*
 * Collects the file names (name plus .dll or .exe) of assemblies in one folder that a subject
 * assembly in that folder references, directly or transitively. The subject is loaded from the
 * folder, and a subject found in the GAC yields nothing. Otherwise a depth-first walk resolves
 * each reference to a file in the same folder, loads it, and recurses into it. A set of simple
 * names shared by the whole walk stops cycles and repeat visits. The subject's own file is never
 * in the result. Deriving from MarshalByRefObject lets an instance be called across an AppDomain
 * boundary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Reflection;

namespace Peldevio.ApplicationFramework.Common.Utilities
{
    //This class should ONLY be used by I/E editors because it uses MarshalByRefObject
    public class AssemblyDependencyFinder : MarshalByRefObject
    {
        public string[] GetAssemblyFiles(string subjectAssemblyName, string sourceFolder, bool excludeGACedMicrosoftAssemblies)
        {
            // ToArray runs the whole lazy chain of Union calls here, so the caller gets a plain,
            // fully built string array.
            return GetAssemblyFilesHelper(subjectAssemblyName, sourceFolder, excludeGACedMicrosoftAssemblies).ToArray();
        }

        //The last parameter is neccesary because many assemblies are in GAC but not Microsoft assemblies
        private static IEnumerable<string> GetAssemblyFilesHelper(string assemblyFileName, string rootFolder, bool excludeGACedMicrosoftAssemblies)
        {
            IEnumerable<string> emptyCollection = new string[0];

            // Assembly.LoadFile loads into the current AppDomain and throws if the combined path
            // does not exist.
            var importedAssembly = Assembly.LoadFile(Path.Combine(rootFolder, assemblyFileName));

            if (importedAssembly.GlobalAssemblyCache)
            {
                return emptyCollection;
            }

            // A new visited set per public call keeps separate calls independent.
            return GetAssemblyFilesHelper(importedAssembly, rootFolder, new HashSet<string>(), excludeGACedMicrosoftAssemblies);
        }

        private static string GetReferencedAssemblyNameToDiscoverFile(string theRootFolder, AssemblyName assemblyName)
        {
            // Only the reference's simple name is used, so version, culture and public key are
            // ignored when finding the file.
            var trailingFileName = assemblyName.Name + ".dll";
            var fileName = Path.Combine(theRootFolder, trailingFileName);

            var trailingAlsoCheckExeFileName = assemblyName.Name + ".exe";
            var alsoCheckExeFileName = Path.Combine(theRootFolder, trailingAlsoCheckExeFileName);

            // When both files exist, the .dll wins over the .exe.
            if (File.Exists(fileName))
            {
                return trailingFileName;
            }
            else if (File.Exists(alsoCheckExeFileName))
            {
                return trailingAlsoCheckExeFileName;
            }

            // Neither file exists, so this reference is one the where clause below drops.
            return "";
        }

        //Via: http://stackoverflow.com/questions/11295510/is-it-possible-to-get-the-company-attribute-of-an-assemblyname
        private static AssemblyCompanyAttribute GetAssemblyCompany(Assembly assembly)
        {
            // Takes the first AssemblyCompanyAttribute, without inherited ones, or null when the
            // assembly has none.
            return assembly.GetCustomAttributes(typeof(AssemblyCompanyAttribute), false).Cast<AssemblyCompanyAttribute>().FirstOrDefault();
        }

        /// <summary>
        /// Holds the company attribute of the assembly that defines AppDomain. It is read once, on
        /// first use, as the reference company for GAC assemblies.
        /// </summary>
        private static readonly Lazy<AssemblyCompanyAttribute> CoreEngineAssemblyCompany = new Lazy<AssemblyCompanyAttribute>(() => GetAssemblyCompany(typeof(AppDomain).Assembly));

        private static bool IsExteriorMicrosoftAssembly(Assembly assembly)
        {
            // Assemblies outside the GAC are never excluded here, whatever their company.
            if (!assembly.GlobalAssemblyCache)
            {
                return false;
            }

            return GetAssemblyCompany(assembly).Company == CoreEngineAssemblyCompany.Value.Company;
        }

        private static IEnumerable<string> GetAssemblyFilesHelper(Assembly currentAssembly, string rootFolder, ISet<string> visitedAssembly, bool excludeGACedMicrosoftAssemblies)
        {
            IEnumerable<string> filesNeeded = Enumerable.Empty<string>();

            // A name already seen anywhere in this walk adds nothing. This ends cycles such as A
            // referencing B referencing A.
            if (visitedAssembly.Contains(currentAssembly.GetName().Name))
            {
                return filesNeeded;
            }

            //Add the current Assembly
            visitedAssembly.Add(currentAssembly.GetName().Name);

            //We don't need to search both GAC/non-GAC for each reference, so we're going to do it just once!
            var referencedAssemblies = (from referencedAssembly in currentAssembly.GetReferencedAssemblies()
                                        select new
                                        {
                                            assemblyName = referencedAssembly,
                                            fileName = GetReferencedAssemblyNameToDiscoverFile(rootFolder, referencedAssembly)
                                        }
                                        into assembly
                                        select new
                                        {
                                            assemblyPath = assembly,
                                            fullPath = Path.Combine(rootFolder, assembly.fileName)
                                        }
                                        into assembly
                                        select new
                                        {
                                            // The Lazy wraps LoadFile so nothing is loaded until
                                            // File.Exists has passed. The filter and the select
                                            // then share one loaded Assembly instead of loading it
                                            // twice.
                                            assembly,
                                            savedPath = new Lazy<Assembly>(() => Assembly.LoadFile(assembly.fullPath), false)
                                        }
                                        into pair
                                        where File.Exists(pair.assembly.fullPath)
                                        && !(excludeGACedMicrosoftAssemblies && IsExteriorMicrosoftAssembly(pair.savedPath.Value))
                                        select new
                                        {
                                            // ToArray loads every kept reference now, before any
                                            // recursion, so the list below is fixed.
                                            loadedAssembly = pair.savedPath.Value,
                                            fileName = pair.assembly.assemblyPath.fileName
                                        }).ToArray();

            //Assemblies we found at the end
            var assemblyFiles = referencedAssemblies.Select
            (
                pair => pair.fileName
            );

            //For every assembly we've hit, we should NOT recursively look (we already know what references those assemblies need)
            //We CAN recursively look at all others because anything we've found isn't referenced ELSEWHERE (anything we can recursively look now might've referenced a file that was not previously needed)
            filesNeeded = assemblyFiles;

            // Each recursion shares and grows the visited set. A reference already reached inside
            // an earlier sibling's subtree returns empty here.
            foreach (var pair in referencedAssemblies)
            {
                // Union drops duplicate file names, compared case-sensitively, when the same file
                // is reached along two paths.
                filesNeeded = filesNeeded.Union(GetAssemblyFilesHelper(pair.loadedAssembly, rootFolder, visitedAssembly, excludeGACedMicrosoftAssemblies));
            }

            return filesNeeded;
        }
    }
}
