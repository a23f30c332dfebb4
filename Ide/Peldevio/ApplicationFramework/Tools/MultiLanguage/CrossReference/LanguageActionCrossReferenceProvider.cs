/*
 * Exports a MEF cross-reference provider for the "Actions" category. The generic base supplies the
 * behavior; this class only fixes the finder type and the category name.
 */
using System.ComponentModel.Composition;
using Peldevio.ApplicationFramework.Tools.CrossReference.Providers;

namespace Peldevio.ApplicationFramework.Tools.MultiLanguage.CrossReference
{
    [Export(typeof(Core.Api.CrossReference.ICrossReferenceProvider))]
    public sealed class LanguageActionCrossReferenceProvider : DesignerCrossReferenceProvider<LanguageActionCrossReferenceFinder>
    {
        protected override string CategoryName
        {
            get { return LanguageActionIdentifiers.CategoryName; }
        }
    }
}
