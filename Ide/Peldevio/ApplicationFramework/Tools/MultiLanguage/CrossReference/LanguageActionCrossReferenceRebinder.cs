/*
 * Renames references held in actions. It accepts only action cross-reference items in the
 * "Actions" category, and rebinding replaces oldName with newName in the target's action parameter
 * values through the shared IActionService.
 */
using Core.Api.CrossReference;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.MultiLanguage.CrossReference
{
    public class LanguageActionCrossReferenceRebinder : ICrossReferenceRebinder
    {
        #region ICrossReferenceRebinder Members

        public bool CanRebind(ICrossReferenceItem crossReferenceItem, string categoryName)
        {
            return crossReferenceItem is IActionCrossReferenceItem &&
                   categoryName == LanguageActionIdentifiers.CategoryName;
        }

        public bool Rebind(object target, ICrossReferenceItem crossReference, string newName, string oldName)
        {
            // Returns what the action service reports; the crossReference argument is not used.
            return ServiceContainerCF.GetService<IActionService>().UpdateParamValueInActions(target, oldName, newName);
        }

        #endregion
    }
}
