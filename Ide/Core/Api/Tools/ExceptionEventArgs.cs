using System;
using System.Diagnostics.CodeAnalysis;
using Core.Utilities.Assertion;

namespace Core.Api.Tools
{
	/// <summary>
	/// Class holding event args describing a situation involving an exception being thrown.
	/// </summary>
	public class ExceptionEventArgs : EventArgs
	{
		/// <summary>
		/// Gets the exception for which the event args are created.
		/// </summary>
		[SuppressMessage("Microsoft.Design", "CA1032:ImplementStandardExceptionConstructors")]
		public Exception Exception { get; private set; }

		/// <summary>
		/// Initializes a new instance of the <see cref="ExceptionEventArgs"/> class.
		/// </summary>
		/// <param name="exception">The exception.</param>
		public ExceptionEventArgs(Exception exception)
		{
			// Handlers read Exception without checking it, so a null exception is rejected here,
			// when the event args are created.
			Assert.IsNotNull(exception, "The value cannot be null");
			Exception = exception;
		}
	}
}
