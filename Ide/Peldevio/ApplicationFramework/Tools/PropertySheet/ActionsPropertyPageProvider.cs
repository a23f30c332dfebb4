/*
 * Supplies one Action property page, never the first and with no Apply button, for WPF framework
 * elements that expose at least one action event; any other context object gets null.
 */
using System.Collections.Generic;
using System.Windows;
using Peldevio.ApplicationFramework.Common.Actions;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.Actions.PropertyPages;
using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Tools.PropertySheet
{
    public class ActionsPropertyPageProvider : PropertyPageProvider
    {
        protected override IList<IPropertyPageInfo> GetTypesOfPropertyPages(object contextObject)
        {
            if (contextObject is FrameworkElement == false)
                return null;

            if (ActionEventsHelper.GetActionEvents(contextObject).Count == 0)
                return null;

            // The title is looked up as a resource key and falls back to the key text itself when
            // no resource matches.
            var propertyPageInfo = new PropertyPageProviderInfo(TryGetResourcedString(TextsIde.PropertyPage_Name_Action), typeof(ActionsPropertyPage),
                isFirstPage: false, defaultProperty: null, showApplyButton: false);

            m_PropertyPageInfos.Add(propertyPageInfo);

            return m_PropertyPageInfos;
        }
    }
}
