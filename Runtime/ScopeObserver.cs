/*
 * Adapts two delegates to IScopeObserver so that a scope service can tell a caller when a scope is
 * entered and exited; the explicit interface members report the stored identifiers and run the
 * matching delegate.
 */
using System;

using Storage;
using Storage.Threading;
using Core.Utilities.Assertion;

/// <summary>
/// This is an article on WPF Dispatchers that illustrates some of the issues: 
/// http://msdn.microsoft.com/en-us/magazine/cc163328.aspx#S6
/// </summary>
internal sealed class ScopeObserver : IScopeObserver
{
	private readonly System.Action onEnter;
	private readonly System.Action onExit;
	private readonly string id;
	private readonly string threadName;

	public ScopeObserver(string name, string id, 
		Action onEnter, Action onExit)
	{
		Assert.IsNotNullOrEmpty(name, GUID.Resources.Message_ProgrammingMistake);

		#region Preconditions
		Assert.IsNotNull(id, GUID.Resources.Message_ProgrammingMistake);
		Assert.IsNotNull(onEnter, GUID.Resources.Message_ProgrammingMistake);
		#endregion

		this.onEnter = onEnter;
		this.onExit = onExit;
		// The name argument is reported as Id and the id argument as ScopeId, so ActionConsumer's
		// consumer name becomes the Id.
		this.id = name;
		this.threadName = id;
	}

	#region IScopeNotifyCompletion Members
	string IScopeObserver.Id
	{
		get { return id; }
	}

	string IScopeObserver.ScopeId
	{
		get { return threadName; }
	}

	void IScopeObserver.OnScopeEntered()
	{
		onEnter.Invoke();
	}

	void IScopeObserver.OnScopeExited()
	{
		onExit.Invoke();
	}
	#endregion
}
