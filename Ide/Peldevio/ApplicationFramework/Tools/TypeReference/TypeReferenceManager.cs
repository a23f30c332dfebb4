using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Xml.Linq;
using Peldevio.ApplicationFramework.Common.Ide;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.TypeReference
{
    /// <summary>
    /// The assemblies a screen's elements come from, kept beside the screen file in its type
    /// reference file so the screen can be compiled without loading its designer.
    /// </summary>
    internal class TypeReferenceManager
    {
        /// <summary>
        /// The extension of a type reference file (the one the project converters give it).
        /// </summary>
        public const string DocumentExtension = "xsc";

        private const string RootElementName = "TypeReferences";
        private const string AssemblyElementName = "Assembly";
        private const string VersionAttributeName = "Version";

        /// <summary>
        /// The format written; a file of a lower version is regenerated.
        /// </summary>
        public static readonly Version Version = new Version(1, 0);

        private readonly List<IRemoteAssembly> referencedAssemblies = new List<IRemoteAssembly>();

        public IEnumerable<IRemoteAssembly> ReferencedAssemblies => referencedAssemblies;

        /// <summary>
        /// Replaces the references with the assemblies of the given elements' types, each once.
        /// </summary>
        public void UpdateReferences(IEnumerable<FrameworkElement> elements)
        {
            referencedAssemblies.Clear();

            if (elements == null)
            {
                return;
            }

            foreach (var assembly in elements.Where(e => e != null).Select(e => e.GetType().Assembly).Distinct())
            {
                referencedAssemblies.Add(new RemoteAssembly(assembly));
            }
        }

        public void Save(string fileName)
        {
            var root = new XElement(RootElementName, new XAttribute(VersionAttributeName, Version.ToString()));

            foreach (IRemoteAssembly assembly in referencedAssemblies)
            {
                root.Add(new XElement(AssemblyElementName,
                    new XAttribute(nameof(IRemoteAssembly.Name), assembly.Name ?? string.Empty),
                    new XAttribute(nameof(IRemoteAssembly.FullName), assembly.FullName ?? string.Empty),
                    new XAttribute(nameof(IRemoteAssembly.Location), assembly.Location ?? string.Empty),
                    new XAttribute(nameof(IRemoteAssembly.GlobalAssemblyCache), assembly.GlobalAssemblyCache),
                    new XAttribute(nameof(IRemoteAssembly.TargetsCompactFramework), assembly.TargetsCompactFramework)));
            }

            new XDocument(root).Save(fileName);
        }

        /// <summary>
        /// Reads the references of a type reference document; they become the current ones and
        /// are handed back so the caller can check that their files still exist.
        /// </summary>
        public void Load(XDocument document, out List<IRemoteAssembly> assemblies)
        {
            assemblies = new List<IRemoteAssembly>();

            if (document?.Root != null)
            {
                foreach (XElement element in document.Root.Elements(AssemblyElementName))
                {
                    assemblies.Add(new RemoteAssembly
                    {
                        Name = (string)element.Attribute(nameof(IRemoteAssembly.Name)),
                        FullName = (string)element.Attribute(nameof(IRemoteAssembly.FullName)),
                        Location = (string)element.Attribute(nameof(IRemoteAssembly.Location)),
                        GlobalAssemblyCache = (bool?)element.Attribute(nameof(IRemoteAssembly.GlobalAssemblyCache)) ?? false,
                        TargetsCompactFramework = (bool?)element.Attribute(nameof(IRemoteAssembly.TargetsCompactFramework)) ?? false
                    });
                }
            }

            referencedAssemblies.Clear();
            referencedAssemblies.AddRange(assemblies);
        }
    }
}
