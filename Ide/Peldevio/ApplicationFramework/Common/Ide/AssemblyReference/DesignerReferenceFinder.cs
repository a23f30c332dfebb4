using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using Peldevio.ApplicationFramework.Interfaces;
using Core.Api.Service;

using Core.Api.Utilities;

namespace Peldevio.ApplicationFramework.Common.Ide.AssemblyReference
{
    /// <summary>
    /// Finds design assembly references by looking at the asmmeta file and at the files beside the assembly
    /// </summary>
    public class DesignerReferenceFinder : ReferenceFinder
    {
        /// <summary>
        /// The project manager
        /// </summary>
        private readonly ILazy<IProjectManager> projectManager;

        /// <summary>
        /// The visual studio directory name
        /// </summary>
        private const string VisualStudioDirectoryName = "VisualStudio";

        /// <summary>
        /// The expression directory name
        /// </summary>
        private const string ExpressionDirectoryName = "Expression";

        /// <summary>
        /// The designer names that are part of the file names of design assemblies.
        /// </summary>
        private static readonly string[] directoryPaths = new[]
                                                         {
                                                             ExpressionDirectoryName,
                                                             VisualStudioDirectoryName
                                                         };

        /// <summary>
        /// Initializes a new instance of the <see cref="DesignerReferenceFinder"/> class.
        /// </summary>
        public DesignerReferenceFinder()
            : this(ServiceContainerCF.GetServiceLazy<IProjectManager>())
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DesignerReferenceFinder"/> class.
        /// </summary>
        /// <param name="projectManager">The project manager.</param>
        public DesignerReferenceFinder(ILazy<IProjectManager> projectManager)
        {
            this.projectManager = projectManager;
        }

        /// <summary>
        /// Gets the references.
        /// </summary>
        /// <param name="assembly">The assembly.</param>
        /// <returns>The references.</returns>
        protected override IList<IAssemblyReferenceInfo> GetReferences(_Assembly assembly)
        {
            List<IAssemblyReferenceInfo> runtimeReferences = new List<IAssemblyReferenceInfo>();

            // Any failure, such as a missing or unreadable file, ends the search silently and
            // keeps the references already added, so a partial list can be returned.
            try
            {
                // The asmmeta path is read as an assembly below, so a metadata counterpart found
                // for the library becomes the first designer reference.
                string asmMetaPath = AsmMetaFilePath.FromAssembly(assembly.Location);
                string assemblyPath = asmMetaPath;

                // Libraries loaded from the global assembly cache get no metadata counterpart
                // reference; their design assemblies are still searched below.
                if (assemblyPath != null && assembly.GlobalAssemblyCache == false)
                {
                    AddRuntimeReference(AssemblyName.GetAssemblyName(assemblyPath), runtimeReferences);
                }

                // The enumeration is lazy, so file system and load errors surface here inside the
                // try block, not when the method is called.
                foreach (AssemblyName asmName in GetAssemblyName(assembly))
                {
                    AddRuntimeReference(asmName, runtimeReferences);
                }
            }
            catch (Exception)
            {
            }

            return runtimeReferences;
        }

        #region HelperMethods

        /// <summary>
        /// Gets the names of the design assemblies beside the assembly and in its parent directory.
        /// </summary>
        /// <param name="a">The assembly.</param>
        /// <returns></returns>
        private IEnumerable<AssemblyName> GetAssemblyName(_Assembly a)
        {
            string buffer = Path.GetDirectoryName(a.Location);

            // An assembly with no location, such as one loaded from bytes, has no directory to
            // search and yields nothing.
            if (String.IsNullOrEmpty(buffer))
            {
                yield break;
            }

            AssemblyName asmName = a.GetName();

            IEnumerable<AssemblyName> aName = GetAssemblyNameFromDirectoryPath(buffer, asmName);

            foreach (AssemblyName name in aName)
            {
                yield return name;
            }

            // The parent folder is searched second, so design assemblies beside the library come
            // first; a match in both folders is listed twice.
            buffer = Path.Combine(buffer, "..");

            if (!Directory.Exists(buffer))
            {
                yield break;
            }

            IEnumerable<AssemblyName> parentNames = GetAssemblyNameFromDirectoryPath(buffer, asmName);

            foreach (AssemblyName asmName2 in parentNames)
            {
                yield return asmName2;
            }
        }

        /// <summary>
        /// Gets the names of the design assemblies of an assembly in a directory.
        /// </summary>
        /// <param name="path">The directory path.</param>
        /// <param name="assemblyName">Name of the assembly.</param>
        /// <returns></returns>
        private IEnumerable<AssemblyName> GetAssemblyNameFromDirectoryPath(string path, AssemblyName assemblyName)
        {
            // For a library named Controls this looks for Controls.Design.dll, then
            // Controls.Expression.Design.dll and Controls.VisualStudio.Design.dll, in that order.
            IEnumerable<AssemblyName> nameAssembly = GetAssemblyNamesFromFiles(path, string.Format("{0}.Design.dll", assemblyName.Name));

            foreach (AssemblyName name in nameAssembly)
            {
                yield return name;
            }

            // The order of directoryPaths sets the order of the designer-specific references.
            foreach (string directoryPath in DesignerReferenceFinder.directoryPaths)
            {
                IEnumerable<AssemblyName> designerNames = GetAssemblyNamesFromFiles(path, string.Format("{0}.{1}.Design.dll", assemblyName.Name, directoryPath));

                foreach (AssemblyName designerName in designerNames)
                {
                    yield return designerName;
                }
            }
        }

        /// <summary>
        /// Gets the assembly names of the files in a directory that match a search pattern.
        /// </summary>
        /// <param name="path">The directory path.</param>
        /// <param name="searchPattern">The search pattern.</param>
        /// <returns></returns>
        private IEnumerable<AssemblyName> GetAssemblyNamesFromFiles(string path, string searchPattern)
        {
            // The pattern holds no wildcards, so at most one file per pattern is expected;
            // GetAssemblyName throws for a file that is not a managed assembly, which stops the
            // whole search.
            string[] assemblies = Directory.GetFiles(path, searchPattern);

            int i = 0;

            while (i < assemblies.Length)
            {
                AssemblyName assemblyPath = AssemblyName.GetAssemblyName(assemblies[i]);

                if (assemblyPath != null)
                {
                    yield return assemblyPath;
                }

                i++;
            }
        }

        #endregion

        /// <summary>
        /// Adds the runtime reference.
        /// </summary>
        /// <param name="referencedAssemblyName">The referenced assembly name.</param>
        /// <param name="references">The references.</param>
        private void AddRuntimeReference(AssemblyName referencedAssemblyName, List<IAssemblyReferenceInfo> references)
        {
            AssemblyReferenceInfo runtimeReference = new AssemblyReferenceInfo(referencedAssemblyName.FullName);
            // CodeBase records where the design assembly was found, so the reference can point at
            // that file.
            runtimeReference.Location = referencedAssemblyName.CodeBase;
            // Every reference from this finder is flagged as a designer reference, including the
            // metadata counterpart.
            runtimeReference.IsDesignerReference = true;

            references.Add(runtimeReference);
        }
    }
}
