/*
 * Exports a cross-reference provider for alarm viewer references through MEF, building on the
 * screen-designer provider base with AlarmViewerCrossReferenceFinder as its finder type. It fills
 * in two overrides: a category string taken from CrossReferenceTypes.AlarmViewer, and one extra
 * XML storage mapping for AlarmViewerCrossReferenceItem.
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
    /// <summary>
    /// The MEF export under ICrossReferenceProvider lets a composition container find this class
    /// without a direct reference to it.
    /// </summary>
    [Export(typeof(ICrossReferenceProvider))]
    internal sealed class AlarmViewerDesignerCrossReferenceProvider : ScreenDesignerCrossReferenceProvider<AlarmViewerCrossReferenceFinder>
    {
        #region Protected Properties

        protected override string CategoryName => CrossReferenceTypes.AlarmViewer.ToString() ;

        /// <summary>
        /// Each read of this property builds a new lazy sequence, wrapping every type yielded by
        /// DiscoverXmlTypes in its own XmlStorageMapping.
        /// </summary>
        protected override IEnumerable<XmlStorageMapping> AdditionalXmlStorageTypes
            => DiscoverXmlTypes().Select(t => new XmlStorageMapping(t));

        #endregion Protected Properties

        #region Private Methods

        /// <summary>
        /// Lists the item types to map for XML storage; adding a type here adds one more mapping.
        /// </summary>
        private IEnumerable<Type> DiscoverXmlTypes()
        {
            yield return typeof(AlarmViewerCrossReferenceItem);
        }

        #endregion Private Methods
    }
}
