/*
 * Looks up a manifest resource of the executing assembly whose name is the directory prefix plus
 * the filename, compared case-insensitively, and returns it as a StreamResource with a
 * Last-Modified header. The assembly file's last write time stands in as the timestamp of every
 * embedded file. It is read once and cached in a static field shared by all instances. A
 * conditional request whose If-Modified-Since is not older than that time gets NotModified instead
 * of the stream.
 */
using System;
using System.Linq;
using System.Reflection;
using Peldevio.ApplicationFramework.Common.Utilities;
using Core.Utilities.IO;
using Peldevio.ApplicationFramework.Tools.WebServer.WebFramework;
using Peldevio.ApplicationFramework.Tools.WebServer.WebFramework.Codecs;
using Peldevio.ApplicationFramework.Tools.WebServer.WebFramework.Host;
using Peldevio.ApplicationFramework.Tools.WebServer.WebFramework.Http;

namespace Peldevio.ApplicationFramework.Tools.WebServer.Website.Shared
{
	public class EmbeddedFileReader
	{
		private readonly FileHelperCF _fileHelper;
		private readonly IRequest _request;
		private readonly IResponse _response;
		/// <summary>
		/// Static, so the timestamp is read from disk once and then reused across all readers and
		/// requests.
		/// </summary>
		private static DateTime? _embeddedFileTimeStamp;

		private readonly string directoryName;

		public EmbeddedFileReader(IRequest request, IResponse response, string fileNamespace) : this(request, response, new FileHelperCF(), fileNamespace)
		{ }

		public EmbeddedFileReader(IRequest request, IResponse response, FileHelperCF fileHelper, string filesNamespace)
		{
			_fileHelper = fileHelper;
			_response = response;
			_request = request;
			directoryName = filesNamespace;
		}

		public virtual object Get(string filename)
		{
			var shortFilePath = directoryName + filename;
			var resource = Assembly.GetExecutingAssembly().GetManifestResourceNames().FirstOrDefault(name => name.Equals(shortFilePath, StringComparison.OrdinalIgnoreCase));

			if (resource == null)
			{
				return OperationResult.NotFound();
			}

			var embeddedFileTimeStamp = GetEmbeddedFileTimeStamp();
			if (!_request.IsModified(embeddedFileTimeStamp))
			{
				return OperationResult.NotModified();
			}

			// The "r" format writes the RFC 1123 form that IsModified later parses back from
			// If-Modified-Since.
			_response.AddHeader(HeaderNames.LastModified, embeddedFileTimeStamp.ToUniversalTime().ToString("r"));
			return new StreamResource(Assembly.GetExecutingAssembly().GetManifestResourceStream(resource), filename);
		}

		private DateTime GetEmbeddedFileTimeStamp()
		{
			// No need to check the file here every single time, assume it doesn't change programmatically
			if (_embeddedFileTimeStamp.HasValue)
			{
				return _embeddedFileTimeStamp.Value;
			}

			// Turns the assembly's CodeBase URI into a local file path for the timestamp lookup.
			var fileName = new Uri(Assembly.GetExecutingAssembly().GetName().CodeBase).LocalPath;
			// Milliseconds are dropped because the header has whole seconds: a stored 10:00:00.500
			// would stay greater than an echoed 10:00:00 and never give NotModified.
			_embeddedFileTimeStamp = _fileHelper.GetLastWriteTime(fileName).RemoveMilliseconds();
			return _embeddedFileTimeStamp.Value;
		}
	}
}
