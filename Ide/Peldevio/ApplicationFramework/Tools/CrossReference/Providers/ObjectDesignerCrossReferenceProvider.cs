/*
 * Supplies object cross-references for the Windows target, and MEF exports it under both the
 * general provider contract and the object provider contract, through which callers register extra
 * data model types with AddType. Each finder that CreateFinder builds receives every type
 * registered before that call.
 */
using Core.Api.CrossReference;
using Core.Api.CrossReference.Storage;
using Core.Api.ProjectTarget;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.CrossReference;
using Peldevio.ApplicationFramework.Tools.CrossReference.Finders;
using Peldevio.ApplicationFramework.Tools.PropertySheet;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;

namespace Peldevio.ApplicationFramework.Tools.CrossReference.Providers
{
    [Export(typeof(ICrossReferenceProvider))]
    [Export(typeof(IObjectCrossReferenceProvider))]
    internal sealed class ObjectDesignerCrossReferenceProvider : TargetDepenedentScreenDesignerCrossReferenceProvider<ObjectCrossReferenceFinder>, IObjectCrossReferenceProvider
    {
        /// <summary>
        /// Filled only by AddType and never cleared, so duplicates stay and every later finder
        /// receives all entries in insertion order.
        /// </summary>
        private readonly IList<Type> additionalDataModelTypes;

        public ObjectDesignerCrossReferenceProvider()
            : base(ServiceContainerCF.GetServiceLazy<ITargetService>(), Core.Api.Platform.TargetPlatform.Windows)
        {
            this.additionalDataModelTypes = new List<Type>();
        }

        protected override string CategoryName
        {
            get { return CrossReferenceTypes.Objects.ToString(); }
        }

        private IEnumerable<Type> GetXmlStorageTypes()
        {
            yield return typeof(ObjectCrossReferenceItem);
        }

        protected override IEnumerable<XmlStorageMapping> AdditionalXmlStorageTypes
        {
            // The iterator reruns on each read, so every enumeration creates new mapping objects.
            get { return this.GetXmlStorageTypes().Select(x => new XmlStorageMapping(x)); }
        }

        /// <summary>
        /// Creates a new finder per call and copies the current types into it, so a type added
        /// afterwards reaches only finders built later.
        /// </summary>
        protected override ICrossReferenceFinder CreateFinder(ICrossReferenceItemSourceSignature signature)
        {
            var finder = new ObjectCrossReferenceFinder();

            foreach (var type in this.additionalDataModelTypes)
            {
                ((IObjectCrossReferenceFinder)finder).AddType(type);
            }

            return finder;
        }

        public void AddType(Type type)
        {
            this.additionalDataModelTypes.Add(type);
        }
    }
}
