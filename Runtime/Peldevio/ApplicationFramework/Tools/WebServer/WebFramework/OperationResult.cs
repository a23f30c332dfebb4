/*
 * Carries the outcome of a web operation as an HTTP status code, a message and an optional
 * payload, and is built only through its static factory methods. Error outcomes wrap an ErrorPage
 * as the payload and take their code and message from it. Ok carries the caller's object, and
 * Found carries no payload.
 */
using Peldevio.ApplicationFramework.Tools.WebServer.WebFramework.Codecs;
using Peldevio.ApplicationFramework.Tools.WebServer.WebFramework.Http;

namespace Peldevio.ApplicationFramework.Tools.WebServer.WebFramework
{
	public class OperationResult
	{
		/// <summary>
		/// These three are set only by the private constructors, so an instance does not change
		/// after creation.
		/// </summary>
		public int HttpStatusCode { get; private set; }
		public string Message { get; private set; }
		public object Result { get; private set; }

		private OperationResult(int statusCode, string message)
		{
			HttpStatusCode = statusCode;
			Message = message;
		}

		/// <summary>
		/// Taking code and message from the page keeps them equal to what the payload itself
		/// reports.
		/// </summary>
		private OperationResult(ErrorPage errorPage)
		{
			HttpStatusCode = errorPage.Code;
			Message = errorPage.Message;
			Result = errorPage;
		}

		/// <summary>
		/// Chains to the two-argument constructor for code and message, then sets the payload.
		/// </summary>
		private OperationResult(int statusCode, string message, object result) : this(statusCode, message)
		{
			Result = result;
		}

		public static OperationResult NotFound()
		{
			return new OperationResult(new ErrorPage(HttpStatusCodes.FileNotFound, "NOT FOUND"));
		}

		public static OperationResult BadRequest()
		{
			return new OperationResult(new ErrorPage(HttpStatusCodes.BadRequest, "BAD REQUEST"));
		}

		public static OperationResult NotModified()
		{
			return new OperationResult(new ErrorPage(HttpStatusCodes.NotModified, "NOT MODIFIED"));
		}

		public static OperationResult NotAuthorized()
		{
			return new OperationResult(new ErrorPage(HttpStatusCodes.AuthorizationRequired, "UNAUTHORIZED"));
		}

		public static OperationResult Ok(object result)
		{
			return new OperationResult(HttpStatusCodes.Ok, "OK", result);
		}

		public static OperationResult NotAcceptable()
		{
			return new OperationResult(new ErrorPage(HttpStatusCodes.NotAcceptable, "NOT ACCEPTABLE"));
		}

		public static OperationResult ServiceUnavailable()
		{
			return new OperationResult(new ErrorPage(HttpStatusCodes.ServiceUnavailable, "SERVICE UNAVAILABLE"));
		}

		/// <summary>
		/// Uses the literal 302 rather than a named code, and leaves Result null.
		/// </summary>
		public static OperationResult Found()
		{
			return new OperationResult(302, "FOUND");
		}

		public static OperationResult Forbidden()
		{
			return new OperationResult(new ErrorPage(HttpStatusCodes.Forbidden, "FORBIDDEN"));
		}
	}
}
