/*
 * Works out which ribbon context containers apply to a selection by reading
 * RibbonContextContainerAttribute from each distinct selected runtime type, and reads a default
 * context name from RibbonDefaultContextAttribute. The base class turns the returned container
 * types into instances. While choosing containers, any resource dictionary URI named by a chosen
 * attribute is loaded and handed to the ribbon service. The set of handled URIs lives as long as
 * this provider, so each dictionary is added once per provider.
 */
using Peldevio.ApplicationFramework.Attributes;
using Core.Api.Service;
using log4net;
using Peldevio.ApplicationFramework.Common.Collections;
using Peldevio.ApplicationFramework.Interfaces;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Peldevio.ApplicationFramework.Common.Ribbon
{
    public class RibbonAttributeContextProvider : RibbonContextProviderBase
    {
        // Required for backwards compatibility with RibbonContextContainerAttribute when the build was not completed.
        private readonly HashSet<string> m_UnknownUriResourceDictionariesList;

        public RibbonAttributeContextProvider()
        {
            m_UnknownUriResourceDictionariesList = new HashSet<string>();
        }

        // Get all Context Containers from Attributes on Objects
        protected override IList<Type> GetRibbonContextContainerTypes(ICollection selectedObjects)
        {
            // Duplicates are not filtered here; if two selected types name the same container, it
            // is added twice, and the base class still creates only one instance per type.
            var containerTypeList = new TypedTypeList<IRibbonContextContainer>();
            // Distinct runtime types, so selecting three objects of one class reads that class's
            // attributes once.
            var types = GetTypesFromCollection(selectedObjects);
            foreach (var objectType in types)
            {
                // Get only RibbonContextContainerAttribute Attributes. Ignore derived types with bAttributesMustMatchExactly = true.
                var containerAttributes =
                       (RibbonContextContainerAttribute[])objectType.GetCustomAttributes(typeof(RibbonContextContainerAttribute),
                       false);
                if (containerAttributes.Length > 0)
                {
                    // Sort by RibbonContextContainerAttribute.SortOrder property.
                    foreach (var currentAttr in from attr in containerAttributes orderby attr.SortOrder select attr)
                    {
                        // A null Type is skipped. Unless AddAsGeneral is set, the container is
                        // kept only when every distinct selected type names the same container
                        // Type; for selected types A and B, a container declared on A alone is
                        // dropped.
                        if (currentAttr.Type != null && !m_RibbonContextContainerTypes.Contains(currentAttr.Type))
                        {
                            // If AddAsGeneral is true, add the container to the Ribbon even if at last one other object doesn't specify it.
                            // Container will be added to Ribbon before its NOT added on DeactivateContextGeneral. Therefor general Container should have a
                            // high SortOrder value true.
                            if (currentAttr.AddAsGeneral || AllTypesHasAttribute(types, currentAttr))
                            {
                                // Loading runs before the type is added, and a failed load only
                                // logs, so the container is still returned.
                                LoadUnknownUriResourceDictionaries(currentAttr.ResourceDictionaryUri);
                                containerTypeList.Add(currentAttr.Type);
                            }
                        }
                    }
                }
            }

            // An empty selection yields an empty list here, whereas the base implementation
            // returns null.
            return containerTypeList;
        }

        // Required for backwards compatibility with RibbonContextContainerAttribute when the build was not completed.
        private void LoadUnknownUriResourceDictionaries(string resourceDictionaryUri)
        {
            // A blank URI means there is no dictionary to load.
            if (string.IsNullOrWhiteSpace(resourceDictionaryUri))
                return;

            // LINQ Contains with a case-insensitive comparer is used because the set itself
            // compares case-sensitively; "Res.xaml" and "res.xaml" count as the same URI.
            if (m_UnknownUriResourceDictionariesList.Contains(resourceDictionaryUri, StringComparer.CurrentCultureIgnoreCase))
                return;

            Uri uri = null;
            try
            {
                // RelativeOrAbsolute accepts both absolute and relative forms. A malformed string
                // is logged but not recorded, so it is tried again on the next selection.
                uri = new Uri(resourceDictionaryUri, UriKind.RelativeOrAbsolute);
            }
            catch (UriFormatException formatEx)
            {
                m_Log.Error(string.Format(RibbonProperties.ResourceDictionaryUriFormatError, resourceDictionaryUri), formatEx);
                return;
            }

            if (uri == null)
                return;

            System.Windows.ResourceDictionary dictionary = null;
            try
            {
                // Setting Source loads the dictionary at once. Only ArgumentException and
                // InvalidOperationException are caught; they are logged and the URI is not
                // recorded, while other exceptions reach the caller.
                dictionary = new System.Windows.ResourceDictionary { Source = uri };
            }
            catch (ArgumentException argumentEx)
            {
                m_Log.Error(string.Format(RibbonProperties.ResourceDictionaryLoadError, resourceDictionaryUri), argumentEx);
                return;
            }
            catch (InvalidOperationException operationEx)
            {
                m_Log.Error(string.Format(RibbonProperties.ResourceDictionaryLoadError, resourceDictionaryUri), operationEx);
                return;
            }

            if (dictionary == null)
                return;

            // With no service the dictionary is not added, yet the URI is still recorded below and
            // is not loaded again.
            var ribbonService = ServiceContainerCF.GetServiceSafe<IRibbonService>();
            if (ribbonService != null)
                ribbonService.AddResourceDictionary(dictionary);

            m_UnknownUriResourceDictionariesList.Add(resourceDictionaryUri);
        }

        private IList<Type> GetTypesFromCollection(ICollection col)
        {
            var types = new List<Type>();
            foreach (var o in col)
            {
                var objectType = o.GetType();
                // Keeps first-seen order, so attributes are processed in selection order.
                if (types.Contains(objectType))
                    continue;

                types.Add(objectType);
            }

            return types;
        }

        protected override string GetDefaultRibbonContext(object selectedObject)
        {
            // Inherit is false, so only an attribute declared directly on the runtime type counts;
            // a base class's default context is ignored.
            var objAttributes = (RibbonDefaultContextAttribute[])selectedObject.GetType().GetCustomAttributes(typeof(RibbonDefaultContextAttribute), false);
            if (objAttributes.Length == 0)
                return string.Empty;

            // Uses the first attribute found and maps a null DefaultContext to an empty string.
            return string.IsNullOrEmpty(objAttributes[0].DefaultContext)
                       ? string.Empty
                       : objAttributes[0].DefaultContext;
        }

        // Returns true if all objects in the list support this attribute, per the definition of AttributesMustMatchExactly
        public bool AllTypesHasAttribute(IList<Type> typeList, System.Attribute attributeToSupport)
        {
            // A null or empty type list, or a null attribute, counts as not supported.
            if (typeList == null || attributeToSupport == null || (typeList != null && typeList.Count < 1))
                return false;

            foreach (var type in typeList)
            {
                // Reads every attribute declared directly on the type, then looks among them for a
                // matching container.
                var attributes = type.GetCustomAttributes(false).Cast<System.Attribute>().ToArray();
                if (!SupportsAttribute(attributeToSupport, attributes))
                    return false;
            }

            return true;
        }

        private bool SupportsAttribute(System.Attribute attributeToSupport, System.Attribute[] attributes)
        {
            // If the attribute to match is not a container attribute, this is null, every
            // iteration continues and the result is false.
            var contextAttribute = attributeToSupport as RibbonContextContainerAttribute;
            for (var i = 0; i < attributes.Length; i++)
            {
                var attr = attributes[i] as RibbonContextContainerAttribute;
                if (attr == null)
                    continue;
                if (contextAttribute == null)
                    continue;
                // Matching is by Type only; SortOrder and AddAsGeneral may differ between
                // types.
                if (attr.Type == contextAttribute.Type)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// One static logger shared by all instances; resource dictionary load errors are written
        /// to it.
        /// </summary>
        private static readonly ILog m_Log = LogManager.GetLogger(typeof(RibbonAttributeContextProvider));
    }
}
