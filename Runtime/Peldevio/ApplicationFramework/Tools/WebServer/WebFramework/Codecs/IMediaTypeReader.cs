/*
 * Turns a request into an object of the requested destination type for the named parameter.
 */
using Peldevio.ApplicationFramework.Tools.WebServer.WebFramework.Host;
using System;

namespace Peldevio.ApplicationFramework.Tools.WebServer.WebFramework.Codecs
{
    public interface IMediaTypeReader
    {
        object ReadFrom(IRequest request, Type destinationType, string paramName);
    }
}
