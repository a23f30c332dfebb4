/*
 * Chooses a reader for a request's Content-Type: a new JsonCodec for JSON, a new WwwUrlFormReader
 * for form-url-encoded bodies, and null for anything else, so callers must check for null.
 */
namespace Peldevio.ApplicationFramework.Tools.WebServer.WebFramework.Codecs
{
    public class MediaTypeReaderFactory
    {
        public virtual IMediaTypeReader Create(string contentType)
        {
            MediaType type = new MediaType(contentType);

            if (MediaType.Json.Matches(type))
            {
                return new JsonCodec();
            }
            else if (MediaType.WwwFormUrlEncoded.Matches(type))
            {
                return new WwwUrlFormReader();
            }

            return null;
        }
    }
}
