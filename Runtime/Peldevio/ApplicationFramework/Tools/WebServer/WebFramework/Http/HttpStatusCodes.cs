/*
 * Numeric HTTP status codes exposed as static get-only properties for use wherever a response code
 * is set.
 */
namespace Peldevio.ApplicationFramework.Tools.WebServer.WebFramework.Http
{
	public class HttpStatusCodes
	{ 
		public static int Ok{ get{ return 200; } } 

		public static int NotModified{ get{ return 304; } } 

		public static int BadRequest{ get{ return 400; } } 

		public static int AuthorizationRequired{ get{ return 401; } } 

		public static int Forbidden{ get{ return 403; } } 

		/// <summary>
		/// Returns 404, which HTTP defines as Not Found.
		/// </summary>
		public static int FileNotFound{ get{ return 404; } } 

		public static int NotAcceptable{ get{ return 406; } } 

		public static int InternalServerError{ get{ return 500; } } 

		public static int ServiceUnavailable{ get{ return 503; } } 
	}
}
