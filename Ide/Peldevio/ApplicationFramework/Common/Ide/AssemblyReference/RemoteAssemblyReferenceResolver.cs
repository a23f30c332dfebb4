/*
 * Builds a tree of assembly references, starting from one assembly file. The public
 * ResolveReferences points the directory loader at the file's folder and reads the assembly name.
 * The private overload then loads each assembly through the combined loader, fills in its info and
 * recurses into the references that the finders report. One dictionary, keyed by full name, is
 * shared across the whole walk so that each assembly gets one info node. Being a
 * MarshalByRefObject, the resolver can be called from another application domain.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Common.Ide.AssemblyReference
{
    /// <summary>
    /// Resolves the assembly path and resolves the assembly references
    /// </summary>
    public class RemoteAssemblyReferenceResolver : MarshalByRefObject
    {
        public RemoteAssemblyReferenceResolver()
        {
            // Starts with an empty path, because ResolveReferences sets the probe directory on
            // every call; this same instance is the last loader in AssemblyReferenceLoader.
            directoryLoader = new DirectoryLoader(string.Empty);

            // Public key tokens checked by IsPreservedAssembly, using the set's default
            // case-sensitive comparison.
            publicKeysOfGac = new HashSet<string>
            {
                "B77A5C561934E089",
                "7CEC85D7BEA7798E",
                "04108071A2D32A60",
                "969DB8053D3322AC",
                "31BF3856AD364E35"
            };
        }

        #region Properties

        private readonly HashSet<string> publicKeysOfGac; 

        private IAssemblyReferenceLoader assemblyReferenceLoader;

        private readonly DirectoryLoader directoryLoader;

        private IReferenceFinder referenceFinder;

        internal IReferenceFinder ReferenceFinder
        {
            // Created on first read, with the designer finder and then the assembly finder; there
            // is no setter to replace it.
            get { return referenceFinder ?? (referenceFinder = new ReferenceFinder {ReferenceFinders = {new DesignerReferenceFinder(), new AssemblyReferenceFinder()}}); }
        }

        internal IAssemblyReferenceLoader AssemblyReferenceLoader
        {
            get
            {
                // Built on first read, unless a loader was assigned through the setter before
                // that.
                return assemblyReferenceLoader ??
                       (assemblyReferenceLoader =
                        new CombinationLoader
                        {
                            Loaders =
                            {
                                new ReflectionOnlyLoader(),
                                new WinCeGacLoader(),
                                directoryLoader
                            }
                        });
            }
            set { assemblyReferenceLoader = value; }

        }

        #endregion

        #region IAssemblyResolver 成員

        public IAssemblyReferenceInfo ResolveReferences(string assemblyFilePath)
        {
            // This method sets the probe directory of the directory loader.
            // Do not use the directory loader in asynchronous calls before invoking this method.
            directoryLoader.ProbeDirectory = Path.GetDirectoryName(assemblyFilePath);
            var assemblyName = AssemblyReferenceLoader.GetAssemblyName(assemblyFilePath);
            // If the name can't be read, no tree is built and the caller gets null.
            if (assemblyName == null)
                return null;
            IAssemblyReferenceInfo root = new AssemblyReferenceInfo(assemblyName.FullName);
            // A fresh dictionary per call, so nodes are shared within one tree but not between
            // calls.
            return ResolveReferences(root, new Dictionary<string, IAssemblyReferenceInfo>());
        }

        private bool IsDesignerAssembly(IAssemblyReferenceInfo assembly)
        {
            // Check for designer assemblies.
            if (assembly.IsDesignerReference)
                return true;

            // Check for non-designer children of designer assemblies, 
            // to make them appear dangling in the tree.
            if (assembly.Parent == null)
                return false;
            // Only the direct parent is checked, so designer status reaches one level down.
            if (assembly.Parent.IsDesignerReference)
                return true;

            // Finally check for the R3 assembly specially.
            var r3Suffix = ".R3";
            // For example, "Foo.r3" matches, because case is ignored.
            return assembly.Name.EndsWith(r3Suffix, StringComparison.OrdinalIgnoreCase);
        }

        private IAssemblyReferenceInfo ResolveReferences(IAssemblyReferenceInfo root,
                                                         Dictionary<string, IAssemblyReferenceInfo> assemblies)
        {
            Assembly asm = null;
            try
            {
                // With no location the assembly is loaded by full name, otherwise from the path;
                // only FileNotFoundException is caught here, and any other exception propagates.
                if (string.IsNullOrEmpty(root.Location))
                    asm = (Assembly)AssemblyReferenceLoader.Load(root.FullName);
                else
                    asm = (Assembly)AssemblyReferenceLoader.LoadFrom(root.Location);
            }
            catch (FileNotFoundException)
            {
            }

            if (asm == null)
            {
                // An assembly that fails to load stays a leaf marked invalid.
                root.IsInvalidReference = true;
                return root;
            }

            // The fields are overwritten with values taken from the loaded assembly, and Name is
            // set before IsDesignerAssembly, whose ".R3" check reads it.
            root.Name = asm.GetName().Name;
            root.IsDesignerReference = IsDesignerAssembly(root);
            root.GlobalAssemblyCache = IsInGac(asm);
            root.Location = asm.Location;
            root.IsMicrosoftCompactFrameworkAssembly = asm is CeGacAssembly;
            root.FullName = asm.FullName;

            // Preserved assemblies are kept as leaves, and their references are not walked.
            if (IsPreservedAssembly(asm))
                return root;

            var references = new List<IAssemblyReferenceInfo>(ReferenceFinder.GetReferences(asm));
            if (references != null)
            {
                foreach (var i in references)
                {
                    IAssemblyReferenceInfo tempInfo = null;
                    // For example, if A and B both reference C, C is resolved under A, and B
                    // reuses the same node.
                    if (assemblies.TryGetValue(i.FullName, out tempInfo))
                    {
                        root.References.Add(tempInfo);
                        continue;
                    }

                    // The node is registered before the recursion, so a reference cycle finds it
                    // in the dictionary instead of recursing without end.
                    assemblies.Add(i.FullName, i);
                    root.References.Add(i);
                    ResolveReferences(i, assemblies);
                }
            }
            else
                root.GlobalAssemblyCache = true;

            return root;
        }


        private bool IsInGac(Assembly a)
        {
            // If the runtime does not report the assembly as in the GAC, GacHelper is queried with
            // the full name plus ", processorArchitecture=MSIL".
            return !a.GlobalAssemblyCache ? GacHelper.IsAssemblyInGac(a.FullName + ", processorArchitecture=MSIL") : true;
        }

        private bool IsPreservedAssembly(Assembly a)
        {
            // True only for an assembly outside the GAC whose public key token is in
            // publicKeysOfGac.
            return !IsInGac(a) ? publicKeysOfGac.Contains(a.GetName().GetPublicKeyTokenString()) : false; // 判斷asesmbly是不是工廠framework
        }

        public override object InitializeLifetimeService()
        {
            // 使此 remoting 物件擁有無限的合約
            return null;
        }
        #endregion
    }
}
