/*
 * A mutable pair of a log message and its level, with an empty constructor as well.
 */
namespace Peldevio.ApplicationFramework.Tools.ImportExport
{
	public class LogItem
	{
		public string Message;
		public LogLevel LogLevel;

		public LogItem()
		{
		}

		public LogItem(string message, LogLevel logLevel)
		{
			this.Message = message;
			this.LogLevel = logLevel;
		}
	}
}
