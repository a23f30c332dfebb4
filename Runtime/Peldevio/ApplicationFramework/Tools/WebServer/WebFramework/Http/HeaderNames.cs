/*
 * Names of HTTP headers exposed as static get-only properties, so callers share one spelling of
 * each header instead of repeating literals.
 */
namespace Peldevio.ApplicationFramework.Tools.WebServer.WebFramework.Http
{
	/// <summary>
	/// Provides shortcuts for commonly used http headers
	/// </summary>
	public class HeaderNames
	{
		/// <summary>
		/// Each getter returns a literal, so reads keep no state and never vary.
		/// </summary>
		public static string ContentType { get { return "Content-Type"; } }

		public static string ContentLength { get { return "Content-Length"; } }

		public static string AcceptType { get { return "Accept"; } }

		public static string LastModified { get { return "Last-Modified"; } }

		public static string IfModifiedSince { get { return "If-Modified-Since"; } }

		public static string Cookie { get { return "Cookie"; } }

		public static string SetCookie { get { return "Set-Cookie"; } }

		public static string Location { get { return "Location"; } }
	}
}
