/*
 * Exports through MEF a text library cross-reference provider built on the screen designer base
 * with no target platform argument; it reports under ObjectTextLibrary and adds one XML storage
 * mapping for text library cross-reference items.
 */
using Core.Api.CrossReference;
using Core.Api.CrossReference.Storage;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.CrossReference.Finders;
using Peldevio.ApplicationFramework.Tools.PropertySheet;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;

namespace Peldevio.ApplicationFramework.Tools.CrossReference.Providers
{
    [Export(typeof(ICrossReferenceProvider))]
    internal sealed class TextLibraryDesignerCrossReferenceProvider : ScreenDesignerCrossReferenceProvider<TextLibraryCrossReferenceFinder>
    {
        protected override string CategoryName
        {
            get { return CrossReferenceTypes.ObjectTextLibrary.ToString(); }
        }

        private IEnumerable<Type> GetXmlStorageTypes()
        {
            yield return typeof(TextLibraryCrossReferenceItem);
        }

        /// <summary>
        /// Reruns the iterator on each read, so every enumeration yields a new mapping for the
        /// single item type.
        /// </summary>
        protected override IEnumerable<XmlStorageMapping> AdditionalXmlStorageTypes
        {
            get { return this.GetXmlStorageTypes().Select(x => new XmlStorageMapping(x)); }
        }
    }
}
