/*
 * Writes a handler result into a response and advertises which result types and media types it
 * supports.
 */
using Peldevio.ApplicationFramework.Tools.WebServer.WebFramework.Host;
using System;

namespace Peldevio.ApplicationFramework.Tools.WebServer.WebFramework.Codecs
{
    public interface IMediaTypeWriter
    {
        Type[] SupportedTypes { get; }
        MediaType[] SupportedMediaType { get; }
        void WriteTo(object handlerResult, IResponse context);
    }
}
