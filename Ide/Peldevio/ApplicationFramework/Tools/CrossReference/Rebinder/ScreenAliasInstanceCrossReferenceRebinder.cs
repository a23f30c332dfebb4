/*
 * Handles alias renames inside actions: when an alias-category reference on an action item is
 * renamed, the action service rewrites the matching parameter names.
 */
using Core.Api.CrossReference;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Common.CrossReference;
using Peldevio.ApplicationFramework.Interfaces;
using JetBrains.Annotations;

namespace Peldevio.ApplicationFramework.Tools.CrossReference.Rebinder
{
    [UsedImplicitly]
    public class ScreenAliasInstanceCrossReferenceRebinder : ICrossReferenceRebinder
    {
        #region Implemented interfaces
        public bool CanRebind(ICrossReferenceItem crossReferenceItem, string categoryName)
        {
            // Only action items in the Alias category qualify.
            return (crossReferenceItem is Interfaces.IActionCrossReferenceItem)
                ? categoryName == CrossReferenceTypes.Alias.ToString() : false;
        }

        public bool Rebind(object target, ICrossReferenceItem crossReference, string newName, string oldName)
        {
            // The service is looked up on every call, and it takes oldName before newName.
            return ServiceContainerCF.GetService<Interfaces.IActionService>().UpdateParamNameInActions(target, oldName, newName);
        }
        #endregion
    }
}
