/*
 * Finds action cross-references in the "Actions" category for a MultiLanguageServer. Each action's
 * full name is taken from its first parameter value.
 */
using Core.Api.Actions.Interfaces;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.CrossReference.Finders;

namespace Peldevio.ApplicationFramework.Tools.MultiLanguage.CrossReference
{
    public class LanguageActionCrossReferenceFinder : ActionCrossReferenceFinder<MultiLanguageServer>
    {
        public LanguageActionCrossReferenceFinder()
            : base(LanguageActionIdentifiers.CategoryName)
        {
        }

        protected override string GetFullName(IActionMethodInfo actionMethodInfo)
        {
            // The `as` cast yields null when the first parameter value is not a string.
            return actionMethodInfo.ActionParameterInfo[0].Value as string;
        }
    }
}
