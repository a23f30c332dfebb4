/*
 * Maps a file name to a MIME type by its extension using a fixed table, and falls back to
 * application/octet-stream when the name has no extension or the extension is not in the table.
 */
using System.Collections.Specialized;
using System.IO;

namespace Peldevio.ApplicationFramework.Tools.WebServer.WebFramework.Codecs
{
    public class MimeTypes
    {
        private const string OctetStream = "application/octet-stream";

        /// <summary>
        /// StringDictionary keys are case-insensitive, so .JPG and .jpg both map to image/jpeg.
        /// Keys carry the leading dot because Path.GetExtension returns it.
        /// </summary>
        private static readonly StringDictionary mimeTypes = new StringDictionary()
                                                                 {
                                                                     {".htm", "text/html"},
                                                                     {".html", "text/html"},
                                                                     {".jpg", "image/jpeg"},
                                                                     {".jpeg", "image/jpeg"},
                                                                     {".gif", "image/gif"},
                                                                     {".swf", "application/x-shockwave-flash"},
                                                                     {".js", "text/javascript"},
                                                                     {".css", "text/css"},
                                                                     {".xml", "text/xml"},
                                                                     {".ico", "image/x-icon"}
                                                                 };


        public static string FindMimeType(string filename)
        {
            // Path.HasExtension is false for a name like readme, or like archive. with a trailing
            // dot, so these go straight to the fallback.
            if (!Path.HasExtension(filename))
            {
                return OctetStream;
            }

            // Only the last extension counts: photo.tar.gz gives .gz, which is not listed, so the
            // result is application/octet-stream, while photo.JPG gives .JPG and then image/jpeg.
            string extension = Path.GetExtension(filename);
            if (!mimeTypes.ContainsKey(extension))
            {
                return OctetStream;
            }

            return mimeTypes[extension];
        }
    }
}
