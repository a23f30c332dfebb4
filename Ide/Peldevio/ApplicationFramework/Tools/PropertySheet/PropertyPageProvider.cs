/*
 * Base for property page providers. The interface methods forward to protected overridable ones,
 * where subclasses fill the shared list m_PropertyPageInfos and return it, or return null when
 * they have no pages. The Type-based lookup returns null unless a subclass overrides it.
 */
using System;
using System.Collections.Generic;
using Peldevio.ApplicationFramework.Attributes;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Tools.PropertySheet
{
    public abstract class PropertyPageProvider : IPropertyPageProvider
    {
        protected readonly IList<IPropertyPageInfo> m_PropertyPageInfos;

        protected abstract IList<IPropertyPageInfo> GetTypesOfPropertyPages(object contextObject);

        protected PropertyPageProvider()
        {
            m_PropertyPageInfos = new List<IPropertyPageInfo>();
        }

        /// <summary>
        /// Resolves the page control with Type.GetType, so a type name that cannot be resolved
        /// gives a null ControlType.
        /// </summary>
        protected static IPropertyPageInfo GetPropertyPageInfo(IPropertyPageInfoSource source)
        {
            return new PropertyPageProviderInfo(TryGetResourcedString(source.Title), Type.GetType(source.TypeName), source.IsFirstPage, source.DefaultProperty, source.ShowApplyButton);
        }

        protected virtual IList<IPropertyPageInfo> GetTypesOfPropertyPages(Type propertyPageType)
        {
            return null;
        }

        /// <summary>
        /// A key missing from the IDE text resources, or a lookup that throws, returns the key
        /// unchanged, so plain titles pass through as they are.
        /// </summary>
        protected static string TryGetResourcedString(string resourceKey)
        {
            try
            {
                return TextsIde.ResourceManager.GetString(resourceKey) ?? resourceKey;
            }
            catch
            {
                return resourceKey;
            }
        }

        IList<IPropertyPageInfo> IPropertyPageProvider.GetTypesOfPropertyPages(object contextObject)
        {
            return GetTypesOfPropertyPages(contextObject);
        }

        IList<IPropertyPageInfo> IPropertyPageProvider.GetTypesOfPropertyPages(Type propertyPageType)
        {
            return GetTypesOfPropertyPages(propertyPageType);
        }
    }
}
