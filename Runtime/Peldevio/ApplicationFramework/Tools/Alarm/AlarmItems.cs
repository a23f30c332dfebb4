/*
 * Holds the alarm items of one alarm group, which is the list's owner. Every item that is added or
 * inserted is stamped with that group's Id and, when the group has one, its AlarmServer. When a
 * new item is requested, OnAddingNew creates an AlarmItem, stamps it, lets AddingNewAlarmItem
 * subscribers fill it in, and then assigns a unique display name if its own name is blank or
 * taken.
 */
using System;
using System.Linq;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Threading;
using Peldevio.ApplicationFramework.Common.Collections;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Common.MultiLanguage;
using Peldevio.ApplicationFramework.Resources.Texts;
using log4net;

namespace Peldevio.ApplicationFramework.Tools.Alarm
{
	public class AlarmItems : OwnedList<IAlarmItem>
	{
		public AlarmItems(IComponent owner)
			: base(owner, typeof(AlarmItem))
		{
		}

		private static readonly ILog _Log = LogManager.GetLogger(typeof(AlarmItems));

		/// <summary>
		/// Cast on each access, so an owner that is not an IAlarmGroup makes every stamping call
		/// throw InvalidCastException.
		/// </summary>
		private IAlarmGroup _AlarmGroup
		{
			get { return (IAlarmGroup)this.Owner; }
		}

		public void Add(IAlarmItem item)
		{
			try
			{
				((Collection<IAlarmItem>)this).Add(item);
				AssignAlarmServerAlarmGroup(item);
			}
			catch(Exception ex)
			{
				_Log.Error(string.Format(TextsCF.AlarmItemAddToRepositoryFailedError, item.Name, ex.Message));
			}
		}


		protected override void InsertItem(int index, IAlarmItem item)
		{
			AssignAlarmServerAlarmGroup(item);
			// Passes the item's own Name as the list name.
			base.InsertItem(index, item, item.Name);
		}


		protected override void InsertItem(int index, IAlarmItem item, string name)
		{
			AssignAlarmServerAlarmGroup(item);
			base.InsertItem(index, item, name);
		}
		
		private EventHandler<AddMoreAlarmItemInfoEventArgs> _AddingNewAlarmItem;
		public event EventHandler<AddMoreAlarmItemInfoEventArgs> AddingNewAlarmItem
		{
			add
			{
				EventHandler<AddMoreAlarmItemInfoEventArgs> eventHandler;
				EventHandler<AddMoreAlarmItemInfoEventArgs> newEventHandler = _AddingNewAlarmItem;
				do
				{
					eventHandler = newEventHandler;
					EventHandler<AddMoreAlarmItemInfoEventArgs> combinedEventHandler = (EventHandler<AddMoreAlarmItemInfoEventArgs>)Delegate.Combine(eventHandler, value);
					newEventHandler = Interlocked.CompareExchange(ref _AddingNewAlarmItem, combinedEventHandler, eventHandler);
				}
				while(newEventHandler != eventHandler);
			}
			remove
			{
				EventHandler<AddMoreAlarmItemInfoEventArgs> eventHandler;
				EventHandler<AddMoreAlarmItemInfoEventArgs> newEventHandler = _AddingNewAlarmItem;
				do
				{
					eventHandler = newEventHandler;
					EventHandler<AddMoreAlarmItemInfoEventArgs> remainingEventHandler = (EventHandler<AddMoreAlarmItemInfoEventArgs>)Delegate.Remove(eventHandler, value);
					newEventHandler = Interlocked.CompareExchange(ref _AddingNewAlarmItem, remainingEventHandler, eventHandler);
				}
				while(newEventHandler != eventHandler);
			}
		}

		protected override void OnAddingNew(AddingNewEventArgs e)
		{
			IAlarmItem item = new AlarmItem();
			AssignAlarmServerAlarmGroup(item);
			// Raised after stamping, so handlers see the group Id and server already set, and
			// before the name check, so a name they assign is still tested for uniqueness.
			if (_AddingNewAlarmItem != null) _AddingNewAlarmItem(this, new AddMoreAlarmItemInfoEventArgs(item));

			if(ContainsItem(item.DisplayName))
			{
				AssignDisplayName(item);
			}
			e.NewObject = item;
		}

		private void AssignAlarmServerAlarmGroup(IAlarmItem item)
		{
			if (_AlarmGroup.AlarmServer != null) item.AlarmServer = _AlarmGroup.AlarmServer;
			item.GroupId = _AlarmGroup.Id;
		}

		/// <summary>
		/// Appends a counter that starts at 0 to the prefix and repeats while ContainsItem reports
		/// item.Name as taken; for the prefix "Pump" it sets "Pump0", then "Pump1", and so on. A
		/// blank DisplayName gets the translated default prefix.
		/// </summary>
		private void AssignDisplayName(IAlarmItem item)
		{
			string prefix = item.DisplayName;
			int counter = 0;
			if(string.IsNullOrEmpty(prefix))
			{
				prefix = TextsCF.AlarmItemDefaultPrefix.GetTranslation();
			}
			do
			{
				item.DisplayName = $"{prefix}{counter}";
				counter++;
			}
			while(ContainsItem(item.Name));
		}

		public bool ContainsItem(string name)
		{
			// Blank names count as taken, so OnAddingNew always renames an item whose DisplayName
			// is null or empty.
			if (string.IsNullOrEmpty(name)) return true;

			foreach (IAlarmItem item in Items)
			{
				if (item.Name == name) return true;
			}
			return false;
		}

		public void SetGroupName(string name)
		{
			// Only concrete AlarmItem instances receive the name; other IAlarmItem implementations
			// are skipped.
			foreach (AlarmItem i in this.OfType<AlarmItem>())
			{
				i.GroupName = name;
			}
		}
	}


}
