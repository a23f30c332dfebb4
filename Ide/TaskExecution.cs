/*
 * Wraps a Task<T> so bound UI can follow its outcome through properties. The constructor stores
 * the task and, if it is still running, starts WatchTaskAsync. That method awaits the task and
 * then raises PropertyChanged for names looked up from StringTable, choosing the set by whether
 * the task was canceled, faulted or succeeded. Property values are always read live from the task,
 * so the notifications only tell listeners when to read them again.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

internal class TaskExecution<T> : INotifyPropertyChanged
{
	private Task<T> m_Task;

	private Task m_TaskCompletion;

	public event PropertyChangedEventHandler PropertyChanged;

	public TaskExecution(Task<T> task)
	{
		Task = task;
		if (!Task.IsCompleted)
		{
			// An already completed task gets no watcher, so TaskCompletion stays null and no later
			// notifications are raised.
			TaskCompletion = WatchTaskAsync(Task);
		}
	}

	private async Task WatchTaskAsync(Task task)
	{
		// Exceptions and cancellation are swallowed so the notifications below still run on every
		// outcome.
		try
		{
			await Task;
		}
		catch
		{
			// The outcome is read from Task below.
		}
		// The handler is copied once, so every notification goes to the same subscriber list even
		// if subscriptions change in between.
		PropertyChangedEventHandler propertyChanged = PropertyChanged;
		propertyChanged?.Invoke(this, new PropertyChangedEventArgs(StringTable.Lookup(40283)));
		propertyChanged?.Invoke(this, new PropertyChangedEventArgs(StringTable.Lookup(40256)));
		propertyChanged?.Invoke(this, new PropertyChangedEventArgs(StringTable.Lookup(40268)));
		if (Task.IsCanceled)
		{
			propertyChanged?.Invoke(this, new PropertyChangedEventArgs(StringTable.Lookup(40317)));
		}
		else if (Task.IsFaulted)
		{
			propertyChanged?.Invoke(this, new PropertyChangedEventArgs(StringTable.Lookup(40294)));
			propertyChanged?.Invoke(this, new PropertyChangedEventArgs(StringTable.Lookup(40336)));
			propertyChanged?.Invoke(this, new PropertyChangedEventArgs(StringTable.Lookup(40346)));
			propertyChanged?.Invoke(this, new PropertyChangedEventArgs(StringTable.Lookup(40331)));
		}
		else
		{
			propertyChanged?.Invoke(this, new PropertyChangedEventArgs(StringTable.Lookup(40374)));
			propertyChanged?.Invoke(this, new PropertyChangedEventArgs(StringTable.Lookup(40366)));
		}
	}

	protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
	{
		PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
	}

	public Task<T> Task
	{
		get
		{
			return m_Task;
		}
		private set
		{
			// Setting the same task again raises nothing.
			if (Equals(m_Task, value))
			{
				return;
			}
			m_Task = value;
			OnPropertyChanged(StringTable.Lookup(40135));
			OnPropertyChanged(StringTable.Lookup(40140));
			OnPropertyChanged(StringTable.Lookup(40169));
			OnPropertyChanged(StringTable.Lookup(40172));
			OnPropertyChanged(StringTable.Lookup(40189));
			OnPropertyChanged(StringTable.Lookup(40196));
			OnPropertyChanged(StringTable.Lookup(40245));
			OnPropertyChanged(StringTable.Lookup(40255));
		}
	}

	public T Result
	{
		get
		{
			// Faulted, canceled or unfinished tasks yield default(T) rather than throwing or
			// blocking on Task.Result.
			if (Task.Status == TaskStatus.RanToCompletion)
			{
				return Task.Result;
			}
			return default(T);
		}
	}

	public bool IsCompleded => Task.IsCompleted;

	public bool IsNotCompleted => !Task.IsCompleted;

	public bool IsSuccessfullyCompleted => Task.Status == TaskStatus.RanToCompletion;

	public AggregateException Exception => Task.Exception;

	/// <summary>
	/// Null unless the task faulted; otherwise it is the first exception wrapped in the
	/// AggregateException.
	/// </summary>
	public Exception InnerException => Exception?.InnerException;

	public string ErrorMessage => InnerException?.Message;

	public Task TaskCompletion
	{
		get
		{
			return m_TaskCompletion;
		}
		private set
		{
			if (Equals(m_TaskCompletion, value))
			{
				return;
			}
			m_TaskCompletion = value;
			OnPropertyChanged(StringTable.Lookup(40234));
		}
	}
}
