/*
 * Serves batch tag requests through the cached data item service: each post first validates names,
 * then writes the given tag values, and last reads the requested tags. Every tag a request touches
 * is added to a time-limited lifetime context stored in the session under a fixed key, so all
 * requests of one session share it. The handler that first finds the session without a context
 * creates one and subscribes to the session's end. When the session ends, the context's items are
 * released and the context is removed.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using Peldevio.ApplicationFramework.Tools.CachedDataItem;
using Peldevio.ApplicationFramework.Tools.WebServer.WebFramework;
using Peldevio.ApplicationFramework.Tools.WebServer.WebFramework.Authentication;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.CachedDataItem;

namespace Peldevio.ApplicationFramework.Tools.WebServer.Website.Tags
{
    public class BatchTagsHandler
    {
        private const string _LifeTimeContextKey = "BatchTagsHandlarLifeTimeContext";
        private readonly ICachedDataItemService _cachedDataItemService;
        private ISession _session;

        /// <summary>
        /// Resolves the cached data item service from the service container; the internal
        /// constructor lets a caller supply it directly.
        /// </summary>
        public BatchTagsHandler(ISession session)
            : this(session, Core.Api.Service.ServiceContainerCF.GetService<ICachedDataItemService>())
        { }

        internal BatchTagsHandler(ISession session, ICachedDataItemService cachedDataItemService)
        {
            this._cachedDataItemService = cachedDataItemService;

            //initialize session, if it isn't initialized it means this is the
            //session's first LifetimeContext request

            if (session.TryGetValue<TimeLimitedLifetimeContext>(_LifeTimeContextKey, null) == null)
            {
                // Each context created here has a 60-second span. Only the handler that creates it
                // subscribes, so the end-of-session cleanup is attached once per context.
                session.PutValue(_LifeTimeContextKey, new TimeLimitedLifetimeContext(new TimeSpan(0, 0, 60)));
                session.SessionEnded += SessionEnded;
            }

            this._session = session;
        }

        public object Post(BatchTagOperationDto batchOperations)
        {
            BatchTagOperationResultDto result = new BatchTagOperationResultDto();

            //check the inputs format
            if (CheckInputFormat(batchOperations))
                return OperationResult.BadRequest();

            //get the current tag lifetime context
            var lifetimeContext = GetLifetimeContext();

            //set the requested tags data
            SetTagDataIfAny(batchOperations.setTags, lifetimeContext);

            //get the requested tags data
            result.tags = GetRequestedTags(batchOperations.getTags, lifetimeContext, batchOperations.includeTagMetadata);

            //return the result
            return result;
        }

        private TimeLimitedLifetimeContext GetLifetimeContext()
        {
            return _session.TryGetValue<TimeLimitedLifetimeContext>(_LifeTimeContextKey, null);
        }

        /// <summary>
        /// Unsubscribing drops the session's reference to this handler, and the session field is
        /// cleared once the context is removed.
        /// </summary>
        private void SessionEnded(object sender, EventArgs e)
        {
            //drop the session bound data
            var lifeTimeContext = GetLifetimeContext();
            lifeTimeContext.ReleaseAllItems();
            _session.SessionEnded -= SessionEnded;
            _session.DeleteValue(_LifeTimeContextKey);
            _session = null;
        }

        private void SetTagDataIfAny(IList<TagValueDto> tags, TimeLimitedLifetimeContext lifetimeContext)
        {
            if (tags == null)
                return;

            // ToDictionary throws on a repeated tag name. For a setTags entry with name "A" and
            // value 1, the map holds "A" with VariantValue(1). The names are added to the context
            // before the values are written.
            var newTagsData = tags.ToDictionary(t => t.name, t => new VariantValue(t.value));

            //enable immortal data for requested tags
            lifetimeContext.AddItems(newTagsData.Keys);

            //set requested tags data
            _cachedDataItemService.SetTagValues(newTagsData, lifetimeContext);
        }

        private IList<object> GetRequestedTags(IEnumerable<string> tagNames, TimeLimitedLifetimeContext context, bool includeTagMetadata)
        {
            // A missing getTags list yields an empty result rather than null.
            if (tagNames == null)
                return new object[0];

            context.AddItems(tagNames);

            //get the tag and convert it to a json object
            return _cachedDataItemService.GetTags(tagNames, context)
                            .Select(t => ConvertToDto(t.Value, includeTagMetadata))
                            .ToList<object>();
        }

        /// <summary>
        /// Returns true when the input is invalid, that is when any set or get entry has a null or
        /// empty name; Post then answers with a bad request.
        /// </summary>
        private bool CheckInputFormat(BatchTagOperationDto batchOperations)
        {
            if (batchOperations.setTags != null)
            {
                if (batchOperations.setTags.Any(t => String.IsNullOrEmpty(t.name)))
                    return true;
            }

            if (batchOperations.getTags != null)
            {
                if (batchOperations.getTags.Any(t => String.IsNullOrEmpty(t)))
                    return true;
            }

            return false;
        }

        private object ConvertToDto(IDataItemProxy value, bool includeTagMetadata)
        {
            if (includeTagMetadata)
                return DtoFactory.ToTagDto(value);
            else
                return DtoFactory.ToTagValueDto(value);
        }
    }
}
