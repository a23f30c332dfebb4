/*
 * Exports a cross-reference provider for database service actions through MEF. Unlike the two
 * screen providers, it derives from DesignerCrossReferenceProvider, using
 * DatabaseServiceActionCrossReferenceFinder as its finder type. It supplies a category string from
 * CrossReferenceTypes.DatabaseAction and an XML storage mapping for ActionCrossReferenceItem.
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
    internal sealed class DatabaseServiceActionCrossReferenceProvider : DesignerCrossReferenceProvider<DatabaseServiceActionCrossReferenceFinder>
    {
        #region Protected Properties

        protected override string CategoryName => CrossReferenceTypes.DatabaseAction.ToString();

        /// <summary>
        /// Each type from DiscoverXmlTypes becomes one XmlStorageMapping, built anew on every read.
        /// </summary>
        protected override IEnumerable<XmlStorageMapping> AdditionalXmlStorageTypes
            => DiscoverXmlTypes().Select(t => new XmlStorageMapping(t));

        #endregion Protected Properties

        #region Private Methods

        /// <summary>
        /// Yields ActionCrossReferenceItem as the only extra type to store as XML.
        /// </summary>
        private IEnumerable<Type> DiscoverXmlTypes()
        {
            yield return typeof(ActionCrossReferenceItem);
        }

        #endregion Private Methods
    }
}
