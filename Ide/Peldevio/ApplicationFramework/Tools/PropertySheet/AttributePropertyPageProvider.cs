/*
 * Builds property page entries from the PropertyPage attributes declared on a type or on its base
 * types. An attribute is kept only if it is activated, either by its own enabled flag or by a
 * named feature, and, on a headless target, only if it also supports headless. An activated page
 * is dropped when another attribute with the same type name is not activated. Pages whose type
 * name does not resolve to a loaded type are skipped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Api.Feature;
using Core.Api.Utilities;
using Core.Api.ProjectTarget;
using Peldevio.ApplicationFramework.Attributes;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.PropertySheet
{
    public class AttributePropertyPageProvider : PropertyPageProvider
    {
        private readonly ILazy<IFeatureSecurityService> _featureSecurityService;
        private readonly ILazy<ITargetService> _targetService;

        public AttributePropertyPageProvider(ILazy<IFeatureSecurityService> featureSecurityService, ILazy<ITargetService> targetService) 
        {
            _featureSecurityService = featureSecurityService;
            _targetService = targetService;
        }

        protected override IList<IPropertyPageInfo> GetTypesOfPropertyPages(object contextObject)
        {
            return GetTypesOfPropertyPages(contextObject.GetType());
        }

        protected override IList<IPropertyPageInfo> GetTypesOfPropertyPages(Type propertyPageType)
        {
            // Passing true includes attributes inherited from base classes.
            var propertyPageAttributes = (PropertyPageAttribute[])propertyPageType.GetCustomAttributes(typeof(PropertyPageAttribute), true);

            if (propertyPageAttributes.Length == 0)
                return null;
            
            var activePropertyPages = GetActivePropertyPages(propertyPageAttributes);

            foreach (var propertyPageAttribute in activePropertyPages)
            {
                var pageType = Type.GetType(propertyPageAttribute.TypeName);
                if (pageType != null)
                    m_PropertyPageInfos.Add(GetPropertyPageInfo(propertyPageAttribute));
            }

            return m_PropertyPageInfos;
        }

        private IEnumerable<PropertyPageAttribute> GetActivePropertyPages(PropertyPageAttribute[] propertyPageAttributes)
        {
            // These are the names of attributes that fail IsActivated. For example, one X
            // attribute that is activated and another X attribute that is not gives no X page,
            // because the second one vetoes the name.
            var activatedPropertyPages =
                propertyPageAttributes.Where(a => IsActivated(a) == false).Select(a => a.TypeName);

            // Second compare with duplicated property pages in same target.
            return propertyPageAttributes.Where(IsActivated).Where(a => activatedPropertyPages.Contains(a.TypeName) == false);
        }

        private bool IsActivated(PropertyPageAttribute a)
        {
            var activated = a.EnabledByFeature is null
                ? a.IsEnabled
                : _featureSecurityService.Value.IsActivated(a.EnabledByFeature);

            if (activated == false)
                return false;

            // This check runs only once the page is activated; on a non-headless target every
            // activated page passes.
            return _targetService.Value.CurrentTargetInfo.TerminalDescription.IsHeadless
                ? a.SupportsHeadless
                : true;
        }
    }
}
