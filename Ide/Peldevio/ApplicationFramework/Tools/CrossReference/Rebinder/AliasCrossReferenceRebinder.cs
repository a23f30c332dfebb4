/*
 * Rebinds alias data-item references by passing each rename to the alias cross-reference service.
 */
using Core.Api.CrossReference;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Common.CrossReference;
using Peldevio.ApplicationFramework.Interfaces;
using JetBrains.Annotations;
using Peldevio.ApplicationFramework.Controls.Screen.Alias;

namespace Peldevio.ApplicationFramework.Tools.CrossReference.Rebinder
{
    [UsedImplicitly]
    public class AliasCrossReferenceRebinder :ICrossReferenceRebinder
    {
        #region Implemented interfaces
        /// <summary>
        /// Matches by item type alone; the category name plays no part.
        /// </summary>
        public bool CanRebind(ICrossReferenceItem crossReferenceItem, string categoryName)
        {
            return crossReferenceItem is IAliasDataItemReferenceItem;
        }

        public bool Rebind(object target, ICrossReferenceItem crossReference, string newName, string oldName)
        {
            IAliasCrossReferenceService aliasCrossReferenceService = ServiceContainerCF.GetService<IAliasCrossReferenceService>();
            // The target is cast with as, so a target that is not an AliasInstance reaches the
            // service as null. The item itself is hard-cast, which CanRebind has already checked.
            // The item's source name and the new name are passed, not the old name.
            aliasCrossReferenceService.UpdateDataItemReferences((IAliasDataItemReferenceItem)crossReference, (target as AliasInstance), crossReference.SourceFullName, newName);
            
            // Reports success once the service call returns.
            return true;
        }
        #endregion
    }
}
