using System;

/// <summary>
///     An exception raised while reading the culture resources.
/// </summary>
internal class FormattedException : Exception
{
	/// <summary>
	/// The message is put into a fixed template about reading the culture resources.
	/// </summary>
	public FormattedException(string message, Exception inner = null)
		: base(string.Format(ExceptionMessage, message), inner) { }

	private static string ExceptionMessage = "A problem occured while trying to read the culture resources. \nMessage: ({0})";
}
