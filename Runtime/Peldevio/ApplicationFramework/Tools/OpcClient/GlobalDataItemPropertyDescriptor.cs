/*
 * Supplies one editable string column, named after a data source container, for a GlobalDataItem.
 * Reading it flattens the item's sub-items to their data items and returns the display name of the
 * first data item whose container name matches the column name, or null if none does. Writing
 * passes the item, the tag text and the column name as server id to the OPC client service. An
 * invalid OPC address from the service becomes an ArgumentException with a translated message.
 */
using System;
using System.Linq;
using System.ComponentModel;
using Peldevio.ApplicationFramework.Common.Exceptions;
using Peldevio.ApplicationFramework.Common.MultiLanguage;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;
using CORE = Core.Api;

namespace Peldevio.ApplicationFramework.Tools.OpcClient
{
	public class GlobalDataItemPropertyDescriptor: PropertyDescriptor
	{
		private IOpcClientServiceCF? opcClientServiceCF;

		public GlobalDataItemPropertyDescriptor(string name) : base(name, null) {
		}

		/// <summary>
		/// The service is looked up in the service container on first use and cached in the field
		/// after that.
		/// </summary>
		private IOpcClientServiceCF opcClientService =>
			opcClientServiceCF ?? (opcClientServiceCF = CORE.Service.ServiceContainerCF.GetService<IOpcClientServiceCF>());

		public override bool CanResetValue(object component) => false;
		public override Type ComponentType => typeof(GlobalDataItem);

		public override object? GetValue(object? component) {
			// A component that is not a GlobalDataItem fails this cast with an
			// InvalidCastException.
			var dataItem = ((GlobalDataItem)component)
				.GlobalDataSubItems.SelectMany(item => item.DataItems)
				.Where(item => item.DataSourceContainer.Name == Name);
			// Any followed by First runs the filtered query twice; a duplicate match yields only
			// the first name.
			return dataItem.Any() ? dataItem.First().DisplayName : null;
		}

		public override bool IsReadOnly => false; // user-editable
		public override Type PropertyType => typeof(string);
		public override void ResetValue(object? component) { }

		public override void SetValue(object? component, object? value) {
			var gdItem = (GlobalDataItem)component;
			var opcTag = value as string;
			var opcServerId = Name;
			try {
				opcClientService.AddNewDataItem(gdItem, opcTag, opcServerId);
			}
			catch (InvalidOPCAddressException) {
				// The translated text is formatted with the rejected tag, so the error shows the
				// address that failed.
				throw new ArgumentException(string.Format(TextsCF.NotAValidAddress.GetTranslation(), opcTag));
			}
		}

		/// <summary>
		/// Returning false keeps serializers from persisting this computed column.
		/// </summary>
		public override bool ShouldSerializeValue(object? component) => false;
	}
}
