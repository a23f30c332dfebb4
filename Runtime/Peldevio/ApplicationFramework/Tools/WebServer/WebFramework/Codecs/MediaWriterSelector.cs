/*
 * Picks the writer that renders a result for a request's Accept header. Each writer is split into
 * one entry per media type it supports. The built-in error page and octet-stream writers are
 * pooled with the route's writers. Accept types are tried best first, then grouped by quality. For
 * each one, writers are scanned in descending media type order, and the first writer that both
 * handles the result's type and matches the accept type wins; null means no writer matched.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;

namespace Peldevio.ApplicationFramework.Tools.WebServer.WebFramework.Codecs
{
    public class MediaWriterSelector
    {
        private readonly List<IMediaTypeWriter> _backupWriters;

        public MediaWriterSelector()
        {
            _backupWriters = new List<IMediaTypeWriter>();
            _backupWriters.Add(new ErrorPageWriter());
            _backupWriters.Add(new ApplicationOctetStreamWriter());
        }

        public virtual IMediaTypeWriter GetBestMatchingMediaWriter(string acceptTypes, Type resultType, IEnumerable<IMediaTypeWriter> routeCodecs)
        {
            // A missing Accept header is treated as accepting anything, so the wildcard can match
            // any writer.
            acceptTypes = String.IsNullOrEmpty(acceptTypes) ? "*/*" : acceptTypes;
            IEnumerable<MediaType> parsedAcceptMediaTypes = MediaType.Parse(acceptTypes);
            return QueryForMatchingMediaWriter(resultType, parsedAcceptMediaTypes, routeCodecs);
        }

        public virtual IMediaTypeWriter GetBestMatchingMediaWriter(Type resultType)
        {
            // No Accept header and no route writers, so only the built-in error page and
            // octet-stream writers can be chosen.
            return GetBestMatchingMediaWriter(null, resultType, new IMediaTypeWriter[] { });
        }

        private IMediaTypeWriter QueryForMatchingMediaWriter(Type resultType, IEnumerable<MediaType> acceptMediaTypes, IEnumerable<IMediaTypeWriter> routeWriters)
        {
            // Sorting uses MediaType's own comparison. The groups are keyed by Quality and come
            // out in the order their first member appears in the sorted sequence.
            var groupedByQualityAcceptTypes = from acceptMediaType in acceptMediaTypes
                                              orderby acceptMediaType descending
                                              group acceptMediaType by acceptMediaType.Quality;

            // OrderByDescending is stable, so writers whose media types compare equal keep the
            // concatenation order. That puts the built-in writers ahead of route writers.
            var flattenedMediaWriters = from flattenedWriter in FlattenGroupedAcceptTypes(this._backupWriters.Concat(routeWriters))
                                        orderby flattenedWriter.SupportedMediaType descending
                                        select flattenedWriter;

            foreach (var groupedByQualityAcceptType in groupedByQualityAcceptTypes)
            {
                foreach (var acceptType in groupedByQualityAcceptType)
                {
                    foreach (var flattenedMediaWriter in flattenedMediaWriters)
                    {
                        if (!ResultTypeIsAssignableFromSupportedType(flattenedMediaWriter, resultType))
                            continue;

                        if (!flattenedMediaWriter.SupportedMediaType.Matches(acceptType))
                            continue;

                        // Returns the whole writer that owns the matching media type, not the
                        // media type itself.
                        return flattenedMediaWriter.MediaTypeResultType;
                    }
                }
            }
            return null;
        }

        private bool ResultTypeIsAssignableFromSupportedType(SupportedMediaTypeWriter supportedMediaType, Type resultType)
        {
            // True when any type the writer supports is the result type or one of its base types
            // or interfaces.
            return supportedMediaType.MediaTypeResultType.SupportedTypes.Any(supportedResultType => supportedResultType.IsAssignableFrom(resultType));
        }

        private IEnumerable<SupportedMediaTypeWriter> FlattenGroupedAcceptTypes(IEnumerable<IMediaTypeWriter> mediaWriters)
        {
            foreach (var mediaWriter in mediaWriters)
            {
                MediaType[] supportedMediaTypes = mediaWriter.SupportedMediaType;

                for (int i = 0; i < supportedMediaTypes.Length; i++)
                {
                    yield return new SupportedMediaTypeWriter
                    {
                        SupportedMediaType = supportedMediaTypes[i],
                        MediaTypeResultType = mediaWriter
                    };
                }
            }
        }

        /// <summary>
        /// Pairs one supported media type with its owning writer so each type can be sorted and
        /// matched on its own.
        /// </summary>
        private class SupportedMediaTypeWriter
        {
            public MediaType SupportedMediaType { get; set; }

            public IMediaTypeWriter MediaTypeResultType { get; set; }
        }
    }
}
