/*
 * Supplies ribbon context containers for a selection. The explicit IRibbonContextProvider methods
 * forward to protected virtual methods, which derived providers override to choose container
 * types, and GetRibbonContextContainers creates instances from those types. By default the shared
 * type list is returned only when the selection is non-empty and every object passes
 * ObjectSupportsContext; otherwise null is returned.
 */
using Peldevio.ApplicationFramework.Common.Collections;
using Peldevio.ApplicationFramework.Interfaces;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Peldevio.ApplicationFramework.Common.Ribbon
{
    public class RibbonContextProviderBase : IRibbonContextProvider
    {
        /// <summary>
        /// Default container types; the base returns this same list rather than a copy.
        /// </summary>
        protected TypedTypeList<IRibbonContextContainer> m_RibbonContextContainerTypes;

        public RibbonContextProviderBase()
        {
            m_RibbonContextContainerTypes = new TypedTypeList<IRibbonContextContainer>();
        }

        #region IRibbonContextProvider Members

        // Create an instance of the Context Containers.
        protected virtual IList<IRibbonContextContainer> GetRibbonContextContainers(ICollection selectedObjects)
        {
            var typeList = GetRibbonContextContainerTypes(selectedObjects);
            // A null type list, as for an empty or rejected selection, passes through as null
            // rather than an empty list.
            if (typeList == null)
                return null;

            var list = new List<IRibbonContextContainer>(typeList.Count);

            foreach (var type in typeList)
            {
                // If we didn't already add an instance of the container to our list
                if (!list.Any(a => a.GetType() == type))
                {
                    // Each type is created once through its parameterless constructor; types [A,
                    // B, A] give one instance of A and one of B.
                    var instance = Activator.CreateInstance(type) as IRibbonContextContainer;
                    list.Add(instance);
                }
            }

            return list;
        }

        protected virtual IList<Type> GetRibbonContextContainerTypes(ICollection collection)
        {
            if(IsValidCollection(collection))
                return m_RibbonContextContainerTypes;

            return null;
        }

        protected virtual string GetDefaultRibbonContext(object selectedObject)
        {
            return string.Empty;
        }

        private bool IsValidCollection(ICollection collection)
        {
            if (collection == null || collection.Count < 1)
                return false;

            foreach (object o in collection)
            {
                // One object that fails the check rejects the whole selection.
                if (!ObjectSupportsContext(o))
                    return false;
            }

            return true;
        }

        protected virtual bool ObjectSupportsContext(object contextObject)
        {
            // Accepts every object unless a derived class overrides it.
            return true;
        }

        #endregion

        #region IRibbonContextProvider Members

        IList<IRibbonContextContainer> IRibbonContextProvider.GetRibbonContextContainers(ICollection a)
        {
            return GetRibbonContextContainers(a);
        }

        string IRibbonContextProvider.GetDefaultRibbonContext(object a)
        {
            return GetDefaultRibbonContext(a);
        }

        #endregion
    }
}
