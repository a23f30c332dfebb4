using System.IO;

namespace Peldevio.ApplicationFramework.Tools.WebServer.WebFramework.Codecs
{
    public class StreamResource
    {
        #region Private Variables
        private Stream stream;
        private string filename;
        #endregion Private Variables

        #region Public Properties

        /// <summary>
        /// The stream to transfer over the webserver.  The stream will be entirely expanded, 
        /// (non-chunked) so very large streams will not work.
        /// </summary>
        public Stream Stream
        {
            get { return stream; }
            private set { stream = value; }
        }

        /// <summary>
        /// The filename to transfer over the webserver.
        /// </summary>
        public string FileName
        {
            get { return filename; }
            set { filename = value; }
        }
        #endregion Public Properties

        public StreamResource(Stream stream, string filename)
        {
            Stream = stream;
            FileName = filename;
        }
    }
}
