/*
 * Records tag references from structured binding source descriptions. Each item is named by the
 * bound control's full element name, the bound property and the data item's full name. The
 * override for relations between global data items and data items has an empty body, so this
 * finder records no such relations.
 */
using System.ComponentModel;
using Core.Api.CrossReference;
using Peldevio.ApplicationFramework.Common.CrossReference;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Controls.OpcClient.Bindings;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.CrossReference.Finders
{
    public class StructuredTagCrossReferenceFinder : BindingSourceDescriptionCrossReferenceFinder<StructuredBindingSourceDescription>
    {

        public StructuredTagCrossReferenceFinder()
            : base(CrossReferenceTypes.Tag)
        {

        }

        protected override void AddCrossReferenceItem(ICrossReferenceContainerSignature storageContainer, object target, string propertyName, string dataItemFullName)
        {
            var controlName = ElementHelper.GetFullName(target);
            storageContainer.AddReference(new CrossReferenceItem(controlName, propertyName, dataItemFullName));
        }

        protected override void FindRelationBetweenGlobalDataItemsAndDataItems(ICrossReferenceContainerSignature storageContainer, IComponent component)
        {

        }
    }
}
