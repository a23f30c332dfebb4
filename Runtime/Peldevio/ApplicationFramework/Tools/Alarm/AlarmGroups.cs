/*
 * Keeps the alarm groups owned by a component and relays each group's AddingNewAlarmItem event as
 * this collection's own. On insertion a group is subscribed and, when the owner is an
 * IAlarmServer, given that server along with its current items. On removal the subscription is
 * dropped before the base removes the group.
 */
using System;
using System.ComponentModel;
using Peldevio.ApplicationFramework.Common.Collections;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.Alarm
{
    public class AlarmGroups : OwnedList<IAlarmGroup>
	{
		public event EventHandler<AddMoreAlarmItemInfoEventArgs> AddingNewAlarmItem;

		public AlarmGroups(IComponent owner)
			: base(owner, typeof(AlarmGroup))
		{
		}

		/// <summary>
		/// Does nothing unless the owner is an IAlarmServer. Only items already in the group at
		/// this moment get the server.
		/// </summary>
		private void InitAlarmGroup(IAlarmGroup item)
		{
			var alarmServer = (base.Owner as IAlarmServer);
			if (alarmServer != null)
			{
				item.AlarmServer = alarmServer;
				foreach (IAlarmItem alarmItem in item.AlarmItems)
				{
					alarmItem.AlarmServer = alarmServer;
				}
			}
		}

		/// <summary>
		/// Wiring runs after the base insert, so a base insert that throws leaves the group neither
		/// wired nor subscribed.
		/// </summary>
		protected override void InsertItem(int index, IAlarmGroup alarmGroup)
		{
			base.InsertItem(index, alarmGroup);
			this.InitAlarmGroup(alarmGroup);
			alarmGroup.AddingNewAlarmItem += this.OnAddingNewAlarmItemOcurred;
		}

		protected override void InsertItem(int index, IAlarmGroup item, string name)
		{
			base.InsertItem(index, item, name);
			item.AddingNewAlarmItem += this.OnAddingNewAlarmItemOcurred;
			this.InitAlarmGroup(item);
		}

		/// <summary>
		/// Unsubscribing first stops the removed group from raising through this list. A null entry
		/// returns early, and the base removal is then skipped.
		/// </summary>
		protected override void RemoveItem(int index)
		{
			IAlarmGroup alarmGroup = this[index];
			if (alarmGroup == null)
			{
				return;
			}
			alarmGroup.AddingNewAlarmItem -= this.OnAddingNewAlarmItemOcurred;
			base.RemoveItem(index);
		}

		/// <summary>
		/// Re-raises with this list as sender and the group's event args unchanged, so handlers see
		/// the collection rather than the group.
		/// </summary>
		private void OnAddingNewAlarmItemOcurred(object sender, AddMoreAlarmItemInfoEventArgs e)
		{
			if (AddingNewAlarmItem != null)
			{
				AddingNewAlarmItem(this, e);
			}
		}
	}
}
