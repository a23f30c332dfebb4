using System.IO;

namespace System.Xml.Linq
{
    /// <summary>
    /// Saving a document so that readers never see a half-written file.
    /// </summary>
    public static class XDocumentExtensions
    {
        /// <summary>
        /// Writes the document to a temporary file beside <paramref name="path"/> and then puts it in
        /// the place of the file there (or moves it there when there is none).
        /// </summary>
        public static void SaveAtomic(this XDocument document, string path, SaveOptions options)
        {
            var temporaryPath = path + ".tmp";
            document.Save(temporaryPath, options);
            if (File.Exists(path))
            {
                File.Replace(temporaryPath, path, null);
            }
            else
            {
                File.Move(temporaryPath, path);
            }
        }
    }
}
