/*
 * Exports the security group finder through MEF as a cross-reference provider and files its
 * results under the security group category. AdditionalXmlStorageTypes gives one mapping, for
 * CrossReferenceItem, so the items the finder adds can be stored in and read from XML storage.
 */
namespace Peldevio.ApplicationFramework.Tools.Security.CrossReferences
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Linq;
    using Common.CrossReference;
    using Core.Api.CrossReference;
    using Core.Api.CrossReference.Storage;
    using Tools.CrossReference.Providers;

    [Export(typeof(ICrossReferenceProvider))]
    internal class SecurityGroupCrossReferenceProvider : ScreenDesignerCrossReferenceProvider<SecurityGroupCrossReferenceFinder>
    {
        protected override string CategoryName => TargetTypeReferences.SecurityGroupCategory;

        private IEnumerable<Type> GetCrossReferenceItemTypes()
        {
            yield return typeof(CrossReferenceItem);
        }

        protected override IEnumerable<XmlStorageMapping> AdditionalXmlStorageTypes
        {
            get { return this.GetCrossReferenceItemTypes().Select(t => new XmlStorageMapping(t)); }
        }
    }
}
