/*
 * Gives each owner id one entered scope at a time. A Scope enters only if ScopeRegistry marks its
 * owner free, then runs the entered callback and notifies matching observers. A one-shot timer
 * disposes it after the timeout. Dispose and the timer both go through a lazily created OnceRunner
 * wrapping DisposeScope, which stops the timer, runs the exit callback and observers, and then
 * frees the owner id. Every scope from this service reads the same observer list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using Storage.Threading;
using Core.Utilities.Assertion;

internal sealed class ScopeService : IScopeService
{
	private readonly IList<IScopeObserver> m_Observers;

	public ScopeService() 
	{
		this.m_Observers = new List<IScopeObserver>();
	}

	public IDisposable RequestScope(string scopeId, string ownerId, Action scopeEntered = null, Action scopeExited = null, int timeoutInMilliseconds = 10000)
	{
		return new Scope(scopeId, ownerId, this.m_Observers, timeoutInMilliseconds, scopeEntered, scopeExited);
	}

	bool IScopeService.RegisterObserver(IScopeObserver observer)
	{
		// A duplicate has the same Id and the same ScopeId; it is not added, and false is
		// returned.
		if (!this.m_Observers.Any(item => item.Id == observer.Id && item.ScopeId == observer.ScopeId))
		{
			this.m_Observers.Add(observer);
			return true;
		}

		return false;
	}

	private sealed class Scope : IDisposable
	{
		private readonly string m_ScopeId;
		private readonly string m_OwnerId;
		private readonly IEnumerable<IScopeObserver> m_Observers;
		private readonly Action ScopeEntered;
		private readonly Action ScopeExited;
		private readonly bool m_IsEntered;
		private readonly Timer m_WatchdogTimer;
		private readonly LazyValue<OnceRunner> m_WatchdogHandle;

		[SuppressMessage("Microsoft.Naming", "CA2204:Literals should be spelled correctly", MessageId = "ScopeId")]
		[SuppressMessage("Microsoft.Naming", "CA2204:Literals should be spelled correctly", MessageId = "OwnerId")]
		public Scope(string scopeId, string ownerId, IEnumerable<IScopeObserver> observers, int timeoutInMilliseconds, Action scopeEntered, Action scopeExited)
		{
			Assert.IsNotNullOrEmpty(scopeId, "ScopeId");
			Assert.IsNotNullOrEmpty(ownerId, "OwnerId");

			// If the owner already holds an entered scope, the constructor returns early, so
			// m_IsEntered stays false, no timer starts, and Dispose does nothing.
			if (!Scope.TryBeginScope(ownerId))
			{
				return;
			}

			// The Infinite period makes the timer fire once, so the default of 10000 ms ends an
			// undisposed scope after ten seconds.
			this.m_WatchdogTimer = new Timer(this.TimerTick, null,
				timeoutInMilliseconds, Timeout.Infinite);

			this.m_IsEntered = true;
			this.m_ScopeId = scopeId;
			this.m_OwnerId = ownerId;
			this.m_Observers = observers;
			this.ScopeEntered = scopeEntered;
			this.ScopeExited = scopeExited;

			this.m_WatchdogHandle = new LazyValue<OnceRunner>(this.CreateWatchdog);

			this.TryExecuteDelegate();
		}

		[SuppressMessage("Microsoft.Usage", "CA2213:DisposableFieldsShouldBeDisposed", MessageId = "m_WatchdogTimer")]
		public void Dispose()
		{
			if (this.m_WatchdogHandle != null && this.m_WatchdogHandle.Value != null)
			{
				this.m_WatchdogHandle.Value.TryRun();
			}
		}

		private static bool TryBeginScope(string ownerId)
		{
			return ScopeRegistry.TryRegister(ownerId);
		}

		private void TimerTick(object state)
		{
			this.Dispose();
		}

		private void TryExecuteDelegate()
		{
			if (this.ScopeEntered != null)
			{
				this.ScopeEntered();
			}

			// Observers whose Id equals this scope id are skipped.
			this.NotifyObservers(o => o.OnScopeEntered(), o => o.Id != this.m_ScopeId);
		}

		private void TryExecuteFinalDelegate()
		{
			if (this.ScopeExited != null)
			{
				this.ScopeExited();
			}

			this.NotifyObservers(o => o.OnScopeExited(), o => o.Id != this.m_ScopeId);
		}

		private void NotifyObservers(Action<IScopeObserver> action, Func<IScopeObserver, bool> criteria)
		{
			// ToArray takes a snapshot, so the callbacks run over a fixed set even if the shared
			// list grows meanwhile.
			var observers = this.m_Observers.Where(o => criteria(o) && o.ScopeId == this.m_OwnerId).ToArray();

			foreach (var observer in observers)
			{
				action(observer);
			}
		}

		private void ExitScope()
		{
			ScopeRegistry.Unregister(this.m_OwnerId);
		}

		private void DisposeScope()
		{
			if (this.m_WatchdogTimer != null)
			{
				this.m_WatchdogTimer.Dispose();
			}

			if (this.m_IsEntered)
			{
				// The finally block releases the owner id even if the exit callback or an observer
				// throws, so later scopes for that owner can still enter.
				try
				{
					this.TryExecuteFinalDelegate();
				}
				finally
				{
					this.ExitScope();
				}
			}
		}

		private OnceRunner CreateWatchdog()
		{
			return new OnceRunner(this.DisposeScope);
		}
	}

	private static class ScopeRegistry
	{
		private static readonly IDictionary<string, bool> scopes = new Dictionary<string, bool>();
		private readonly static object sync = new object();

		public static bool TryRegister(string ownerId)
		{
			lock (sync)
			{
				// Entries are never removed; Unregister sets the value to false, and a false entry
				// is taken again by setting it back to true.
				if (!scopes.ContainsKey(ownerId))
				{
					scopes.Add(ownerId, true);
					return true;
				}

				if (scopes[ownerId])
				{
					return false;
				}

				scopes[ownerId] = true;
			}

			return true;
		}

		public static void Unregister(string ownerId)
		{
			lock (sync)
			{
				if (scopes.ContainsKey(ownerId))
				{
					scopes[ownerId] = false;
				}
			}
		}
	}
}
