/*
 * Holds a poll group's interval in milliseconds and guards every change to it. The setter checks
 * the value against a lower bound from the fast logging feature service and a fixed upper bound of
 * 10000, then lets IntervalChanging subscribers veto it, and only then stores it and raises a
 * property change. IsIntervalValid runs the same checks, event included, without storing anything.
 */
using System;
using Core.Api.Service;
using Core.Api.Utilities;
using Core.Component.Api.ComponentModel;
using Peldevio.ApplicationFramework.Common.Collections;
using Peldevio.ApplicationFramework.Common.Designer;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.OpcClient;
using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Tools.OpcClient
{
	public class PollGroup : DesignerItemBase, IPollGroup
	{
		public const int NormalMinInterval = 100;

		/// <summary>
		/// The Maximum Poll Group Interval of 10 seconds
		/// </summary>
		private const int MaxInterval = 10000;

		private int _interval;
		private EventHandler<PollGroupIntervalChangingEventArgs> _intervalChanging;

		/// <summary>
		/// Lazy, so the service is resolved only when MinInterval is first read; the parameterless
		/// constructor takes it from the service container.
		/// </summary>
		private readonly ILazy<IFastLoggingFeatureLogicService> _fastLoggingFeatureLogicService;
		public PollGroup() : this(ServiceContainerCF.GetServiceLazy<IFastLoggingFeatureLogicService>())
		{
		}

		public PollGroup(ILazy<IFastLoggingFeatureLogicService> fastLoggingFeatureLogicService)
		{
			this._fastLoggingFeatureLogicService = fastLoggingFeatureLogicService;
		}

		[PeldevioBrowsable(false)]
		public override string Name
		{
			get { return base.Name; }
			set { base.Name = value; }
		}

		public int Interval
		{
			get { return this._interval; }
			set
			{
				// Setting the current value returns here, so no validation, event or property
				// change happens, even if that value lies outside the present bounds.
				if(this._interval == value)
				{
					return;
				}
				ValidateInterval(value);
				this._interval = value;
				this.FirePropertyChanged(StringConstants.Interval);
			}
		}

        
		private void ValidateInterval(int value)
		{
			// Example: if MinInterval returns 100, then 50 fails here, 10001 fails the next check,
			// and 5000 passes both.
			if(value < this.MinInterval)
			{
				throw new ArgumentException(string.Format(TextsCF.TheIntervalCannotBeSetToSmallerValue, this.MinInterval));
			}
			if(value > PollGroup.MaxInterval)
			{
				throw new ArgumentException(string.Format(TextsCF.TheIntervalCannotBeSetToLargerValue, MaxInterval));
			}
			// Subscribers are asked only after both range checks pass; null means nobody
			// subscribed, and the value is accepted.
			var args = this.TriggerIntervalChanging(value);
            
            if (args == null)
			{
				return;
			}
			if(args.Cancel)
			{
				throw new ArgumentException(args.ExceptionMessage);
			}
		}

		private int MinInterval
		{
			get
			{
				return this._fastLoggingFeatureLogicService.Value.GetPollGroupMinInterval(null);
			}
		}

		private PollGroupIntervalChangingEventArgs TriggerIntervalChanging(int value)
		{
			if(this._intervalChanging == null)
			{
				return null;
			}
			// Handlers share this one args object, so a later handler sees and can overwrite an
			// earlier handler's Cancel.
			var args = new PollGroupIntervalChangingEventArgs(this, value);

			this._intervalChanging(this, args);
			return args;
		}

		public override string ToString()
		{
			return this.Name;
		}
		#region IPollGroup Members

		string IPollGroup.Name
		{
			get { return ((RootComponent) this).Name; }
			set { ((RootComponent) this).Name = value; }
		}

		int IPollGroup.Interval
		{
			get { return this.Interval; }
			set { this.Interval = value; }
		}

		event EventHandler<PollGroupIntervalChangingEventArgs> IPollGroup.IntervalChanging
		{
			add { this._intervalChanging += value; }
			remove { this._intervalChanging -= value; }
		}

		/// <summary>
		/// Only ArgumentException maps to false; any other exception from the service or a handler
		/// propagates.
		/// </summary>
		bool IPollGroup.IsIntervalValid(int intervalToChangeTo)
		{
			try
			{
				this.ValidateInterval(intervalToChangeTo);
				return true;
			}

			catch(ArgumentException)
			{
				return false;
			}
		}

		#endregion
	}
}
