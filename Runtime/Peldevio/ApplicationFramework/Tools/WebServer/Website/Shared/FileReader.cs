/*
 * Serves files from a website folder under the application's startup path. Paths outside that
 * folder and missing files both give NotFound. A current cached copy gives NotModified, and
 * otherwise the result is a FileResource with a Last-Modified header. HasFile applies the same
 * path and existence checks without reading any dates.
 */
using System;
using System.IO;
using Peldevio.ApplicationFramework.Common.Constants;
using Peldevio.ApplicationFramework.Common.Utilities;
using Core.Utilities.IO;
using Peldevio.ApplicationFramework.Tools.WebServer.WebFramework;
using Peldevio.ApplicationFramework.Tools.WebServer.WebFramework.Codecs;
using Peldevio.ApplicationFramework.Tools.WebServer.WebFramework.Host;
using Peldevio.ApplicationFramework.Tools.WebServer.WebFramework.Http;

namespace Peldevio.ApplicationFramework.Tools.WebServer.Website.Shared
{
	public class FileReader
	{
		private readonly IRequest _request;
		private readonly IResponse _response;
		private readonly FileHelperCF _fileHelper;
		private readonly string _directoryPath;

		public FileReader(IRequest request, IResponse response) : this(new FileHelperCF(), request, response)
		{
		}

		public FileReader(FileHelperCF fileHelper, IRequest request, IResponse response)
		{
			_fileHelper = fileHelper;
			_response = response;
			_request = request;
			// The root is StartupPath, then ApplicationPath, then WebSiteFolderName, and every
			// served path must lie under it.
			_directoryPath = Path.Combine(PeldevioApplication.StartupPath, WebServerConstants.ApplicationPath);
			_directoryPath = Path.Combine(_directoryPath, DirectoryConstants.WebSiteFolderName);
		}

		private DateTime GetFileLastWriteDate(string filePath)
		{
			// Whole seconds match the precision of the header that IsModified compares against.
			return _fileHelper.GetLastWriteTime(filePath).RemoveMilliseconds();
		}

		private bool HasNecessaryPermissions(string filePath)
		{
			// GetFullPath has already resolved ".." segments, so "../x" lands outside the root and
			// fails here. The added separator also turns away sibling folders whose names merely
			// begin with the root's name.
			if (!filePath.StartsWith(_directoryPath + Path.DirectorySeparatorChar))
			{
				return false;
			}

			if (!_fileHelper.Exists(filePath))
			{
				return false;
			}

			return true;
		}

		private string GetFullPath(string filename)
		{
			// A rooted filename makes Path.Combine return it unchanged, which leaves the prefix
			// test to decide.
			return Path.GetFullPath(Path.Combine(_directoryPath, filename));
		}

		public virtual object Get(string filename)
		{
			string filePath = GetFullPath(filename);

			if (!HasNecessaryPermissions(filePath))
			{
				return OperationResult.NotFound();
			}

			var lastWriteDate = GetFileLastWriteDate(filePath);
			if (!_request.IsModified(lastWriteDate))
			{
				return OperationResult.NotModified();
			}

			_response.AddHeader(HeaderNames.LastModified, lastWriteDate.ToUniversalTime().ToString("r"));
			return new FileResource(filePath);
		}

		public virtual bool HasFile(string filename)
		{
			string filePath = GetFullPath(filename);

			return HasNecessaryPermissions(filePath);
		}
	}
}
