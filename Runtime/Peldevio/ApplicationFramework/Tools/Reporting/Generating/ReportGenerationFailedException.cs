/*
 * Exception for a failed report generation, keeping the underlying cause as its inner exception.
 */
using System;

namespace Peldevio.ApplicationFramework.Tools.Reporting.Generating
{
	public class ReportGenerationFailedException : Exception
	{
		public ReportGenerationFailedException(string message, Exception ex) : base(message, ex) { }
	}

}
