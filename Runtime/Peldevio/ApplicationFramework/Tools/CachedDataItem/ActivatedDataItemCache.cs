/*
 * Keeps a per-instance, case-insensitive map from tag name to a realtime data item proxy, so each
 * tag is connected once and later looked up by name. Adding filters out tags already in the map,
 * creates proxies between the factory's start and end recording calls, and stores each non-null
 * one. Removing drops the mapped names and disconnects their proxies by full name. Every operation
 * runs under one static lock shared by all instances.
 */
using Peldevio.ApplicationFramework.Common.Data;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.CachedDataItem;
using Peldevio.ApplicationFramework.Interfaces.Tag;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Peldevio.ApplicationFramework.Tools.CachedDataItem
{
   public class ActivatedDataItemCache : IActivatedDataItemCache
   {
      private readonly IDictionary<string, IDataItemProxy> m_caches;
      private static readonly object s_syncRoot = new object();

      public ActivatedDataItemCache()
      {
         // Case-insensitive keys mean that "Tank1" and "TANK1" refer to the same entry for add,
         // get and remove.
         m_caches = new Dictionary<string, IDataItemProxy>(StringComparer.InvariantCultureIgnoreCase);
      }

      protected virtual void AddDataItems(IEnumerable<IBasicTag> tags)
      {
         lock (s_syncRoot)
         {
            // The filter runs to completion before the loop, so it checks the map as it was on
            // entry. An empty result returns without calling the factory at all.
            IBasicTag[] basicTags = tags.Where(GetNotConnectedTags).ToArray();
            if (!basicTags.Any())
            {
               return;
            }
            DataItemProxyFactory.Instance.StartRecordRealtimeProxies();
            foreach (IBasicTag tag in basicTags)
            {
               IDataItemProxy itemProxy = DataItemProxyFactory.CreateRealtimeProxy(string.Format(ToolsCFStrings.ToolsCF_Cache_Script_TagPathFormat, ToolsCFStrings.ToolsCF_Cache_Script_TagRootDomain, tag.Name));
               if (itemProxy == null)
               {
                  // A null proxy leaves the tag out of the map, so a later add call tries that tag
                  // again.
                  continue;
               }
               m_caches.Add(tag.Name, itemProxy);
            }
            DataItemProxyFactory.Instance.EndRecordRealtimeProxies();
         }
      }

      protected virtual IDataItemProxy GetDataItem(string tagName)
      {
         lock (s_syncRoot)
         {
            m_caches.TryGetValue(tagName, out IDataItemProxy cache);
            return cache;
         }
      }

      protected virtual void RemoveDataItems(IEnumerable<string> tagNames)
      {
         lock (s_syncRoot)
         {
            IList<IDataItemProxy> removedProxies = new List<IDataItemProxy>();
            IEnumerable<string> disconnectDataItems;
            foreach (string tagName in tagNames)
            {
               IDataItemProxy proxy;
               if (!m_caches.TryGetValue(tagName, out proxy))
               {
                  continue;
               }

               removedProxies.Add(proxy);
               m_caches.Remove(tagName);
            }

            // This is a lazy query, and the factory call below enumerates it while the lock is
            // still held.
            disconnectDataItems = removedProxies.Select(proxy => proxy.FullName);
            DataItemProxyFactory.Instance.DisconnectRealtimeProxies(disconnectDataItems);
         }
      }

      void IActivatedDataItemCache.AddDataItems(IEnumerable<IBasicTag> tags)
      {
         AddDataItems(tags);
      }

      IDataItemProxy IActivatedDataItemCache.GetDataItem(string tagName)
      {
         return GetDataItem(tagName);
      }

      void IActivatedDataItemCache.RemoveDataItems(IEnumerable<string> tagNames)
      {
         RemoveDataItems(tagNames);
      }

      private bool GetNotConnectedTags(IBasicTag tg)
      {
         return !m_caches.ContainsKey(tg.Name);
      }
   }
}
