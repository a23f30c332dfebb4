/*
 * Plain data holder pairing an HTTP status code with a message; the constructor sets both, and
 * they stay settable afterward.
 */
namespace Peldevio.ApplicationFramework.Tools.WebServer.WebFramework.Codecs
{
	public class ErrorPage
	{
		int code;
		string message;

		public ErrorPage(int httpCode, string message)
		{
			this.Code = httpCode;
			this.Message = message;
		}

		public int Code
		{
			get
			{
				return code;
			}
			set
			{
				code = value;
			}
		}
		public string Message
		{
			get
			{
				return message;
			}
			set
			{
				message = value;
			}
		}
	}
}
