/*
 * Extends the generic JSON codec with a hand-written path for batch tag operations and leaves
 * every other type to the base codec. Reading walks the request body token by token into a
 * BatchTagOperationDto and recognizes getTags, setTags and includeTagMetadata. Writing serializes
 * a BatchTagOperationResultDto into an in-memory buffer with short property names, and DateTime
 * values go through an ISO converter that adjusts them to UTC. The buffer is rewound and assigned
 * as the response content.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Text;
using Peldevio.ApplicationFramework.Tools.WebServer.WebFramework.Codecs;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Peldevio.ApplicationFramework.Tools.WebServer.WebFramework.Host;
using Peldevio.ApplicationFramework.Tools.WebServer.WebFramework.Http;
using Peldevio.ApplicationFramework.Tools.WebServer.WebFramework.Pipeline;
using Peldevio.ApplicationFramework.Tools.WebServer.WebFramework.RemObjectsHost;
using Peldevio.ApplicationFramework.Tools.WebServer.Website.Tags;

namespace Peldevio.ApplicationFramework.Tools.WebServer.Website
{
    public class JsonWithTagOptimizationCodec : JsonCodec
    {
        public override void WriteTo(object handlerResult, IResponse response)
        {
            var batchTagOperationResultDto = handlerResult as BatchTagOperationResultDto;
            // Only a BatchTagOperationResultDto takes the compact path; anything else, including
            // null, is written by the base JsonCodec.
            if (batchTagOperationResultDto == null)
            {
                base.WriteTo(handlerResult, response);
                return;
            }

            // AdjustToUniversal makes every DateTime passed to WriteValue come out in UTC.
            IsoDateTimeConverter isoDateTimeConverter = new IsoDateTimeConverter
            {
                DateTimeStyles = DateTimeStyles.AdjustToUniversal
            };

            response.AddHeader(HeaderNames.ContentType, MediaType.Json.MediaTypeString);
            // The whole body is serialized into memory before it is assigned, so an
            // ArgumentException for an unknown tag type is thrown here, before any content is set
            // on the response.
            response.StreamContent = WriteBatchTagOperationResultTo(batchTagOperationResultDto, isoDateTimeConverter);
        }

        public override object ReadFrom(IRequest request, Type destinationType, string paramName)
        {
            // The type must match exactly, so a subclass of BatchTagOperationDto goes to the base
            // reader.
            if (destinationType == typeof(BatchTagOperationDto))
            {
                return ReadBatchTagOperationFrom(request);
            }

            return base.ReadFrom(request, destinationType, paramName);
        }

        private object ReadBatchTagOperationFrom(IRequest request)
        {
            BatchTagOperationDto batchTagOperation = new BatchTagOperationDto();
            JsonTextReader reader = new JsonTextReader(new StreamReader(request.BodyStream, Encoding.UTF8, false, 4096));
            // This first Read consumes the opening token, which is expected to be StartObject, so
            // the loop begins at the first property.
            reader.Read();
            while (reader.Read())
            {
                // An EndObject token is skipped instead of ending the loop, so reading continues
                // until the input runs out.
                if (reader.TokenType == JsonToken.EndObject)
                {
                    continue;
                }

                // Any other token at this level aborts the read and returns null for the whole
                // operation. The value of an unrecognized property is one such token, for example
                // "x": 1.
                if (reader.TokenType != JsonToken.PropertyName)
                {
                    return null;
                }

                string propertyName = (string) reader.Value;
                if (propertyName == "getTags")
                {
                    batchTagOperation.getTags = ReadTagNameList(reader);
                }
                else if (propertyName == "setTags")
                {
                    batchTagOperation.setTags = ReadTagList(reader);
                }
                else if (propertyName == "includeTagMetadata")
                {
                    reader.Read();
                    // The cast throws InvalidCastException when the value is not a JSON boolean,
                    // and NullReferenceException when it is null.
                    batchTagOperation.includeTagMetadata = (bool) reader.Value;
                }
            }

            return batchTagOperation;
        }

        private IList<string> ReadTagNameList(JsonTextReader reader)
        {
            // The reader sits on the property name, and this Read moves it to the property's
            // value.
            reader.Read();
            if (reader.TokenType != JsonToken.StartArray)
            {
                return null;
            }

            IList<string> tags = new List<string>();
            reader.Read();
            // The loop stops on EndArray, and the caller's next Read moves past it. For example,
            // ["a","b"] gives [a, b], [] gives an empty list, and ["a",1] gives null because 1 is
            // not a string.
            while (reader.TokenType != JsonToken.EndArray)
            {
                if (reader.TokenType != JsonToken.String)
                {
                    return null;
                }
                tags.Add(reader.Value as string);
                reader.Read();
            }
            return tags;
        }

        private IList<TagValueDto> ReadTagList(JsonTextReader reader)
        {
            // This Read moves onto the array start, so the serializer consumes the whole array and
            // leaves the reader on its closing token.
            reader.Read();
            JsonSerializerSettings jsonSerializerSettings = new JsonSerializerSettings();
            // Reading uses a converter with default settings, unlike the UTC-adjusting converter
            // used for writing.
            jsonSerializerSettings.Converters = new[] {new IsoDateTimeConverter()};
            return JsonSerializer.Create(jsonSerializerSettings).Deserialize<IList<TagValueDto>>(reader);
        }

        private Stream WriteBatchTagOperationResultTo(BatchTagOperationResultDto result, IsoDateTimeConverter isoDateTimeConverter)
        {
            // 8192 is only the initial capacity; the MemoryStream grows as needed.
            Stream stream = new MemoryStream(8192);
            // The writers are not disposed, because closing them would also close the stream that
            // is returned to the response.
            JsonTextWriter writer = new JsonTextWriter(new StreamWriter(stream, Encoding.UTF8));
            writer.Formatting = Formatting.None;
            writer.WriteStartObject();
            writer.WritePropertyName("tags");
            writer.WriteStartArray();
            foreach (var tag in result.tags)
            {
                // Null entries stay in the output array as JSON null instead of being dropped.
                if (tag == null)
                {
                    writer.WriteNull();
                    continue;
                }

                // TagValueDto is tested before TagDto, so an object that matches both is written
                // in the short name-and-value form.
                var tagValueDto = tag as TagValueDto;
                if (tagValueDto != null)
                {
                    WriteTagValueDtoTo(writer, tagValueDto, isoDateTimeConverter);
                    continue;
                }

                var tagDto = tag as TagDto;
                if (tagDto != null)
                {
                    WriteTagDtoTo(writer, tagDto, isoDateTimeConverter);
                    continue;
                }

                throw new ArgumentException("Unknown type.");
            }

            writer.WriteEndArray();
            writer.WriteEndObject();
            // Flush moves the text buffered in the StreamWriter into the MemoryStream; without it
            // the rewound stream would be empty or cut short.
            writer.Flush();
            stream.Position = 0;
            return stream;
        }

        private void WriteTagDtoTo(JsonTextWriter writer, TagDto tag, IsoDateTimeConverter isoDateTimeConverter)
        {
            writer.WriteStartObject();
            // The short keys are q for quality, de for description, i for name, v for value, ts
            // for data type, con for controllers, iv for initial value and ro for readonly.
            writer.WritePropertyName("q");
            writer.WriteValue(tag.quality);
            writer.WritePropertyName("de");
            writer.WriteValue(tag.description);
            writer.WritePropertyName("i");
            writer.WriteValue(tag.name);
            writer.WritePropertyName("v");
            WriteValue(writer, tag.value, isoDateTimeConverter);
            writer.WritePropertyName("ts");
            writer.WriteValue(tag.dataType);
            writer.WritePropertyName("con");
            writer.WriteStartArray();
            // A null controller list is written as an empty array, so con is present in every tag
            // object.
            if (tag.controllers != null)
            {
                foreach (var controller in tag.controllers) writer.WriteValue(controller);
            }
            writer.WriteEndArray();
            writer.WritePropertyName("iv");
            WriteValue(writer, tag.initialValue, isoDateTimeConverter);
            writer.WritePropertyName("ro");
            writer.WriteValue(tag.@readonly);
            writer.WriteEndObject();
        }

        private void WriteTagValueDtoTo(JsonTextWriter writer, TagValueDto tag, IsoDateTimeConverter isoDateTimeConverter)
        {
            writer.WriteStartObject();
            writer.WritePropertyName("i");
            writer.WriteValue(tag.name);
            writer.WritePropertyName("v");
            WriteValue(writer, tag.value, isoDateTimeConverter);
            writer.WriteEndObject();
        }

        private void WriteValue(JsonTextWriter writer, object value, IsoDateTimeConverter isoDateTimeConverter)
        {
            // Only a DateTime goes through the ISO converter; every other value, including null,
            // goes straight to WriteValue(object).
            if (value is DateTime)
            {
                isoDateTimeConverter.WriteJson(writer, value, null);
                return;
            }

            writer.WriteValue(value);
        }
    }
}
