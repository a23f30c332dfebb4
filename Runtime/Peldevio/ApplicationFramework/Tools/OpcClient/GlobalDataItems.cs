/*
 * Holds the global data items of an owning component and exposes them as a typed list for data
 * binding. The list's columns are the GlobalDataItem properties plus one
 * GlobalDataItemPropertyDescriptor per controller known to the OPC client service, with
 * GlobalController skipped. Inserted items that implement INotifyPropertyChanged are subscribed,
 * and their changes are passed on through ItemsPropertyChanged. Removal unsubscribes the item and
 * raises ItemDeleting before and ItemDeleted after the base removal.
 */
using System;
using System.Linq;
using System.ComponentModel;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Events;
using CORE = Core.Api;

namespace Peldevio.ApplicationFramework.Tools.OpcClient
{
	public class GlobalDataItems: DataItemsBase<IGlobalDataItem>, ITypedList
	{
		/// <summary>
		/// Computed once for the type and shared by every instance, so it must not be changed
		/// directly.
		/// </summary>
		private static readonly PropertyDescriptorCollection typeDescriptors = TypeDescriptor.GetProperties(typeof(GlobalDataItem));
		private EventHandler<PropertyChangedEventArgs>? itemsPropertyChanged;
		private EventHandler<ItemEventArgs<IGlobalDataItem>>? itemDeleting;
		private EventHandler<ItemEventArgs<IGlobalDataItem>>? itemDeleted;
		private IOpcClientServiceCF? opcClientServiceCF;

		public event
			EventHandler<PropertyChangedEventArgs> ItemsPropertyChanged {
				add => itemsPropertyChanged += value;
				remove => itemsPropertyChanged -= value;
			}

		public event
			EventHandler<ItemEventArgs<IGlobalDataItem>> ItemDeleting {
				add => itemDeleting += value;
				remove => itemDeleting -= value;
			}

		public event
			EventHandler<ItemEventArgs<IGlobalDataItem>> ItemDeleted {
				add => itemDeleted += value;
				remove => itemDeleted -= value;
			}

		public GlobalDataItems(IComponent owner): base(owner, typeof(GlobalDataItem)) {
		}

		/// <summary>
		/// A value given to the setter is used as is; without one, the getter fetches the service
		/// from the container once and caches it.
		/// </summary>
		public IOpcClientServiceCF OpcClientService {
			get => opcClientServiceCF ?? (opcClientServiceCF = CORE.Service.ServiceContainerCF.GetService<IOpcClientServiceCF>());
			set => opcClientServiceCF = value;
		}

		#region Implementation of ITypedList

		protected virtual PropertyDescriptorCollection GetItemProperties(PropertyDescriptor[] listAccessors) =>
			GetItemDescriptorsWithDynamicColumns(typeDescriptors);

		private PropertyDescriptorCollection GetItemDescriptorsWithDynamicColumns(PropertyDescriptorCollection originalItemDescriptors) {
			// Copying into a new collection keeps the Add calls below from changing the shared
			// static descriptors.
			var newItemDescriptors = new PropertyDescriptorCollection(originalItemDescriptors.OfType<PropertyDescriptor>().ToArray());
			foreach (var dataSourceContainer in OpcClientService.Controllers) {
				// Example: controllers GlobalController, PLC1 and PLC2 give the static properties
				// plus columns PLC1 and PLC2.
				if (dataSourceContainer is GlobalController) continue;
				newItemDescriptors.Add(new GlobalDataItemPropertyDescriptor(dataSourceContainer.Name));
			}
			return newItemDescriptors;
		}

		protected virtual string GetListName(PropertyDescriptor[] listAccessors) => typeof(GlobalDataItems).Name;

		PropertyDescriptorCollection ITypedList.GetItemProperties(PropertyDescriptor[] listAccessors) => GetItemProperties(listAccessors);

		string ITypedList.GetListName(PropertyDescriptor[] listAccessors) => GetListName(listAccessors);

		#endregion

		protected override void SetController(IGlobalDataItem item) {
			// An owner that is not an IGlobalController leaves the item's controller null.
			item.Controller = Owner as IGlobalController;
		}

		protected override void InsertItem(int index, IGlobalDataItem item) {
			base.InsertItem(index, item);
			if (item is INotifyPropertyChanged notify) notify.PropertyChanged += ItemOnPropertyChanged;
		}

		protected override void RemoveItem(int index) {
			// An index at or past the end returns without removing anything or raising events.
			if (index >= Items.Count) return;
			var item = Items[index];
			// Unsubscribing first means the removed item no longer forwards property changes.
			if (item is INotifyPropertyChanged notify) notify.PropertyChanged -= ItemOnPropertyChanged;

			// ItemDeleting runs while the item is still in the list; ItemDeleted runs after it is
			// gone.
			FireItemDeleting(item);
			base.RemoveItem(index);
			FireItemDeleted(item);
		}

		private void ItemOnPropertyChanged(object? sender, PropertyChangedEventArgs e) {
			// The sender passed on is the changed item itself, not this collection.
			FireItemsPropertyChanged(sender, e);
		}

		#region Event raising

		protected virtual void FireItemsPropertyChanged(object? sender, PropertyChangedEventArgs args) {
			itemsPropertyChanged?.Invoke(sender, args);
		}

		protected virtual void FireItemDeleting(IGlobalDataItem item) {
			// The deletion events pass this collection as sender and wrap the item in
			// ItemEventArgs.
			if (itemDeleting != null)
				itemDeleting(this, new ItemEventArgs<IGlobalDataItem>(item));
		}

		protected virtual void FireItemDeleted(IGlobalDataItem item) {
			if (itemDeleted != null)
				itemDeleted(this, new ItemEventArgs<IGlobalDataItem>(item));
		}

		#endregion
	}
}
