/*
 * Exports a cross-reference provider for the text-ID category through MEF. It supplies one XML
 * storage mapping, for TextIDCrossReferenceItem, and hands out a new TextIdCrossReferenceFinder
 * for designer project items. It supports finding but not rebinding.
 */
#nullable disable
using System.Collections.Generic;
using System.ComponentModel.Composition;
using Core.Api.CrossReference;
using Core.Api.CrossReference.Storage;

namespace Peldevio.ApplicationFramework.Tools.MultiLanguage.CrossReference
{
    [Export(typeof(ICrossReferenceProvider))]
    public sealed class TextIdCrossReferenceProvider : ICrossReferenceProvider
    {
        public IEnumerable<XmlStorageMapping> AdditionalXmlStorageMapping
        {
            get
            {
                yield return new XmlStorageMapping(typeof(TextIDCrossReferenceItem));
            }
        }

        public string CategoryName
        {
            get { return TextIdIdentifiers.CategoryName; }
        }

        public bool SupportsFinding => true;

        public bool SupportsRebinding => false;

        public bool SupportsUnpersistedValidation => false;

        public ICrossReferenceFinder CreateFinder(ICrossReferenceItemSourceSignature itemSource)
        {
            return new TextIdCrossReferenceFinder();
        }

        /// <summary>
        /// CreateFinder ignores its argument, so this check is the only place the source type is
        /// filtered.
        /// </summary>
        public bool SupportsCreatingFinderFor(ICrossReferenceItemSourceSignature itemSource)
        {
            return itemSource is Interfaces.IDesignerProjectItem;
        }

        public ICrossReferenceRebinder CreateCrossReferenceRebinder()
        {
            // Always throws, which matches SupportsRebinding returning false.
            throw new System.NotSupportedException();
        }
    }
}
