using Peldevio.ApplicationFramework.Tools.WebServer.WebFramework.Codecs;

namespace Peldevio.ApplicationFramework.Tools.WebServer.Website
{
    public class TagMediaTypeReaderFactory : MediaTypeReaderFactory
    {
        /// <summary>
        /// Used to create the specific implementation from the API's contentType
        /// </summary>
        /// <param name="contentType"></param>
        /// <returns></returns>
        public override IMediaTypeReader Create(string contentType)
        {
            var mediaType = new MediaType(contentType);

            // The content-type is "application/json"
            if (MediaType.Json.Matches(mediaType))
            {
                return new JsonWithTagOptimizationCodec();
            }

            // Use the default factory if no custom media-type was required
            return base.Create(contentType);
        }
    }
}
