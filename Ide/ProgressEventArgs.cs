/*
 * Event data carrying a percentage and a message for progress reports.
 */
using System;

internal class ProgressEventArgs : EventArgs
{
	public int Percentage { get; set; }
	public string Message { get; set; }
}
