/*
 * Wraps a pair of delegates as a WPF ICommand. Executability is re-queried through
 * CommandManager's global RequerySuggested event, not through an event of this command's own.
 */
using System;
using System.Windows.Input;

internal class RelayCommand : ICommand
{
	private readonly Action<object> m_Execute;

	private readonly Predicate<object> m_CanExecute;

	public RelayCommand(Action<object> execute, Predicate<object> canExecute = null)
	{
		m_Execute = execute;
		m_CanExecute = canExecute;
	}

	public bool CanExecute(object parameter)
	{
		// Without a predicate the command is always executable.
		if (m_CanExecute != null)
		{
			return m_CanExecute(parameter);
		}
		return true;
	}

	public void Execute(object parameter)
	{
		m_Execute(parameter);
	}

	public event EventHandler CanExecuteChanged
	{
		add
		{
			CommandManager.RequerySuggested += value;
		}
		remove
		{
			CommandManager.RequerySuggested -= value;
		}
	}

	/// <summary>
	/// Makes WPF re-query CanExecute for every command, not just this one.
	/// </summary>
	public void RaiseCanExecuteChanged()
	{
		CommandManager.InvalidateRequerySuggested();
	}
}
