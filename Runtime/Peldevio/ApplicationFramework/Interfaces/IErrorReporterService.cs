/*
 * Reports errors, given as an exception or as text, and shows them, either in separate calls or in
 * one combined call.
 */
using System;

namespace Peldevio.ApplicationFramework.Interfaces
{
	public interface IErrorReporterService
	{
		bool ErrorReported { get; }

    void Report( Exception exception );
    void Report(string error);
    void Show();
    void ReportAndShow(Exception exception);
    void ReportAndShow(Exception exception, string userFriendlyErrorMessage);
    void ReportAndShow(string error);
	}
}
