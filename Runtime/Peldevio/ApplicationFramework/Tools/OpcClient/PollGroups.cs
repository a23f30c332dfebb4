using System;
using System.ComponentModel;
using Peldevio.ApplicationFramework.Common.Collections;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.OpcClient;
using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Tools.OpcClient
{
	public class PollGroups : OwnedList<IPollGroup>
	{
		private EventHandler<PollGroupIntervalChangingEventArgs> _pollGroupIntervalChanging;
		private IPollGroup _removedPollGroup;

		/// <summary>
		/// This event is used to indicate that a poll group's interval is about to change from its current value.
		/// <para/>
		/// This event's args is a PollGroupIntervalChangingEventArgs and the subscriber can set the 'Cancel' field to indicate that the change is not
		/// valid and the 'ExceptionMessage' field to indicate the exception message that should result from the invalid change.
		/// <para/>
		/// </summary>
		public event EventHandler<PollGroupIntervalChangingEventArgs> PollGroupIntervalChanging
		{
			add { this._pollGroupIntervalChanging += value; }
			remove { this._pollGroupIntervalChanging -= value; }
		}
		public PollGroups(IComponent owner) : base(owner, typeof(PollGroup))
		{
            
		}

		public PollGroups(IComponent owner, Type typeToCreate)
			: base(owner, typeToCreate)
		{
		}


		protected override void OnListChanged(ListChangedEventArgs e)
		{
			base.OnListChanged(e);

            if (e.ListChangedType == ListChangedType.ItemAdded)
            {
                // Add listner
                this[e.NewIndex].IntervalChanging += this.HandlePollGroupIntervalChanging;
            }
            else if (e.ListChangedType == ListChangedType.ItemDeleted)
            {
                // Remove listner from the removed group, which is no longer in the list
                this._removedPollGroup.IntervalChanging -= this.HandlePollGroupIntervalChanging;
            }
		}

		protected override void RemoveItem(int index)
		{
			this._removedPollGroup = this[index];
			base.RemoveItem(index);
		}

		private void HandlePollGroupIntervalChanging(object sender, PollGroupIntervalChangingEventArgs e)
		{
			var cancel = this.OnPollGroupIntervalChanging(e);
			e.Cancel = cancel;
		}

		private bool OnPollGroupIntervalChanging(PollGroupIntervalChangingEventArgs e)
		{
			if(this._pollGroupIntervalChanging == null)
			{
				return false;
			}
			this._pollGroupIntervalChanging(this, e);
			return e.Cancel;
		}
	}
}
