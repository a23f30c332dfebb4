/*
 * Exports a cross-reference provider for alias data item references through MEF, built on the
 * screen-designer provider base with AliasDataItemCrossReferenceFinder as its finder type. It
 * supplies a category string from CrossReferenceTypes.AliasDataItemReference and one extra XML
 * storage mapping for AliasDataItemReferenceItem.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using Core.Api.CrossReference;
using Core.Api.CrossReference.Storage;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.CrossReference.Finders;

namespace Peldevio.ApplicationFramework.Tools.CrossReference.Providers
{
    [Export(typeof(ICrossReferenceProvider))]
    internal sealed class AliasDataItemDesignerCrossReferenceProvider : ScreenDesignerCrossReferenceProvider<AliasDataItemCrossReferenceFinder>
    {
        #region Protected Properties

        /// <summary>
        /// The category string is the ToString form of AliasDataItemReference, so it tracks that
        /// member's text.
        /// </summary>
        protected override string CategoryName => CrossReferenceTypes.AliasDataItemReference.ToString();

        /// <summary>
        /// Yields one XmlStorageMapping per type from DiscoverXmlTypes, which is one mapping here.
        /// </summary>
        protected override IEnumerable<XmlStorageMapping> AdditionalXmlStorageTypes
            => DiscoverXmlTypes().Select(t => new XmlStorageMapping(t));

        #endregion Protected Properties

        #region Private Methods

        /// <summary>
        /// A single-type iterator; each further yield return adds another storage mapping.
        /// </summary>
        private IEnumerable<Type> DiscoverXmlTypes()
        {
            yield return typeof(AliasDataItemReferenceItem);
        }

        #endregion Private Methods
    }
}
