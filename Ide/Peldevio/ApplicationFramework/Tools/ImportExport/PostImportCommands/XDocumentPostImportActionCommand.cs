/*
 * After an import, finds every XML element that already carries an "ImportProjectGuid" attribute
 * and overwrites that value with the current project's Guid when the element stands for a type
 * assignable to IProjectGuid. That type is found either from an assembly-qualified name in a
 * CommandType attribute in the "ProjectIndependent" namespace or, failing that, by matching the
 * element's local name against the simple names of types in the loaded assemblies. The document is
 * changed in place, and non-XDocument input is ignored.
 */
namespace Peldevio.ApplicationFramework.Tools.ImportExport.PostImportCommands
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using System.Xml.Linq;
    using global::Core.Utilities.Assertion;
    using Interfaces;
    using log4net;

    public class XDocumentPostImportActionCommand : IActionCommand
    {
        private readonly IProjectManager projectManager;
        /// <summary>
        /// The assembly list is taken once, on the first name lookup; the cached sequence is still
        /// a deferred query, so GetTypes runs again on each enumeration.
        /// </summary>
        private readonly Lazy<IEnumerable<Type>> lazyTypesFromAllAssemblies;
        private readonly XNamespace allowedImportCommandsNamespace = XNamespace.Get("ProjectIndependent");
        private readonly string importProjectGuid;
        private static readonly ILog log = LogManager.GetLogger(typeof(XDocumentPostImportActionCommand));

        public XDocumentPostImportActionCommand(IProjectManager projectManager)
        {
            Assert.IsNotNull(projectManager, "projectManager");

            this.projectManager = projectManager;
            // The same name is used both to pick elements and as the attribute that is written.
            importProjectGuid = "ImportProjectGuid";
            lazyTypesFromAllAssemblies = new Lazy<IEnumerable<Type>>(GetTypesFromAllAssemblies);
        }

        public bool CanExecute(object o)
        {
            return o is XDocument;
        }

        public void Exectute(object o)
        {
            var xDocument = o as XDocument;

            if (xDocument == null)
            {
                return;
            }

            ChangeImportedNamespace(xDocument);
        }

        private IEnumerable<Type> GetTypesFromAllAssemblies()
        {
            return AppDomain.CurrentDomain.GetAssemblies().SelectMany(GetTypesFromAssembly);
        }

        private IEnumerable<Type> GetTypesFromAssembly(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException exc)
            {
                // A failed load drops every type of that assembly, but the scan goes on with the
                // other assemblies.
                log.Error("Unable to load types from assembly, type localization will not be available: " + assembly.FullName, exc);
            }

            return Enumerable.Empty<Type>();
        }

        private bool ShouldBeRemapped(XAttribute type)
        {
            if (type == null)
            {
                return false;
            }

            // Without an assembly-qualified name this only resolves types in the calling assembly
            // or mscorlib; an unresolved name gives null and this test fails.
            var typeOfElement = Type.GetType(type.Value);

            if (typeOfElement == null)
            {
                return false;
            }

            return TypeIsImportProjectGuidTypeAndNeedsRemapping(typeOfElement);
        }

        private static bool TypeIsImportProjectGuidTypeAndNeedsRemapping(Type type)
        {
            // Only checks assignability, so IProjectGuid itself and any derived interface also
            // count.
            return typeof(IProjectGuid).IsAssignableFrom(type);
        }

        private void ChangeImportedNamespace(XDocument xDocument)
        {
            var elementsFromDocument = xDocument.Descendants();
            // Only elements that already have the attribute are considered; it is overwritten,
            // never added.
            var elementsToUpdate = elementsFromDocument.Where(IsRemappableElement);
            elementsToUpdate.Each(UpdateXmlElement);
        }

        private void UpdateXmlElement(XElement xElement)
        {
            // The costly name scan runs only when the CommandType test fails, e.g. an element Foo
            // with no CommandType is remapped if a loaded type named Foo implements IProjectGuid.
            if (ShouldBeRemapped(xElement.Attribute(allowedImportCommandsNamespace + "CommandType")) || IsAllowedType(xElement))
            {
                xElement.SetAttributeValue(importProjectGuid, projectManager.Project.Guid);
            }
        }

        private bool IsAllowedType(XElement xElement)
        {
            // Matching uses the simple type name only, so any same-named type implementing
            // IProjectGuid in any namespace counts.
            return lazyTypesFromAllAssemblies.Value.Any(a => a.Name == xElement.Name.LocalName && TypeIsImportProjectGuidTypeAndNeedsRemapping(a));
        }

        private bool IsRemappableElement(XElement element)
        {
            return element.Attribute(importProjectGuid) != null;
        }
    }
}
