using System.Collections.Generic;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.PropertySheet
{
    internal partial class DynamicSourcePropertyPageProvider : PropertyPageProvider
    {
        /// <summary>
        /// The pages an object registered at run time and that are active for it now; null for
        /// other objects or when none is active.
        /// </summary>
        protected override IList<IPropertyPageInfo> GetTypesOfPropertyPages(object contextObject)
        {
            if (!(contextObject is IDynamicPropertyPageSource source))
                return null;

            var activePages = source.GetActivePropertyPages();
            if (activePages == null || activePages.Count == 0)
                return null;

            foreach (var page in activePages)
                m_PropertyPageInfos.Add(GetPropertyPageInfo(page));

            return m_PropertyPageInfos;
        }
    }
}
