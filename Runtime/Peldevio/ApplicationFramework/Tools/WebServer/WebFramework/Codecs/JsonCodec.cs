/*
 * Serializes any handler result into a JSON response body and deserializes a request body into a
 * requested type, both with Newtonsoft.Json.
 */
using System;
using Peldevio.ApplicationFramework.Tools.WebServer.WebFramework.Host;
using Peldevio.ApplicationFramework.Tools.WebServer.WebFramework.Http;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Peldevio.ApplicationFramework.Tools.WebServer.WebFramework.Codecs
{
    public class JsonCodec : IMediaTypeWriter,IMediaTypeReader
    {
        public Type[] SupportedTypes
        {
            // typeof(object) lets this codec claim every result type.
            get { return new[] { typeof(object) }; }
        }

        public MediaType[] SupportedMediaType
        {
            get { return new[] { MediaType.Json }; }
        }

        public virtual void WriteTo(object handlerResult, IResponse response)
        {
            response.AddHeader(HeaderNames.ContentType, MediaType.Json.MediaTypeString);
            // Dates are converted to UTC and written in ISO 8601 form.
            response.StringContent = JsonConvert.SerializeObject(handlerResult,
                new JsonConverter[] { new Newtonsoft.Json.Converters.IsoDateTimeConverter(){DateTimeStyles = System.Globalization.DateTimeStyles.AdjustToUniversal} });
        }

        public virtual object ReadFrom(IRequest request, Type destinationType, string paramName)
        {
            // The whole body is parsed. The reading converter has no AdjustToUniversal setting, so
            // parsed dates are not forced to UTC the way written ones are.
            return JsonConvert.DeserializeObject(request.Body, destinationType, new JsonConverter[] { new IsoDateTimeConverter() });
        }
    }
}
