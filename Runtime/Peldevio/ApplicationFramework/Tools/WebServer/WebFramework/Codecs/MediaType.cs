using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Peldevio.ApplicationFramework.Tools.WebServer.WebFramework.Codecs
{
    /// <summary>
    /// A media type as HTTP writes it ("type/subtype;q=0.8"), with the quality an Accept header gives it.
    /// Media types order by quality, then by how specific they are ("text/html" before "text/*" before "*/*").
    /// </summary>
    public class MediaType : IComparable<MediaType>, IComparable
    {
        private const string Wildcard = "*";

        public static readonly MediaType Json = new MediaType("application/json");
        public static readonly MediaType Html = new MediaType("text/html");
        public static readonly MediaType ApplicationOctetStream = new MediaType("application/octet-stream");
        public static readonly MediaType WwwFormUrlEncoded = new MediaType("application/x-www-form-urlencoded");

        public MediaType(string mediaType)
        {
            Quality = 1f;
            string[] parts = (mediaType ?? string.Empty).Split(';');
            string[] types = parts[0].Trim().Split('/');
            TopLevelMediaType = types[0].Trim().ToLowerInvariant();
            Subtype = types.Length > 1 ? types[1].Trim().ToLowerInvariant() : Wildcard;
            if (TopLevelMediaType.Length == 0)
            {
                TopLevelMediaType = Wildcard;
            }

            foreach (string parameter in parts.Skip(1))
            {
                string[] pair = parameter.Split('=');
                if (pair.Length == 2 && pair[0].Trim().Equals("q", StringComparison.OrdinalIgnoreCase)
                    && float.TryParse(pair[1].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out float quality))
                {
                    Quality = quality;
                }
            }
        }

        public string TopLevelMediaType { get; }

        public string Subtype { get; }

        public float Quality { get; }

        public string MediaTypeString => TopLevelMediaType + "/" + Subtype;

        /// <summary>
        /// Gets the media types of an Accept header, in the order written.
        /// </summary>
        public static IEnumerable<MediaType> Parse(string mediaTypes)
        {
            return (mediaTypes ?? string.Empty)
                .Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                .Where(mediaType => mediaType.Trim().Length > 0)
                .Select(mediaType => new MediaType(mediaType))
                .ToList();
        }

        /// <summary>
        /// True when the two media types name the same type, a wildcard on either side matching any.
        /// </summary>
        public bool Matches(MediaType other)
        {
            return Matches(TopLevelMediaType, other.TopLevelMediaType) && Matches(Subtype, other.Subtype);
        }

        public int CompareTo(MediaType other)
        {
            if (other is null)
            {
                return 1;
            }

            int byQuality = Quality.CompareTo(other.Quality);
            return byQuality != 0 ? byQuality : Specificity.CompareTo(other.Specificity);
        }

        int IComparable.CompareTo(object obj)
        {
            return CompareTo(obj as MediaType);
        }

        public override string ToString()
        {
            return MediaTypeString;
        }

        private int Specificity => (TopLevelMediaType == Wildcard ? 0 : 1) + (Subtype == Wildcard ? 0 : 1);

        private static bool Matches(string a, string b)
        {
            return a == Wildcard || b == Wildcard || a == b;
        }
    }
}
