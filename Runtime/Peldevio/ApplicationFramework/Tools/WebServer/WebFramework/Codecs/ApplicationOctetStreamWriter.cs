/*
 * Turns a handler result that is a FileResource or a StreamResource into a response body, taking
 * Content-Type from the name's extension and Content-Length from the file size or the stream
 * length. WriteTo picks the path by the result's runtime type. Both paths end in
 * ConfigureResponse, which adds the two headers and hands the open stream to the response as
 * StreamContent. Files are sized and opened through a FileHelperCF, which the second constructor
 * lets callers supply.
 */
using System;
using System.IO;
using Peldevio.ApplicationFramework.Common.Utilities;
using Core.Utilities.IO;
using Peldevio.ApplicationFramework.Tools.WebServer.WebFramework.Host;
using Peldevio.ApplicationFramework.Tools.WebServer.WebFramework.Http;

namespace Peldevio.ApplicationFramework.Tools.WebServer.WebFramework.Codecs
{
    public class ApplicationOctetStreamWriter : IMediaTypeWriter
    {
        private readonly FileHelperCF fileHelper;

        public ApplicationOctetStreamWriter()
            : this(new FileHelperCF())
        {
           
        }

        public ApplicationOctetStreamWriter(FileHelperCF fileHelper)
        {
            this.fileHelper = fileHelper;
        }

        public Type[] SupportedTypes
        {
            get { return new[] { typeof(FileResource), typeof(StreamResource) }; }
        }

        public MediaType[] SupportedMediaType
        {
            // These are the advertised media types only: the Content-Type actually sent comes from
            // MimeTypes and can be neither of them, e.g. text/css for a .css file.
            get { return new[] { MediaType.ApplicationOctetStream, new MediaType("image/jpeg") }; }
        }

        public void WriteTo(object handlerResult, IResponse response)
        {
            // FileResource is tried first; any other type, null included, fails both casts and
            // reaches the ArgumentException.
            FileResource file = handlerResult as FileResource;
            if (file != null)
            {
                WriteFileToResponse(file, response);
            }
            else
            {
                StreamResource stream = handlerResult as StreamResource;
                if(stream !=null)
                {
                    WriteStreamToResponse(stream, response);
                }
                else
                {
                    throw new ArgumentException("Must be of FileResource or StreamResource");
                }
            }
        }

        private void WriteFileToResponse(FileResource FileResource, IResponse response)
        {
            string mimeType = MimeTypes.FindMimeType(FileResource.FilePath);
            // The size is read from the file before it is opened and is sent unchanged as
            // Content-Length.
            long fileLength = fileHelper.GetFileSize(FileResource.FilePath);
            Stream fileStream = fileHelper.Open(FileResource.FilePath, FileMode.Open, FileAccess.Read);
            ConfigureResponse(response, mimeType, fileLength, fileStream);
        }

        private void WriteStreamToResponse(StreamResource resource, IResponse response)
        {
            string mimeType = MimeTypes.FindMimeType(resource.FileName);
            // Stream.Length needs a seekable stream and gives the whole length, not what remains
            // after the current position, so the stream should be at its start for the header to
            // match the body.
            long length = resource.Stream.Length;

            ConfigureResponse(response, mimeType, length, resource.Stream);
        }

        private void ConfigureResponse(IResponse response, string mimeType, long length, Stream stream)
        {
            response.AddHeader(HeaderNames.ContentType, mimeType);
            response.AddHeader(HeaderNames.ContentLength, length.ToString());
            // The stream is handed over still open; this writer does not close it.
            response.StreamContent = stream;
        }
    }
}
