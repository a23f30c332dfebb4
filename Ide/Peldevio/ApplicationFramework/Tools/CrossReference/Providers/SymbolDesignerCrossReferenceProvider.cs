/*
 * Registers, through its MEF export, a screen-only provider that finds symbol references and files
 * them under the Symbols category. The screen designer base limits it to screen designer items.
 * The symbol item type is exposed as an extra XML storage mapping, built lazily from a one-type
 * iterator.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.CrossReference.Finders;

using Core.Api.CrossReference;
using Core.Api.CrossReference.Storage;

namespace Peldevio.ApplicationFramework.Tools.CrossReference.Providers
{
    [Export(typeof(ICrossReferenceProvider))]
    internal sealed class SymbolDesignerCrossReferenceProvider : ScreenDesignerCrossReferenceProvider<SymbolCrossReferenceFinder>
    {
        protected override string CategoryName
        {
            get { return CrossReferenceTypes.Symbols.ToString(); }
        }

        private IEnumerable<Type> GenerateCrossReferenceTypes()
        {
            yield return typeof(SymbolCrossReferenceItem);
        }

        /// <summary>
        /// Adding another symbol item type needs only a further yield return in the iterator,
        /// because this projection wraps every type the iterator yields in its own
        /// XmlStorageMapping.
        /// </summary>
        protected override IEnumerable<XmlStorageMapping> AdditionalXmlStorageTypes
        {
            get { return GenerateCrossReferenceTypes().Select(z => new XmlStorageMapping(z)); }
        }
    }
}
