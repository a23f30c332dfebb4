using System;
using Transfer;

namespace TransferGUI.Models
{
	/// <summary>
	///     A log item, i.e. a text line which is written to the log output control.
	/// </summary>
	public class LogItem
	{
		/// <summary>
		/// Time the line was written to the log output control.
		/// </summary>
		public DateTime TimeStamp { get; set; }
		public string Message { get; set; }
		/// <summary>
		/// The transfer status decides how the line is shown.
		/// </summary>
		public TransferStatus LogItemType { get; set; }
	}
}
