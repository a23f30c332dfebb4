/*
 * Thrown from a task's action to end it as Canceled, not Faulted.
 */
using System;

namespace Peldevio.ApplicationFramework.Common.Utilities.Threading
{
	public class TaskCanceledException : Exception
	{
		public TaskCanceledException(string message)
			: base(message)
		{
		}
	}
}
