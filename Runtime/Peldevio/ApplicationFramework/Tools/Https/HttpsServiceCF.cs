/*
 * Reads the HTTP status code from a WebResponse on the Compact Framework platform. It handles a
 * Rebex HttpResponse or a System.Net HttpWebResponse, and throws for any other response type.
 */
using System;
using System.Net;
using Core.Api.DI.PlatformFactory;
using Peldevio.ApplicationFramework.Interfaces.Https;
using Rebex.Net;

namespace Peldevio.ApplicationFramework.Tools.Https
{
    [PlatformFactory(typeof(HttpsServiceCF), typeof(IHttpsService), null, 0)]
    public sealed class HttpsServiceCF : IHttpsService
    {
        HttpStatusCode IHttpsService.GetHttpStatusCode(WebResponse response)
        {
            if (response is HttpResponse)
            {
                return ((HttpResponse)response).StatusCode;
            } else if (response is HttpWebResponse)
            {
                return ((HttpWebResponse)response).StatusCode;
            }

            // The exception message includes the runtime type of the response that did not match
            // either branch.
            throw new Exception(
                $"Invalid response type for CF: {response.GetType()}");
        }
    }
}
