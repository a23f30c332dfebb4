/*
 * Serves files from the on-disk website folder through a FileReader.
 */
using Peldevio.ApplicationFramework.Tools.WebServer.WebFramework.Host;
using Peldevio.ApplicationFramework.Tools.WebServer.Website.Shared;

namespace Peldevio.ApplicationFramework.Tools.WebServer.Website.File
{
	public class FileHandler
	{
		private readonly FileReader _fileReader;

		public FileHandler(IRequest request, IResponse response)
		{
			_fileReader = new FileReader(request, response);
		}

		public object Get()
		{
			// A request with no filename gets index.html as the default document.
			return _fileReader.Get("index.html");
		}

		public object Get(string filename)
		{
			return _fileReader.Get(filename);
		}
	}
}
