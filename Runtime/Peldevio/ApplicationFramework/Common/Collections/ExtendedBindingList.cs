/*
 * Extends a binding list so that items implementing the framework's property-changing and extended
 * property-changed interfaces have their notifications relayed through list-level events, and
 * removals raise an item-deleting event. Handlers are attached when an item enters the list and
 * detached when it leaves, so only items currently held forward notifications. The interface
 * members are implemented explicitly and forward to the events and methods declared here.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Events;
using PropertyChangingEventArgs = Peldevio.ApplicationFramework.Interfaces.Events.PropertyChangingEventArgs;

namespace Peldevio.ApplicationFramework.Common.Collections
{
	public class ExtendedBindingList<T> : BindingList<T>, IExtendedBindingList<T>
	{
		#region fields
		/// <summary>
		/// The events are reachable from outside only through the explicit interface accessors
		/// below; ItemDeleting is private, so subclasses can fire it only via FireItemDeleting.
		/// </summary>
		protected virtual event EventHandler<PropertyChangingEventArgs> ItemsPropertyChanging;
		private event EventHandler<ItemEventArgs<T>> ItemDeleting;
		protected virtual event EventHandler<ExtendedPropertyChangedEventArgs> ItemsPropertyChanged;
        #endregion

        public ExtendedBindingList() { }
		
		public ExtendedBindingList(IList<T> bindingList) : base(bindingList) {}
		
		public ExtendedBindingList(AddingNewEventHandler addingNewEventHandler) 
		{ 
			AddingNew += addingNewEventHandler;
		}

		#region IExtendedBindingList<T> Members

		/// <summary>
		/// Raises ItemDeleting before the removal; Remove then locates the item and goes through
		/// RemoveItem, which detaches the item's relay handlers.
		/// </summary>
		public void RemoveListItem(T item) 
		{
			FireItemDeleting(item);
			Remove(item);
		}

		event EventHandler<PropertyChangingEventArgs> IExtendedBindingList<T>.ItemsPropertyChanging
		{
			add { ItemsPropertyChanging += value; }
			remove { ItemsPropertyChanging -= value; }
		}

		event EventHandler<ItemEventArgs<T>> IExtendedBindingList<T>.ItemDeleting
		{
			add { ItemDeleting += value; }
			remove { ItemDeleting -= value; }
		}

		event EventHandler<ExtendedPropertyChangedEventArgs> IExtendedBindingList<T>.ItemsPropertyChanged
		{
			add { ItemsPropertyChanged += value; }
			remove { ItemsPropertyChanged -= value; }
		}

		void IExtendedBindingList<T>.RemoveListItem(T item)
		{
			RemoveListItem(item);
		}

		T IExtendedBindingList<T>.AddNew()
		{
			return AddNew();
		}

		void IExtendedBindingList<T>.RemoveAt(int index)
		{
			DefaultRemoveAt(index);
		}

		#endregion

		#region overrides
		/// <summary>
		/// Base insertion paths such as Insert and AddNew end up here, so each inserted item gets
		/// its relay handlers before it becomes visible in the list.
		/// </summary>
		protected override void InsertItem(int index, T item)
		{
			IPeldevioNotifyPropertyChanging notifyPropertyChanging = item as IPeldevioNotifyPropertyChanging;
			if (notifyPropertyChanging != null)
				notifyPropertyChanging.PropertyChanging += DefaultPropertyChangingHandler;

			IPeldevioNotifyPropertyChanged notifyPropertyChanged = item as IPeldevioNotifyPropertyChanged;
			if (notifyPropertyChanged != null)
				notifyPropertyChanged.ExtendedPropertyChanged += DefaultExtendedPropertyChangedHandler;

			base.InsertItem(index, item);
		}

		protected void Add(T item)
		{
			IPeldevioNotifyPropertyChanging notifyPropertyChanging = item as IPeldevioNotifyPropertyChanging;
			if (notifyPropertyChanging != null)
				notifyPropertyChanging.PropertyChanging += DefaultPropertyChangingHandler;

			IPeldevioNotifyPropertyChanged notifyPropertyChanged = item as IPeldevioNotifyPropertyChanged;
			if (notifyPropertyChanged != null)
				notifyPropertyChanged.ExtendedPropertyChanged += DefaultExtendedPropertyChangedHandler;

			base.Add(item);
		}

		/// <summary>
		/// An index at or past the count is ignored instead of reaching the base; handlers are
		/// detached before ItemDeleting fires, so a deleting subscriber no longer receives relayed
		/// changes from that item.
		/// </summary>
		protected override void RemoveItem(int index)
		{
			if (index >= Items.Count)
				return;

			var item = Items[index];

			IPeldevioNotifyPropertyChanging notifyPropertyChanging = item as IPeldevioNotifyPropertyChanging;
			if (notifyPropertyChanging != null)
				notifyPropertyChanging.PropertyChanging -= DefaultPropertyChangingHandler;

			IPeldevioNotifyPropertyChanged notifyPropertyChanged = item as IPeldevioNotifyPropertyChanged;
			if (notifyPropertyChanged != null)
				notifyPropertyChanged.ExtendedPropertyChanged -= DefaultExtendedPropertyChangedHandler;

			FireItemDeleting(item);

			base.RemoveItem(index);
		}

		#endregion

		#region protected methods

		/// <summary>
		/// The sender is the changed item, not the list, so subscribers can tell which item raised
		/// the notification.
		/// </summary>
		protected virtual void FireItemsPropertyChanging(object sender, PropertyChangingEventArgs args)
		{
			if (ItemsPropertyChanging != null)
				ItemsPropertyChanging(sender, args);
		}

		protected virtual void FireItemsPropertyChanged(object sender, ExtendedPropertyChangedEventArgs args)
		{
			if (ItemsPropertyChanged != null)
				ItemsPropertyChanged(sender, args);
		}

		/// <summary>
		/// Unlike the property relays, the sender here is the list itself, and the removed item
		/// travels in the event arguments.
		/// </summary>
		protected virtual void FireItemDeleting(T item)
		{
			if (ItemDeleting != null)
				ItemDeleting(this, new ItemEventArgs<T>(item));
		}
	
		#endregion

		#region event handlers
		private void DefaultPropertyChangingHandler(object sender, PropertyChangingEventArgs e)
		{
			FireItemsPropertyChanging(sender, e);
		}

		private void DefaultExtendedPropertyChangedHandler(object sender, ExtendedPropertyChangedEventArgs e)
		{
			FireItemsPropertyChanged(sender, e);
		}
		#endregion

		#region private methods
		/// <summary>
		/// Calling through IList&lt;T&gt; reaches the base RemoveAt, which routes to the overridden
		/// RemoveItem, so handler detachment and ItemDeleting still happen.
		/// </summary>
		private void DefaultRemoveAt(int index)
		{
			((IList<T>)this).RemoveAt(index);
		}
		#endregion

	}
}
