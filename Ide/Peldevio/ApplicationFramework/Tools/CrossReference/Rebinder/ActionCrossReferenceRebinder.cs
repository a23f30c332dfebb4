/*
 * Rebinds action cross references when a tag or symbol is renamed, by handing the rename to the
 * action service.
 */
using Core.Api.CrossReference;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Common.CrossReference;
using Peldevio.ApplicationFramework.Interfaces;
using JetBrains.Annotations;

namespace Peldevio.ApplicationFramework.Tools.CrossReference.Rebinder
{
    [UsedImplicitly]
    public class ActionCrossReferenceRebinder : ICrossReferenceRebinder
    {
        #region Implemented interfaces
        /// <summary>
        /// Accepts only action items whose category name equals the string form of the Tag or
        /// Symbol enum value; anything else yields false.
        /// </summary>
        public bool CanRebind(ICrossReferenceItem crossReferenceItem, string categoryName)
        {
            return (crossReferenceItem is Interfaces.IActionCrossReferenceItem)
                ? (categoryName == CrossReferenceTypes.Tag.ToString() || categoryName == CrossReferenceTypes.Symbol.ToString()) : false;
        }

        public bool Rebind(object target, ICrossReferenceItem crossReference, string newName, string oldName)
        {
            // The service is resolved on every call, and it takes oldName before newName, the
            // reverse of this method's parameter order.
            return ServiceContainerCF.GetService<Interfaces.IActionService>().UpdateObjectNameInActions(target, oldName, newName, true);
        }
        #endregion
    }
}
