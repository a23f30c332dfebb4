/*
 * Holds the path of a file to serve, set once by the constructor; ApplicationOctetStreamWriter
 * reads it to pick the MIME type, get the size and open the file.
 */
namespace Peldevio.ApplicationFramework.Tools.WebServer.WebFramework.Codecs
{
    public class FileResource
    {
        #region Private Variables
        private string filePath;
        #endregion Private Variables

        #region Public Properties
        public string FilePath
        {
            get { return this.filePath; }
            private set { this.filePath = value; }
        }
        #endregion Public Properties

        public FileResource(string filePath)
        {
            FilePath = filePath;
        }
    }
}
