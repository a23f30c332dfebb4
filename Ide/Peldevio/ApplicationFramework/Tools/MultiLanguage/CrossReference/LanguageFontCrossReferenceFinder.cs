/*
 * Records which font each language uses when the target is a MultiLanguageServer with font
 * templates enabled. For each language, one item is added to the storage container, built from the
 * language name, the category name and the font name. Any other target, or a server with templates
 * off, adds nothing, and actionToPerform is never invoked.
 */
using System;
using System.Linq;
using Core.Api.CrossReference;
using Peldevio.ApplicationFramework.Common.CrossReference;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.MultiLanguage.CrossReference
{
    public class LanguageFontCrossReferenceFinder : CrossReferenceFinder
    {
        public LanguageFontCrossReferenceFinder()
            : base(CrossReferenceTypes.FontUsageInLanguage.ToString()) { }

        public override void FindReferences<TTarget, TSource>(ICrossReferenceContainerSignature storageContainer, object target, Action<TTarget, string, TSource> actionToPerform)
        {
            MultiLanguageServer multiLanguageServer = target as MultiLanguageServer;
            if (multiLanguageServer != null && multiLanguageServer.FontTemplatesEnabled)
            {
                // An empty language set adds no items.
                multiLanguageServer.Languages.ToList().ForEach(languageInfo =>
                   storageContainer.AddReference(
                       new CrossReferenceItem(
                           languageInfo.Name,
                           LanguageActionIdentifiers.CategoryName,
                           languageInfo.FontName)));
            }
        }
    }
}
