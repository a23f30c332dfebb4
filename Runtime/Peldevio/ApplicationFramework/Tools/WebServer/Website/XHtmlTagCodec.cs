/*
 * Writes tag results as HTML pages. WriteTo picks the page by the result's runtime type: a TagDto
 * becomes a detail page of its fields, a List<string> becomes one paragraph per entry, and
 * anything else yields an empty body. Both page builders start from CreateHtmlDocument, append a
 * heading and content, then close the document themselves. Every dynamic value passes through
 * Encode before it is written.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using Peldevio.ApplicationFramework.Tools.WebServer.Website.Tags;
using Peldevio.ApplicationFramework.Tools.WebServer.WebFramework.Codecs;
using Peldevio.ApplicationFramework.Tools.WebServer.WebFramework.Http;
using Peldevio.ApplicationFramework.Tools.WebServer.WebFramework.Host;

namespace Peldevio.ApplicationFramework.Tools.WebServer.Website
{
    public class XHtmlTagCodec : IMediaTypeWriter
    {
        public Type[] SupportedTypes
        {
            get { return new[] { typeof(TagDto), typeof(List<string>) }; }
        }

        public MediaType[] SupportedMediaType
        {
            get { return new[] { MediaType.Html }; }
        }

        public void WriteTo(object handlerResult, IResponse response)
        {
            var tagDto = handlerResult as TagDto;
            var list = handlerResult as List<string>;

            // Because content starts empty, an unmatched result still gets the HTML content type,
            // with no body text.
            string content = string.Empty;

            if (tagDto != null)
            {
                content = WriteXHtml(tagDto);
            }
            else if (list != null)
            {
                content = WriteList(list);
            }

            response.AddHeader(HeaderNames.ContentType, MediaType.Html.MediaTypeString);
            response.StringContent = content;
        }

        private string WriteList(List<string> tagsDto)
        {
            var builder = CreateHtmlDocument("My Tags");

            builder.AppendLine("<h2>My Tags</h2>");

            foreach (string tagDto in tagsDto)
            {
                builder.Append("<p>").Append(Encode(tagDto)).AppendLine("</p>");
            }

            builder.Append("</div></body></html>");

            return builder.ToString();
        }

        /// <summary>
        /// Leaves the head element open; each caller appends its heading, its content and the
        /// closing tags.
        /// </summary>
        private StringBuilder CreateHtmlDocument(string title)
        {
            var builder = new StringBuilder();
            builder.AppendLine("<!DOCTYPE html>");
            builder.AppendLine("<html lang=\"en\">");
            builder.AppendLine("<head>");
            builder.Append("<title>");
            builder.Append(Encode(title));
            builder.AppendLine("</title>");
            return builder;
        }

        /// <summary>
        /// Convert.ToString turns null into an empty string, and HtmlEncode escapes markup, so a
        /// name such as a&lt;b is written as a&amp;lt;b.
        /// </summary>
        private static string Encode(object value)
        {
            return WebUtility.HtmlEncode(Convert.ToString(value));
        }

        private string WriteXHtml(TagDto tagDto)
        {
            var builder = CreateHtmlDocument("My Tag " + tagDto.name);

            // Write custom header in Xhml tempalte
            builder.AppendLine("<h2>My Tag</h2>");

            // Content
            string format = "<p>{0}: {1}</p>";
            // AppendFormat adds no line break, so these fields run together on one line. Only the
            // values are encoded; the labels are fixed text.
            builder.AppendFormat(format, "Name", Encode(tagDto.name));
            builder.AppendFormat("<p>{0}</p><ul>", "Controllers");

            // controllers must be non-null here, since it is enumerated directly.
            foreach (var controller in tagDto.controllers)
            {
                builder.AppendFormat("<li>{0}</li>", Encode(controller));
            }

            builder.AppendFormat(format, "Description", Encode(tagDto.description));
            builder.AppendFormat(format, "DataType", Encode(tagDto.dataType));
            builder.AppendFormat(format, "Initial Value", Encode(tagDto.initialValue));
            builder.AppendFormat(format, "ReadOnly", Encode(tagDto.@readonly));
            builder.AppendFormat(format, "Quality", Encode(tagDto.quality));
            builder.AppendFormat(format, "Value", Encode(tagDto.value));

            // Write the footer
            builder.AppendLine("</div></body></html>");

            return builder.ToString();
        }
    }
}
