/*
 * Wraps an asynchronous delegate as a WPF command and pairs it with a second command that cancels
 * the running call. ExecuteAsync arms the canceller, runs PreAction, starts the delegate with the
 * canceller's current token, awaits the result, runs PostAction and then disarms the canceller.
 * Both commands signal state changes through CommandManager requery so bound controls re-check
 * CanExecute.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Peldevio.ApplicationFramework.Interfaces;
internal class AsyncCommand<T0> : IAsyncCommand, ICommand
{
	/// <summary>
	/// Receives the command parameter and the cancellation token; its task is wrapped in a
	/// TaskExecution on each run.
	/// </summary>
	private readonly Func<object, CancellationToken, Task<T0>> m_Command;
	private readonly Predicate<object> m_CanExectute;
	private readonly CancelAsyncCommand m_CancelAsyncCommand;
	private TaskExecution<T0> m_Execution;
	public AsyncCommand(Func<object, CancellationToken, Task<T0>> command, Predicate<object> canExectute = null)
	{
		m_Command = command;
		m_CanExectute = canExectute;
		m_CancelAsyncCommand = new CancelAsyncCommand();
	}
	private static void RaiseCanExecuteChanged()
	{
		System.Windows.Input.CommandManager.InvalidateRequerySuggested();
	}
	/// <summary>
	/// Before any run, the optional predicate decides, or true when none was given; once a run
	/// exists the predicate is no longer consulted and the execution's completion flag decides,
	/// which blocks re-entry while a run is pending.
	/// </summary>
	public virtual bool CanExecute(object parameter)
	{
		TaskExecution<T0> execution = Execution;
		if (execution == null)
		{
			Predicate<object> canExectute = m_CanExectute;
			if (canExectute != null)
			{
				return canExectute(parameter);
			}
			return true;
		}
		return execution.IsCompleded;
	}
	public async void Execute(object parameter)
	{
		await ExecuteAsync(parameter);
	}
	public event System.EventHandler CanExecuteChanged
	{
		add
		{
			System.Windows.Input.CommandManager.RequerySuggested += value;
		}
		remove
		{
			System.Windows.Input.CommandManager.RequerySuggested -= value;
		}
	}
	public async Task ExecuteAsync(object parameter)
	{
		// Must precede the delegate call so a source cancelled in an earlier run is replaced and
		// the token passed below starts uncancelled.
		m_CancelAsyncCommand.BeginExecution();
		System.Action<object> preAction = PreAction;
		if (preAction != null)
		{
			preAction(parameter);
		}
		m_Execution = new TaskExecution<T0>(m_Command(parameter, m_CancelAsyncCommand.Token));
		// Requery right after storing the execution so CanExecute now sees the pending run.
		RaiseCanExecuteChanged();
		if (Execution.TaskCompletion != null)
		{
			await Execution.TaskCompletion;
		}
		System.Action<object> postAction = PostAction;
		if (postAction != null)
		{
			postAction(parameter);
		}
		m_CancelAsyncCommand.EndExecution();
		RaiseCanExecuteChanged();
	}
	public ICommand CancelCommand
	{
		get
		{
			return m_CancelAsyncCommand;
		}
	}
	public TaskExecution<T0> Execution
	{
		get
		{
			return m_Execution;
		}
	}
	public System.Action<object> PreAction { get; set; }
	public System.Action<object> PostAction { get; set; }
}
internal class CancelAsyncCommand : ICommand
{
	private CancellationTokenSource m_CancellationTokenSource = new CancellationTokenSource();

	private bool m_CommandExecuting;
	public void BeginExecution()
	{
		m_CommandExecuting = true;
		if (!m_CancellationTokenSource.IsCancellationRequested)
		{
			RaiseCanExecuteChanged();
			return;
		}
		// A cancelled source cannot be reset, so a fresh one is created for the next run.
		m_CancellationTokenSource = new CancellationTokenSource();
		RaiseCanExecuteChanged();
	}
	public void EndExecution()
	{
		m_CommandExecuting = false;
		RaiseCanExecuteChanged();
	}
	private void RaiseCanExecuteChanged()
	{
		System.Windows.Input.CommandManager.InvalidateRequerySuggested();
		OnCanExecuteChanged();
	}
	/// <summary>
	/// Enabled only between BeginExecution and EndExecution, and only until cancel has been
	/// requested once.
	/// </summary>
	bool System.Windows.Input.ICommand.CanExecute(object _)
	{
		if (m_CommandExecuting)
		{
			return !m_CancellationTokenSource.IsCancellationRequested;
		}
		return false;
	}
	void System.Windows.Input.ICommand.Execute(object _)
	{
		CancellationTokenSource b = m_CancellationTokenSource;
		if (b == null)
		{
			return;
		}
		b.Cancel();
		RaiseCanExecuteChanged();
	}
	/// <summary>
	/// Consumers are notified through this event whenever the command state changes.
	/// </summary>
	public event System.EventHandler CanExecuteChanged;
	private void OnCanExecuteChanged()
	{
		System.EventHandler handler = CanExecuteChanged;
		if (handler == null)
		{
			return;
		}
		handler(this, new System.EventArgs());
	}
	public System.Threading.CancellationToken Token
	{
		get
		{
			return m_CancellationTokenSource.Token;
		}
	}
}
