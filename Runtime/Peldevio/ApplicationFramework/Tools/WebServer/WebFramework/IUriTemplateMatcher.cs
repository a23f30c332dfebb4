/*
 * Tests a request path against a URI template and returns the matched parameters as name-value
 * pairs through the out argument.
 */
namespace Peldevio.ApplicationFramework.Tools.WebServer.WebFramework
{
    using System.Collections.Specialized;

    public interface IUriTemplateMatcher
    {
        bool MatchesUriTemplate(string templatePath, string requestPath, out NameValueCollection parameters);
    }
}
