using System.Net;

namespace Peldevio.ApplicationFramework.Interfaces.Https
{
    /// <summary>
    /// HTTPS Interface
    /// </summary>
    public interface IHttpsService
    {
        /// <summary>
        /// Returns the status code associated with the web response.
        /// </summary>
        /// <param name="webResponse">The WebResponse to extract the status code from.</param>
        /// <returns>The web response status code.</returns>
        HttpStatusCode GetHttpStatusCode(WebResponse webResponse);
    }
}
