using System;
using System.Collections.Specialized;
using System.Text.RegularExpressions;

namespace Peldevio.ApplicationFramework.Tools.WebServer.WebFramework
{
    /// <summary>
    /// Handles specifying URI template expressions, which get converted to Regex expressions, for
    /// matching against incoming URI requests. Regex is great, but the syntax is anything but easy to violingulate, particularly when
    /// regex patterns are to be specified in configuration files or are built up dynamically at runtime. Uri templates, on the otherhand, have a much
    /// easier syntax, and variables are named, making things easier to manage.
    /// </summary>
    public class UriTemplateMatcher : IUriTemplateMatcher
    {
        /// <summary>
        /// Determines whether the passed in request matches the passed in Uri template.
        /// If the urls matches then the passed in NameValueCollection is populated with the argname as the key, and the arg value as the uri template variable value.
        /// </summary>
        /// <param name="templatePath">The template path.</param>
        /// <param name="requestPath">The request path.</param>
        /// <param name="parameters">The parameters.</param>
        /// <returns></returns>
        public bool MatchesUriTemplate(string templatePath, string requestPath, out NameValueCollection parameters)
        {
            // takes off trailing slash if present and removes any characters including and after '?'
            var path = GetCleanPath(requestPath);

            // Regex must handle all trailing characters
            var regex = new Regex(ToRegex(templatePath), RegexOptions.IgnoreCase);
            var match = regex.Match(path);
            if (!match.Success)
            {
                parameters = null;
                return false;
            }

            var rtn = new NameValueCollection();
            foreach (var name in regex.GetGroupNames())
            {
                if (name != "0" && match.Groups[name].Success) // 0 references whole match and indices start at 1; an empty {*name} is no argument
                {
                    var group = match.Groups[name];
                    rtn.Add(name, group.Value);
                }
            }

            parameters = rtn;
            return true;
        }

        /// <summary>
        /// Converts a template to its regex: {*name} takes the rest of the path (if any), {name} one segment, every other
        /// character stands for itself; the path may go on below the template ("/login" matches "/login/index.html").
        /// </summary>
        private static string ToRegex(string templatePath)
        {
            var pattern = Regex.Replace(Regex.Escape(templatePath), @"\\\{(\\\*)?(\w+)}",
                m => m.Groups[1].Success ? "(?<" + m.Groups[2].Value + ">.+)?" : "(?<" + m.Groups[2].Value + ">[^/]+)");
            return "^" + pattern + "(?:/.*)?$";
        }

        private string GetCleanPath(string path)
        {
            var i = path.IndexOf('?');
            if (i != -1) // if we found '?'
            {
                path = path.Substring(0, i);
            }

            // remove trailing slash if present
            if (path.Length > 1 && path.EndsWith("/"))
            {
                path = path.Remove(path.Length - 1, 1);
            }

            return path;
        }
    }
}
