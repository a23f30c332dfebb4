/*
 * Serves tag values and tag proxies from a cache of activated data items, activating missing tags
 * in one batch on demand. Every read or write goes through GetTags. GetTags registers the caller's
 * lifetime context and resolves uncached names through the OPC client service. It then
 * batch-activates and reads the valid tags, adds them to the cache and reports the accessed names
 * to the context. When a registered context raises ItemsReleased, tags that no registered context
 * keeps alive are removed from the cache, and contexts that have emptied are unsubscribed and
 * forgotten.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Api.Service;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.CachedDataItem;
using Peldevio.ApplicationFramework.Interfaces.Tag;

namespace Peldevio.ApplicationFramework.Tools.CachedDataItem
{
    public class CachedDataItemService : ICachedDataItemService
    {
        /// <summary>
        /// Lazy handle; AddAndActivateTags returns before reading its Value when no new tag needs
        /// activation, so fully cached requests never touch the batch service.
        /// </summary>
        private readonly ILazy<IBatchService> m_BatchServiceLazy;
        private readonly IActivatedDataItemCache m_ActivatedDataItemCache;
        /// <summary>
        /// Used as a set of registered contexts, with key and value being the same object. It holds
        /// each context at most once, so its ItemsReleased handler is attached only once.
        /// </summary>
        private readonly IDictionary<ILifetimeContext, ILifetimeContext> m_Contexts;
        /// <summary>
        /// Guards m_Contexts together with the event subscriptions, and spans the keep-alive check
        /// in the release handler.
        /// </summary>
        private readonly object m_Lock;

        /// <summary>
        /// Obtains the OPC client and batch services as lazy handles from ServiceContainerCF and
        /// starts with a new, empty item cache.
        /// </summary>
        public CachedDataItemService()
            : this(
                ServiceContainerCF.GetServiceLazy<IOpcClientServiceCF>(),
                ServiceContainerCF.GetServiceLazy<IBatchService>(),
                new ActivatedDataItemCache())
        { }

        public CachedDataItemService(
            ILazy<IOpcClientServiceCF> opcClientServiceCF,
            ILazy<IBatchService> batchService,
            IActivatedDataItemCache activatedDataItemCache)
        {
            m_OpcClientServiceCF = opcClientServiceCF;
            m_BatchServiceLazy = batchService;
            m_ActivatedDataItemCache = activatedDataItemCache;
            m_Contexts = new Dictionary<ILifetimeContext, ILifetimeContext>();
            m_Lock = new object();
        }

        // Interface implementation

        private VariantValue GetTagValue(string tagName, ILifetimeContext context)
        {
            IDataItemProxy dataItem = GetTag(tagName, context);

            // Null covers both a name the OPC client cannot find and an array tag, since GetTag
            // yields null for either.
            if (dataItem == null)
                return null;

            return (VariantValue)dataItem.Value;
        }

        private IDictionary<string, VariantValue> GetTagValues(IEnumerable<string> tagNames, ILifetimeContext context)
        {
            // Names that could not be resolved are absent from the result rather than mapped to
            // null; a name repeated in tagNames ends up as a single entry.
            IDictionary<string, VariantValue> realizedObjs = new Dictionary<string, VariantValue>();
            // tagNames is enumerated here and several more times inside GetTags, so a lazily
            // generated sequence is evaluated once per enumeration.
            IDictionary<string, IDataItemProxy> unRealizedFlags = GetTags(tagNames, context);
            foreach (string tagName in tagNames)
            {
                VariantValue tagVal;
                IDataItemProxy dataItemProxy;
                if (unRealizedFlags.TryGetValue(tagName, out dataItemProxy))
                {
                    tagVal = (VariantValue)dataItemProxy.Value;
                    realizedObjs[tagName] = tagVal;
                }
            }

            return realizedObjs;
        }

        private void SetTagValue(string tagName, VariantValue value, ILifetimeContext context)
        {
            IDataItemProxy dataItem = GetTag(tagName, context);

            // Writing to an unknown or array tag is silently ignored.
            if (dataItem == null)
                return;

            dataItem.Value = value;
        }

        private void SetTagValues(IDictionary<string, VariantValue> values, ILifetimeContext context)
        {
            // Passing values.Keys activates every target tag in one batch before any of the writes
            // below.
            IDictionary<string, IDataItemProxy> tags = GetTags(values.Keys, context);

            foreach (KeyValuePair<string, VariantValue> kvp in values)
            {
                IDataItemProxy dataItemProxy;
                if (tags.TryGetValue(kvp.Key, out dataItemProxy))
                {
                    dataItemProxy.Value = kvp.Value;
                }
            }
        }

        private IDataItemProxy GetTag(string tagName, ILifetimeContext context)
        {
            IDataItemProxy dataItemProxy;
            // TryGetValue leaves dataItemProxy null when the tag was not resolved, which is the
            // null the callers test for.
            GetTags(new[] { tagName }, context).TryGetValue(tagName, out dataItemProxy);
            return dataItemProxy;
        }

        private IDictionary<string, IDataItemProxy> GetTags(IEnumerable<string> tagNames, ILifetimeContext context)
        {
            IDataItemProxy dataItemProxy;
            // Registers the context first so its later ItemsReleased events reach this service;
            // repeated calls with the same context change nothing.
            AttachDynamicListenerTo(context);
            IList<string> notCached = new List<string>();
            foreach (string tagName in tagNames)
            {
                //check if the tag is in cache
                if (m_ActivatedDataItemCache.GetDataItem(tagName) == null)
                    notCached.Add(tagName);
            }

            // Only the uncached names are looked up and activated; when all are cached this does
            // no batch work.
            AddAndActivateTags(notCached);

            IDictionary<string, IDataItemProxy> actualTagsSet = new Dictionary<string, IDataItemProxy>();
            // The cache is read again, which picks up both previously cached items and those just
            // added. Names rejected by IsTagValid or unknown to the OPC client stay missing.
            foreach (string tagName in tagNames)
            {
                dataItemProxy = m_ActivatedDataItemCache.GetDataItem(tagName);
                if (dataItemProxy != null)
                {
                    actualTagsSet[tagName] = dataItemProxy;
                }
            }

            // The context is told about every requested name, including ones that did not resolve.
            context.ItemsAccessed(tagNames);

            return actualTagsSet;
        }

        private IEnumerable<string> GetAllTagNames()
        {
            // ToArray gives the caller a snapshot of the names at call time.
            return m_OpcClientServiceCF.Value.GetTagNames(false).ToArray();
        }

        /// <summary>
        /// Method to check if the tag path exists  
        /// </summary>
        /// <param name="tagPath"></param>
        /// <returns>True if the tag with specified path exists, false otherwise</returns>
        private bool Exists(string tagPath)
        {
            return m_OpcClientServiceCF.Value.FindTag(tagPath) != null;
        }

        // Private methods

        /// <summary>
        /// Adds the specified tags to the cache and activates them in a batch.
        /// </summary>
        /// <param name="tagNames">The tags to add and activate.</param>
        private void AddAndActivateTags(IEnumerable<string> tagNames)
        {
            // Unknown names come back from FindTag as null and are dropped by IsTagValid, along
            // with array tags.
            IEnumerable<IBasicTag> unCachedTags = tagNames.Select(FindTag).Where(IsTagValid);

            // Materializing once makes FindTag run a single time per name, although the tags are
            // used three times below.
            IBasicTag[] unCachedTagsArray = unCachedTags.ToArray();

            if (!unCachedTagsArray.Any())
            {
                return;
            }

            // Tags enter the cache only after the batch finishes; if the batch throws, none are
            // cached, so the next request for them goes through activation again.
            BatchActivateAndReadTags(unCachedTagsArray);

            m_ActivatedDataItemCache.AddDataItems(unCachedTagsArray);
        }

        /// <summary>
        /// Activates and reads from the specifed tags in a batch.
        /// </summary>
        /// <param name="tags">The Tags to add to the batch operation.</param>
        private void BatchActivateAndReadTags(IEnumerable<IConnectableTag> tags)
        {
            IEnumerable<IDataSourceContainer> controllers = m_BatchServiceLazy.Value.GetControllersInUse(tags);
            // Every BatchRead is issued between BatchStart and BatchCommit on the same controllers
            // list returned for these tags.
            m_BatchServiceLazy.Value.BatchStart(controllers);

            foreach (IConnectableTag t in tags)
            {
                t.BatchRead();
            }

            m_BatchServiceLazy.Value.BatchCommit(controllers);
        }

        /// <summary>
        /// Determines if the specifed <see cref="IBasicTag"/> is valid for
        /// the CachedDataItemsService.
        /// </summary>
        /// <param name="tag">The <see cref="IBasicTag"/> to test for validity.</param>
        /// <returns><see langword="true"/> if the tag is valid; otherwise,
        /// <see langword="false"/>.</returns>
        private static bool IsTagValid(IBasicTag tag)
        {
            if (tag == null)
            {
                return false;
            }

            // Cannot activate array tags with the CachedDataItemsService.
            if (tag is IGlobalDataItem && ((IGlobalDataItem)tag).IsArrayTag)
            {
                return false;
            }

            return true;
        }

        private void LifetimeContext_ItemsReleased(object sender, ItemsReleasedEventArgs e)
        {
            IList<string> removableTags = new List<string>();

            // Need to lock, so that a Context.KeepItemAlive() operation does not happen between
            // our selection of an item to be removed and the removal of that item.
            lock (m_Lock)
            {
                foreach (string tagName in e.TagNames)
                {
                    // KeepItemAlive takes m_Lock again, which a C# lock allows on the same thread.
                    // A tag is removable only if no registered context keeps it alive, including
                    // the context that raised the event, which is itself registered.
                    if (!KeepItemAlive(tagName))
                        removableTags.Add(tagName);
                }
            }

            // The cache removal runs outside the lock and is skipped when every released tag is
            // still wanted.
            if (removableTags.Count() != 0)
                m_ActivatedDataItemCache.RemoveDataItems(removableTags);

            // Runs after every release, so a context that has just emptied is unsubscribed
            // straight away.
            RemoveDeadContexts();
        }

        private void AttachDynamicListenerTo(ILifetimeContext context)
        {
            lock (m_Lock)
            {
                if (m_Contexts.ContainsKey(context))
                    return;

                m_Contexts.Add(context, context);
                context.ItemsReleased += LifetimeContext_ItemsReleased;
            }
        }

        private void RemoveDeadContexts()
        {
            lock (m_Lock)
            {
                // Keys are copied to an array because removing entries while enumerating the
                // dictionary itself would throw.
                ILifetimeContext[] keysToScan = m_Contexts.Keys.ToArray();
                for (int i = 0; i < keysToScan.Length; ++i)
                {
                    ILifetimeContext contextToScan = keysToScan[i];
                    // Only contexts that have held items and now hold none are dropped; one that
                    // never reported having items stays registered.
                    if (contextToScan.HasCaredForItems && !contextToScan.HasAnyItems)
                    {
                        // Unsubscribing and removing together keep m_Contexts in step with the
                        // attached handlers, so a later GetTags with this context registers it
                        // afresh.
                        contextToScan.ItemsReleased -= LifetimeContext_ItemsReleased;
                        m_Contexts.Remove(contextToScan);
                    }
                }
            }
        }

        private bool KeepItemAlive(string tagName)
        {
            lock (m_Lock)
            {
                // Stops at the first context that keeps the tag; with no registered contexts,
                // every tag is reported removable.
                foreach (ILifetimeContext context in m_Contexts.Keys)
                {
                    if (context.KeepItemAlive(tagName))
                    {
                        return true;
                    };
                }
            }

            return false;
        }

        #region ICachedDataItemService Members

        /// <summary>
        /// Explicit interface members forward to the private implementations, so these operations
        /// are reachable only through an ICachedDataItemService reference.
        /// </summary>
        VariantValue ICachedDataItemService.GetTagValue(string tagName, ILifetimeContext context)
        {
            return GetTagValue(tagName, context);
        }

        IDictionary<string, VariantValue> ICachedDataItemService.GetTagValues(IEnumerable<string> tagNames, ILifetimeContext context)
        {
            return GetTagValues(tagNames, context);
        }

        void ICachedDataItemService.SetTagValue(string tagName, VariantValue value, ILifetimeContext context)
        {
            SetTagValue(tagName, value, context);
        }

        void ICachedDataItemService.SetTagValues(IDictionary<string, VariantValue> values, ILifetimeContext context)
        {
            SetTagValues(values, context);
        }

        IDataItemProxy ICachedDataItemService.GetTag(string tagPath, ILifetimeContext context)
        {
            return GetTag(tagPath, context);
        }

        IDictionary<string, IDataItemProxy> ICachedDataItemService.GetTags(IEnumerable<string> tagPaths, ILifetimeContext context)
        {
            return GetTags(tagPaths, context);
        }

        IEnumerable<string> ICachedDataItemService.GetAllTagNames()
        {
            return GetAllTagNames();
        }

        bool ICachedDataItemService.Exists(string tagPath)
        {
            return Exists(tagPath);
        }

        #endregion

        /// <summary>
        /// Assigned only in the constructor; FindTag, Exists and GetAllTagNames all read its Value
        /// for their OPC lookups.
        /// </summary>
        private ILazy<IOpcClientServiceCF> m_OpcClientServiceCF;

        private IBasicTag FindTag(string tagName)
        {
            return this.m_OpcClientServiceCF.Value.FindTag(tagName);
        }
    }
}
