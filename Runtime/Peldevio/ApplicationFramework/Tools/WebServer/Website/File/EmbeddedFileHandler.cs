/*
 * Serves files embedded in the assembly by passing each filename to an EmbeddedFileReader whose
 * resource names start with "Website/".
 */
using Peldevio.ApplicationFramework.Tools.WebServer.WebFramework.Host;
using Peldevio.ApplicationFramework.Tools.WebServer.Website.Shared;

namespace Peldevio.ApplicationFramework.Tools.WebServer.Website.File
{
	public class EmbeddedFileHandler
	{
		private readonly EmbeddedFileReader _embeddedFileReader;

		public EmbeddedFileHandler(IRequest request, IResponse response)
		{
			_embeddedFileReader = new EmbeddedFileReader(request, response, "Website/");
		}

		public object Get(string filename)
		{
			return _embeddedFileReader.Get(filename);
		}
	}
}
