/*
 * Flattens an exception and its inner exceptions into one "TypeName: message" line each, outermost
 * first; a null exception gives an empty string.
 */
using System.Collections.Generic;


namespace System
{
	public static class ExceptionExtensions
	{
		public static string GetNestedMessageTexts(this Exception ex)
		{
			var messages = new List<string>();

			while (ex != null)
			{
				messages.Add(ex.GetType().FullName + @": " + ex.Message);
				ex = ex.InnerException;
			}

			return String.Join(Environment.NewLine, messages);
		}
	}
}
