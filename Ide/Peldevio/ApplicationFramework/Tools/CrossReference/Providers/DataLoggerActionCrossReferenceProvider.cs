/*
 * Provides cross references from data logger actions under the DataLoggers category. It pairs the
 * generic ActionCrossReferenceFinder, closed over DataLogger.DataLogger, with an
 * ActionCrossReferenceItem storage mapping.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;

using Core.Api.CrossReference;
using Core.Api.CrossReference.Storage;

using Peldevio.ApplicationFramework.Common;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.CrossReference.Finders;

namespace Peldevio.ApplicationFramework.Tools.CrossReference.Providers
{
    [Export(typeof(ICrossReferenceProvider))]
    internal sealed class DataLoggerActionCrossReferenceProvider : DesignerCrossReferenceProvider<ActionCrossReferenceFinder<DataLogger.DataLogger>>
    {
        protected override string CategoryName { get { return CrossReferenceTypes.DataLoggers.ToString(); } }

        /// <summary>
        /// Builds the finder with CategoryName so that its results are tagged DataLoggers; the
        /// signature is ignored, since the base DesignerProjectItem check still decides which
        /// signatures are supported.
        /// </summary>
        protected override ICrossReferenceFinder CreateFinder(ICrossReferenceItemSourceSignature signature)
        {
            return new ActionCrossReferenceFinder<DataLogger.DataLogger>(this.CategoryName);
        }

        /// <summary>
        /// Replaces the base mapping list, so ActionCrossReferenceItem is the only type registered
        /// here.
        /// </summary>
        protected override IEnumerable<XmlStorageMapping> AdditionalXmlStorageTypes
        {
            get { return AdditionalXmlStorageTypesIter().Select(type => new XmlStorageMapping(type)); }
        }

        private IEnumerable<Type> AdditionalXmlStorageTypesIter()
        {
            yield return typeof(ActionCrossReferenceItem);
        }
    }
}
