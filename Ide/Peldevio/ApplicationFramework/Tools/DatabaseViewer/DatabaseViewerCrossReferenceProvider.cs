/*
 * A MEF-exported cross-reference provider for database viewer controls, built on the screen
 * designer provider with DatabaseViewerCrossReferenceFinder. It uses the same data category that
 * the finder reports. It adds DatabaseViewerCrossReferenceItem as an extra XML storage mapping
 * type and turns on rebinding through a DatabaseViewerCrossReferenceRebinder.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Peldevio.ApplicationFramework.Controls.DatabaseViewer;
using System.ComponentModel.Composition;
using Core.Api.CrossReference;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Tools.CrossReference.Providers;
using Core.Api.CrossReference.Storage;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Storage;

namespace Peldevio.ApplicationFramework.Tools.DatabaseViewer
{
    [Export(typeof(ICrossReferenceProvider))]
    sealed class DatabaseViewerCrossReferenceProvider : ScreenDesignerCrossReferenceProvider<DatabaseViewerCrossReferenceFinder>
    {
        /// <summary>
        /// The same category string that DatabaseViewerCrossReferenceFinder.CategoryName returns.
        /// </summary>
        protected override string CategoryName
        {
            get { return CrossReferenceTypes.Data.ToString(); }
        }

        private IEnumerable<Type> GetDatabaseViewerCrossReferenceMappings()
        {
            yield return typeof(DatabaseViewerCrossReferenceItem);
        }

        protected override IEnumerable<XmlStorageMapping> AdditionalXmlStorageTypes
        {
            get
            {
                var storageMappings = GetDatabaseViewerCrossReferenceMappings();

                // One XmlStorageMapping is made for each yielded type; the iterator yields a
                // single type, so this gives exactly one mapping.
                return storageMappings.Select(x => new XmlStorageMapping(x));
            }
        }

        /// <summary>
        /// Returning true tells the base to use the rebinder created below.
        /// </summary>
        protected override bool SupportsRebinding
        {
            get { return true; }
        }

        protected override ICrossReferenceRebinder CreateCrossReferenceRebinder()
        {
            // Each call creates a new rebinder and gives it the IStorageSourceServiceIde handle
            // that ServiceContainerCF.GetServiceLazy returns.
            return new DatabaseViewerCrossReferenceRebinder(ServiceContainerCF.GetServiceLazy<IStorageSourceServiceIde>());
        }
    }
}
