/*
 * Decides from the If-Modified-Since header whether content last written at lastWrite is newer
 * than the client's cached copy.
 */
using System;
using Peldevio.ApplicationFramework.Tools.WebServer.WebFramework.Http;

namespace Peldevio.ApplicationFramework.Tools.WebServer.WebFramework
{
	public static class IRequestExtensions
	{
		public static bool IsModified(this Host.IRequest request, DateTime lastWrite)
		{
			var etag = request.GetHeader(HeaderNames.IfModifiedSince);
			// With no header, MinValue makes any real timestamp count as modified.
			var modifiedSince = DateTime.MinValue;

			if (etag != null)
			{
				modifiedSince = DateTime.Parse(etag);
			}

			return (lastWrite.ToUniversalTime() > modifiedSince.ToUniversalTime());
		}
	}
}
