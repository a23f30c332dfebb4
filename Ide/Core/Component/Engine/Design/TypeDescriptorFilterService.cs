namespace Core.Component.Engine.Design
{
    using System.Collections;
    using System.ComponentModel;
    using System.ComponentModel.Design;

    /// <summary>
    /// Lets the designer of a sited component filter the attributes, events and properties the
    /// type descriptor reports for it (through <see cref="IDesignerFilter"/>).
    /// </summary>
    internal sealed class TypeDescriptorFilterService : ITypeDescriptorFilterService
    {
        /// <summary>
        /// The designer the component's designer host holds for it; null when it has none.
        /// </summary>
        private static IDesigner GetDesigner(IComponent component)
        {
            var site = component != null ? component.Site : null;
            var designerHost = site != null ? site.GetService(typeof(IDesignerHost)) as IDesignerHost : null;
            return designerHost != null ? designerHost.GetDesigner(component) : null;
        }

        /// <summary>
        /// Filters through the designer; the result may be cached only when a designer did it.
        /// </summary>
        public bool FilterAttributes(IComponent component, IDictionary attributes)
        {
            var designer = GetDesigner(component);
            var designerFilter = designer as IDesignerFilter;
            if (designerFilter != null)
            {
                designerFilter.PreFilterAttributes(attributes);
                designerFilter.PostFilterAttributes(attributes);
            }
            return designer != null;
        }

        public bool FilterEvents(IComponent component, IDictionary events)
        {
            var designer = GetDesigner(component);
            var designerFilter = designer as IDesignerFilter;
            if (designerFilter != null)
            {
                designerFilter.PreFilterEvents(events);
                designerFilter.PostFilterEvents(events);
            }
            return designer != null;
        }

        public bool FilterProperties(IComponent component, IDictionary properties)
        {
            var designer = GetDesigner(component);
            var designerFilter = designer as IDesignerFilter;
            if (designerFilter != null)
            {
                designerFilter.PreFilterProperties(properties);
                designerFilter.PostFilterProperties(properties);
            }
            return designer != null;
        }
    }
}
