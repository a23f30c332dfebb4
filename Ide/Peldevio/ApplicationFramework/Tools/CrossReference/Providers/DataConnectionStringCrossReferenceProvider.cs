/*
 * Supplies a designer cross-reference provider for data connection strings in the DataItems
 * category. It builds its finder directly with that category name and registers
 * DecoratedCrossReferenceItem for XML storage.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;

using Core.Api.CrossReference;
using Core.Api.CrossReference.Storage;

using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.CrossReference.Finders;
using Peldevio.ApplicationFramework.Tools.ProjectManager;

namespace Peldevio.ApplicationFramework.Tools.CrossReference.Providers
{
    [Export(typeof(ICrossReferenceProvider))]
    internal sealed class DataConnectionStringCrossReferenceProvider : DesignerCrossReferenceProvider<DataConnectionStringCrossReferenceFinder>
    {
        protected override string CategoryName { get { return CrossReferenceTypes.DataItems.ToString(); } }

        /// <summary>
        /// Replaces the reflective default so that the finder receives CategoryName through its
        /// constructor; the signature argument is not consulted.
        /// </summary>
        protected override ICrossReferenceFinder CreateFinder(ICrossReferenceItemSourceSignature itemSource)
        {
            return new DataConnectionStringCrossReferenceFinder(this.CategoryName);
        }

        /// <summary>
        /// Overrides rather than extends the base sequence, so the default CrossReferenceItem
        /// mapping is not yielded for this provider.
        /// </summary>
        protected override IEnumerable<XmlStorageMapping> AdditionalXmlStorageTypes
        {
            get { return AdditionalXmlStorageTypesIter().Select(type => new XmlStorageMapping(type)); }
        }

        private IEnumerable<Type> AdditionalXmlStorageTypesIter()
        {
            yield return typeof(DecoratedCrossReferenceItem);
        }
    }
}
