/*
 * Tracks cache tags that are being kept alive and tells subscribers when tags are released. The
 * base class stores tags in a dictionary under one lock and raises the release event outside that
 * lock. The time-limited subclass gives each tag an expiry of now plus a fixed lifetime, and
 * refreshes it when the tag is added again or accessed. A periodic timer, created on the first
 * add, releases expired tags and is torn down once the dictionary is empty. Locks are taken with
 * the active-items lock first and the timer lock second.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

using Peldevio.ApplicationFramework.Common.Utilities.Threading;

namespace Peldevio.ApplicationFramework.Tools.CachedDataItem
{
	public abstract class LifetimeContextBase<T> : Interfaces.CachedDataItem.ILifetimeContext
	{
		private event EventHandler<Interfaces.CachedDataItem.ItemsReleasedEventArgs> ItemsReleased;
		
		protected readonly IDictionary<string, T> m_ActiveTags;
		protected readonly object m_ActiveItemsLock;
		
		protected abstract bool HasCaredForItems { get; }
		
		protected LifetimeContextBase()
		{
			m_ActiveTags = new Dictionary<string, T>();
			m_ActiveItemsLock = new object();
		}
		
		public void ReleaseItems (string[] tagNames)
		{
			if(tagNames.Length == 0)
			{
				return;
			}
			
			// Only the removal is locked; the event below runs outside it, so handlers can call
			// back in without holding this lock.
			lock(m_ActiveItemsLock)
			{
				foreach (var tagName in tagNames)
				{
					if (this.m_ActiveTags.ContainsKey(tagName))
					{
						this.m_ActiveTags.Remove(tagName);
					}
				}
			}
			
			// The event carries every name passed in, including names that were not present.
			FireItemsReleased(tagNames);
		}
		
		public void ReleaseAllItems()
		{
			string[] keysToRemove;
			lock(this.m_ActiveItemsLock)
			{
				// The keys are copied under the lock and released afterwards, so tags added in
				// between survive this call.
				keysToRemove = this.m_ActiveTags.Keys.Select(key => key).ToArray();
			}
			
			ReleaseItems(keysToRemove);
		}
		
		protected bool HasAnyItems
		{
			get
			{
				lock(this.m_ActiveItemsLock)
				{
					return this.m_ActiveTags.Any();
				}
			}
		}
		
		protected virtual bool KeepItemAlive(string tagName)
		{
			lock (m_ActiveItemsLock)
			{
				if (m_ActiveTags.ContainsKey(tagName))
				{
					return true;
				}
			}
			return false;
		}
		
		protected virtual void ItemsAccessed(IEnumerable<string> tagNames)
		{
		}
		
		protected void FireItemsReleased(IEnumerable<string> tagNames)
		{
			// Copying the delegate first keeps a handler that unsubscribes after the null check
			// from causing a null invocation.
			var localCopy = this.ItemsReleased;
			
			if (localCopy == null)
			{
				return;
			}
			
			localCopy(this, new Interfaces.CachedDataItem.ItemsReleasedEventArgs(tagNames));
		}
		
		#region ILifetimeContext Members
		
		/// <summary>
		/// The explicit interface members forward to the protected ones, so subclasses change
		/// behaviour by overriding those.
		/// </summary>
		event EventHandler<Interfaces.CachedDataItem.ItemsReleasedEventArgs> Interfaces.CachedDataItem.ILifetimeContext.ItemsReleased
		{
			add     { this.ItemsReleased += value; }
			remove  { this.ItemsReleased -= value; }
		}
		
		bool Interfaces.CachedDataItem.ILifetimeContext.KeepItemAlive(string tagName)
		{
			return this.KeepItemAlive(tagName);
		}
		
		void Interfaces.CachedDataItem.ILifetimeContext.ItemsAccessed(IEnumerable<string> tagNames)
		{
			this.ItemsAccessed(tagNames);
		}
		
		bool Interfaces.CachedDataItem.ILifetimeContext.HasAnyItems
		{
			get
			{
				return this.HasAnyItems;
			}
		}
		
		bool Interfaces.CachedDataItem.ILifetimeContext.HasCaredForItems
		{
			get
			{
				return this.HasCaredForItems;
			}
		}
		
		void Interfaces.CachedDataItem.ILifetimeContext.ReleaseAllItems()
		{
			ReleaseAllItems();
		}
		
		#endregion ILifetimeContext Members
	}
	
	public class TimeLimitedLifetimeContext : LifetimeContextBase<ExpirationTimeInfo>
	{
		/// <summary>
		/// With this 10 s sweep, a tag with a 30 s lifetime added at t=0 expires at 30 s but is
		/// released only at the next sweep, so it can live up to lifetime plus 10 s.
		/// </summary>
		private const int kTimerPeriodMilliseconds = 10000;
		
		private readonly TimeSpan            m_Lifetime;
		private readonly NonReentrantActionExecutor m_ReleaseExpiredItemsExecutor;
		private readonly object              m_CaredForItemsLock = new object();
		
		private Timer                        m_ExpirationTimer;
		
		public TimeLimitedLifetimeContext(TimeSpan lifetime)
		{
			m_Lifetime = lifetime;
			m_ReleaseExpiredItemsExecutor = new NonReentrantActionExecutor(ReleaseExpiredItems);
		}
		
		public void AddItem(string tagName)
		{
			ExpirationTimeInfo info;
			
			lock(m_ActiveItemsLock)
			{
				// The timer lock is taken inside the active-items lock, which keeps the lock order
				// fixed.
				StartCaringForItems();
				
				if(!this.m_ActiveTags.TryGetValue(tagName, out info))
				{
					info = new ExpirationTimeInfo();
					this.m_ActiveTags.Add(tagName, info);
				}
				
				// Re-adding an existing tag only pushes its expiry forward. The info object is
				// shared with the dictionary, so no reinsertion is needed.
				info.ExpirationTime = this.GetExpirationTime();
			}
		}
		
		public void AddItems(IEnumerable<string> tagNames)
		{
			// The outer lock makes the whole batch atomic; Monitor locks are reentrant, so the
			// nested lock in AddItem does not block.
			lock(m_ActiveItemsLock)
			{
				foreach (var tn in tagNames)
				{
					this.AddItem(tn);
				}
			}
		}
		
		protected override void ItemsAccessed(IEnumerable<string> tagNames)
		{
			lock(m_ActiveItemsLock)
			{
				foreach (var tn in tagNames)
				{
					ExpirationTimeInfo info;
					// Unknown tags are ignored, so an access never adds a tag.
					if(this.m_ActiveTags.TryGetValue(tn, out info))
					{
						info.ExpirationTime = GetExpirationTime();
					}
				}
			}
		}
		
		private void StartCaringForItems()
		{
			lock(this.m_CaredForItemsLock)
			{
				if (this.m_ExpirationTimer == null)
				{
					this.m_ExpirationTimer = new Timer(HandleTimerElapsed, null, kTimerPeriodMilliseconds, kTimerPeriodMilliseconds);
				}
			}
		}
		
		private void StopCaringForItems()
		{
			lock(this.m_CaredForItemsLock)
			{
				if (this.m_ExpirationTimer != null)
				{
					// Scheduling is stopped before disposal, and the field is set to null so the
					// next AddItem creates a fresh timer.
					this.m_ExpirationTimer.Change(System.Threading.Timeout.Infinite, System.Threading.Timeout.Infinite);
					this.m_ExpirationTimer.Dispose();
					this.m_ExpirationTimer = null;
				}
			}
		}
		
		private DateTime GetExpirationTime()
		{
			return DateTime.UtcNow.Add(this.m_Lifetime);
		}
		
		private void HandleTimerElapsed(object state)
		{
			this.m_ReleaseExpiredItemsExecutor.Invoke();
		}
		
		private void ReleaseExpiredItems()
		{
			string[] keysToRemove;
			lock(this.m_ActiveItemsLock)
			{
				keysToRemove =
					(from kvp in this.m_ActiveTags
					 where kvp.Value.ExpirationTime <= DateTime.UtcNow
					 select kvp.Key).ToArray();
			}
			
			this.ReleaseItems(keysToRemove);
			
			// Once nothing remains, the timer is stopped so that idle contexts do not keep
			// sweeping.
			if(!HasAnyItems)
			{
				this.StopCaringForItems();
			}
		}
		
		protected override bool HasCaredForItems
		{
			get
			{
				lock(this.m_CaredForItemsLock)
				{
					return this.m_ExpirationTimer != null;
				}
			}
		}
		
		public void ReleaseAllItems()
		{
			base.ReleaseAllItems();
		}
	}
	
	/// <summary>
	/// A reference type, so expiry updates made through TryGetValue change the stored entry in
	/// place.
	/// </summary>
	public class ExpirationTimeInfo
	{
		private DateTime m_ExpirationTime;
		
		public DateTime ExpirationTime { get { return this.m_ExpirationTime; } set { this.m_ExpirationTime = value; } }
	}
}
