/*
 * Records a security cross reference for a web browser control that requires at least one security
 * group, storing the control's full name and the visibility it takes when access is denied. Any
 * other target adds nothing, and so does a control that requires no groups. actionToPerform is
 * never called.
 */
using Core.Api.CrossReference;
using Peldevio.ApplicationFramework.Common.CrossReference;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Controls.WebBrowser;
using Peldevio.ApplicationFramework.Interfaces;
using System;

namespace Peldevio.ApplicationFramework.Tools.CrossReference.Finders
{
    public class WebBrowserSecurityReferenceFinder : CrossReferenceFinder
    {
        public WebBrowserSecurityReferenceFinder()
            : base("SecurityReferences")
        {
        }

        public override void FindReferences<TTarget, TSource>(ICrossReferenceContainerSignature storageContainer,
                                                              object target,
                                                              Action<TTarget, string, TSource> actionToPerform)
        {
            if (!(target is WebBrowserControl control))
            {
                return;
            }

            // A control whose required groups equal SecurityGroups.None needs no access check, so
            // it gives no reference.
            if (SecurityProperties.GetSecurityGroupsRequired(control) == SecurityGroups.None)
            {
                return;
            }

            var visibilityOnAccessDenied = SecurityProperties.GetVisibilityOnAccessDenied(control);

            var item = new WebBrowserSecurityReferenceItem(ElementHelper.GetFullName(control), string.Empty, true, visibilityOnAccessDenied);
            storageContainer.AddReference(item);
        }
    }
}
