namespace Core.Component.Engine.Design
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.ComponentModel.Design;
    using System.Linq;
    using Core.Api.Utilities;

    /// <summary>
    /// Names and finds the objects a designed document can refer to: the host's own components
    /// by their site names first, then the objects the reference provider (the project's global
    /// references) knows by their full names.
    /// </summary>
    internal sealed class ReferenceService : IReferenceService
    {
        private readonly IDesignerHost m_Host;
        private readonly ILazy<IReferenceProvider> m_ReferenceProvider;

        public ReferenceService(IDesignerHost host, ILazy<IReferenceProvider> referenceProvider)
        {
            m_Host = host;
            m_ReferenceProvider = referenceProvider;
        }

        private IEnumerable<IComponent> HostComponents
        {
            get { return m_Host.Container.Components.Cast<IComponent>(); }
        }

        public IComponent GetComponent(object reference)
        {
            // A host component is its own owner; an outside object has none here.
            var component = reference as IComponent;
            return component != null && HostComponents.Contains(component) ? component : null;
        }

        public string GetName(object reference)
        {
            var component = GetComponent(reference);
            if (component != null && component.Site != null)
            {
                return component.Site.Name;
            }

            return reference == null ? null : m_ReferenceProvider.Value.GetFullName(reference);
        }

        public object GetReference(string name)
        {
            if (name == null)
            {
                return null;
            }

            object component = HostComponents.FirstOrDefault(c => c.Site != null && c.Site.Name == name);
            return component ?? m_ReferenceProvider.Value.GetObject(name);
        }

        public object[] GetReferences()
        {
            return HostComponents.Cast<object>().Concat(m_ReferenceProvider.Value.Objects ?? new object[0]).ToArray();
        }

        public object[] GetReferences(Type baseType)
        {
            return GetReferences().Where(baseType.IsInstanceOfType).ToArray();
        }
    }
}
