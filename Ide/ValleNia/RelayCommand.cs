/*
 * Wraps delegates as an ICommand. Execute forwards its parameter, CanExecute returns true when no
 * predicate was given, and CanExecuteChanged hooks WPF's CommandManager.RequerySuggested, so bound
 * controls re-query whenever WPF suggests it.
 */
using System;
using System.Windows.Input;

namespace ValleNia
{
	public class RelayCommand : ICommand
	{
		readonly Action<object> m_Execute;
		readonly Predicate<object> m_CanExecute;

		public RelayCommand(Action<object> execute, Predicate<object> canExecute = null)
		{
			m_Execute = execute;
			m_CanExecute = canExecute;
		}

		public event EventHandler CanExecuteChanged
		{
			add { CommandManager.RequerySuggested += value; }
			remove { CommandManager.RequerySuggested -= value; }
		}

		public void Execute(object parameter)
		{
			m_Execute(parameter);
		}

		public bool CanExecute(object parameter)
		{
			return m_CanExecute == null || m_CanExecute(parameter);
		}
	}
}
