/*
 * Records which data items are bound to element properties, for the cross-reference tool. The
 * generic base handles DataItemBindingSourceDescription bindings under the DataItems category.
 * This class only decides how each found binding is stored: one CrossReferenceItem per call.
 */
using Peldevio.ApplicationFramework.Common.CrossReference;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Controls.OpcClient.Bindings;
using Peldevio.ApplicationFramework.Interfaces;
using Core.Api.CrossReference;
using Core.Api.Service;
using Core.Api.Utilities;

namespace Peldevio.ApplicationFramework.Tools.CrossReference.Finders
{
	public class DataItemCrossReferenceFinder : BindingSourceDescriptionCrossReferenceFinder<DataItemBindingSourceDescription>
	{
		/// <summary>
		/// Chains to the injectable constructor, passing a lazy handle to the action service taken
		/// from the service container.
		/// </summary>
		public DataItemCrossReferenceFinder() : this(ServiceContainerCF.GetServiceLazy<IActionService>()) {}

		public DataItemCrossReferenceFinder(ILazy<IActionService> actionService)
			: base(CrossReferenceTypes.DataItems, actionService) {}

		protected override void AddCrossReferenceItem(ICrossReferenceContainerSignature storageContainer, object target, string propertyName, string dataItemFullName)
		{
			// The element's full name is the source column. The property name and the data item's
			// full name fill the other two columns.
			var fullName = ElementHelper.GetFullName(target);

			storageContainer.AddReference(new CrossReferenceItem(fullName, propertyName, dataItemFullName));
		}
	}
}
