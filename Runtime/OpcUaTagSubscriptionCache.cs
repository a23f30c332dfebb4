/*
 * Maps integer cookies to named tags for an OPC UA server and handles reads, writes and
 * interval-based change notifications for those cookies. A read or write of a single cookie goes
 * through the cached data item service under a ten-second lifetime context; calls with several
 * cookies go to the controllers as one batch through the batch service. Subscribe puts each tag
 * into a group for its interval and registers that interval with an IntervalElapsedNotifier. A
 * tag's Value property change marks its info as changed, and each elapsed interval collects the
 * changed cookies of the matching group and raises ValuesChanged. The cookie and group state is
 * changed under m_opcTagsLock, and PublishAllSubscribed uses the names recorded by the most recent
 * Subscribe call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using log4net;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.CachedDataItem;
using Peldevio.ApplicationFramework.Interfaces.Tag;
using Peldevio.ApplicationFramework.Tools.CachedDataItem;
using Peldevio.ApplicationFramework.Tools.OpcUaServer;
using Peldevio.ApplicationFramework.Interfaces.OpcUaServer;
using Core.Api.Service;
using Core.Api.Utilities;

internal partial class OpcUaTagSubscriptionCache
{
    #region constants

    private const int MinimalIntervalMillis = 0;

    #endregion

    #region members
    
    private static readonly ILog s_log = LogManager.GetLogger(typeof(OpcUaTagSubscriptionCache));

    private readonly ILazy<ICachedDataItemService> m_cachedDataItemService;

    /// <summary>
    /// Lifetime context for subscribed tags: SubscribeTags adds names to it, and Unsubscribe
    /// releases them once a tag has no subscription left at any interval.
    /// </summary>
    private readonly ExplicitReleaseLifetimeContext m_releaseNaopContext;
    /// <summary>
    /// Lifetime context for one-cookie reads and writes, built with a ten-second limit.
    /// </summary>
    private readonly TimeLimitedLifetimeContext m_timeLimitedReleaseNaopContext;

    /// <summary>
    /// Raises IntervalElapsed for each interval added by CreateGroup until RemoveUnusedGroups
    /// removes it again.
    /// </summary>
    protected readonly IntervalElapsedNotifier IntervalNotifier;
    /// <summary>
    /// The dictionary passed to the constructor is stored by reference, not copied, so this class
    /// and the caller work on the same cookie-to-info map.
    /// </summary>
    protected readonly IDictionary<int, OpcUaServerTagInfo> TagInfoByCookie;

    /// <summary>
    /// Reverse map from tag name to cookie. It is filled once in the constructor, so cookies added
    /// to TagInfoByCookie later have no entry here.
    /// </summary>
    private readonly IDictionary<string, int> m_nameToCookieDict;
    /// <summary>
    /// Groups keyed by interval in milliseconds. AddTag keeps each info at most once per group,
    /// even when it holds several subscriptions at that interval.
    /// </summary>
    protected readonly IDictionary<int, IList<OpcUaServerTagInfo>> TagsByInterval;

    /// <summary>
    /// Guards TagInfoByCookie, TagsByInterval and the subscription and change state of the infos.
    /// </summary>
    private readonly object m_opcTagsLock;
    private IBatchService m_opcBatchService;
    private IOpcClientServiceCF m_opcServiceCf;

    private readonly IOpcUaItemHost m_mainThreadService;

    /// <summary>
    /// Replaced on every Subscribe call with the names of the known cookies in that call;
    /// PublishAllSubscribed publishes these names.
    /// </summary>
    private List<string> m_tmpSubscribedOpcNames;
    
    #endregion
    
    #region delegates

    /// <summary>
    /// cookies and values are parallel arrays. elapsedTime is the interval in milliseconds, or 0
    /// when the event comes from UnsubscribeTags.
    /// </summary>
    public delegate void ValuesChangedHandler(object sender, int[] cookies, VariantValue[] values, int elapsedTime);

    public event ValuesChangedHandler ValuesChanged;

    #endregion

    #region construction and destruction
    
    /// <summary>
    /// Gets the cached data item service as a lazy reference from the service container, then
    /// delegates to the main constructor.
    /// </summary>
    public OpcUaTagSubscriptionCache(IDictionary<int, OpcUaServerTagInfo> cookieToInfoDict, IOpcUaItemHost mainThreadService) : this(cookieToInfoDict, mainThreadService, ServiceContainerCF.GetServiceLazy<ICachedDataItemService>())
    {
    }

    public OpcUaTagSubscriptionCache(IDictionary<int, OpcUaServerTagInfo> cookieToInfoDict, IOpcUaItemHost mainThreadService, ILazy<ICachedDataItemService> cachedDataItemService)
    {
        m_mainThreadService = mainThreadService;

        //
        // set cookies to info
        //
        TagInfoByCookie = cookieToInfoDict;

        //
        // cached data item service
        //
        m_cachedDataItemService = cachedDataItemService;

        //
        // create lifetimes containers
        //
        m_releaseNaopContext = new ExplicitReleaseLifetimeContext();
        m_timeLimitedReleaseNaopContext = new TimeLimitedLifetimeContext(TimeSpan.FromSeconds(10)); // give some time to the application to update

        //
        // cookie to name
        //
        m_nameToCookieDict = new Dictionary<string, int>();
        // Dictionary.Add throws ArgumentException if two infos share a name, so every tag name
        // must be unique among the cookies.
        foreach (KeyValuePair<int, OpcUaServerTagInfo> pair in TagInfoByCookie)
        {
            m_nameToCookieDict.Add(pair.Value.Name, pair.Key);
        }

        TagsByInterval = new Dictionary<int, IList<OpcUaServerTagInfo>>();

        //
        // create lock for opcTags
        //
        m_opcTagsLock = new object();

        //
        // create time elapsed notification
        //
        IntervalNotifier = new IntervalElapsedNotifier();
        // Dispose detaches this handler before it disposes the notifier.
        IntervalNotifier.IntervalElapsed += intervalNotifier_IntervalElapsed;
    }
    
    #endregion

    /// <summary>
    /// Looked up in the service container on first use and kept. If the lookup returns null, it is
    /// repeated on the next access.
    /// </summary>
    private IBatchService m_BatchService
    {
        get
        {
            if (m_opcBatchService == null)
            {
                m_opcBatchService = ServiceContainerCF.GetService<IBatchService>();
            }
            return m_opcBatchService;
        }
    }

    /// <summary>
    /// Resolved from the container on first use and cached, in the same way as m_BatchService.
    /// </summary>
    private IOpcClientServiceCF m_UaClientServiceCf
    {
        get
        {
            if (m_opcServiceCf == null)
            {
                m_opcServiceCf = ServiceContainerCF.GetService<IOpcClientServiceCF>();
            }
            return m_opcServiceCf;
        }
    }
    
    #region tag access

    /// <summary>
    /// Unknown cookies get an empty name so opcNames stays aligned with cookies. The method returns
    /// true whenever it completes; the result for each cookie is in successry.
    /// </summary>
    public bool ReadTagValues(int[] cookies, out VariantValue[] values, out bool[] successry)
    {
        string[] opcNames;
        object lockObj = m_opcTagsLock;

        //
        // get the latest value
        //
        int count = cookies.Length;

        opcNames = new string[count];

        values = new VariantValue[count];

        successry = new bool[count];

        //
        // get opc tags names
        //
        lock (lockObj)
        {
            for (int i = 0; i < count; i++)
            {
                OpcUaServerTagInfo info;
                if (!TagInfoByCookie.TryGetValue(cookies[i], out info))
                {
                    opcNames[i] = string.Empty;
                    continue;
                }
                opcNames[i] = info.Name;
            }
        }
        
        IDictionary<string, VariantValue> tagValues;
        // One cookie is read from the cache under the time-limited context. Several cookies go
        // through a single controller batch, so [5] reads the cache while [5, 7] starts a batch
        // read.
        if (count == 1)
        {
            m_timeLimitedReleaseNaopContext.AddItems(opcNames); // dispose naop item sub
            tagValues = m_cachedDataItemService.Value.GetTagValues(opcNames, m_timeLimitedReleaseNaopContext);
        }
        else
        {
            tagValues = ReadFromController(opcNames);
        }
        
        //
        // get values
        //
        for (int i = 0; i < count; i++)
        {
            VariantValue tagValue;
            
            // A cookie succeeds only if its name has an entry and that entry is not null;
            // otherwise values[i] stays null.
            if (!tagValues.TryGetValue(opcNames[i], out tagValue))
            {    
                successry[i] = false;
            }
            else
            {
                values[i] = tagValue;
                successry[i] = tagValue != null;
            }
        }
    
        return true;
    }

    /// <summary>
    /// FindTag resolves each name to a tag. Distinct drops repeated tag objects, and OfType drops
    /// nulls and results that are not IBasicTag. A Value that is not a VariantValue becomes null
    /// here, so ReadTagValues reports it as failed.
    /// </summary>
    private IDictionary<string, VariantValue> ReadFromController(IEnumerable<string> tagNames)
    {
        IBasicTag[] tags = tagNames
            .Select((name) => m_UaClientServiceCf.FindTag(name))
            .Distinct()
            .OfType<IBasicTag>().ToArray();

        // Binds to the IConnectableTag overload, which only compiles because IBasicTag converts to
        // IConnectableTag.
        ReadFromController(tags);
        return tags.ToDictionary(_ => _.Name, _ => _.Value as VariantValue);
    }

    /// <summary>
    /// The steps must run in this order: find the controllers in use, start a batch on them, mark
    /// each tag with BatchRead, then commit. The string overload reads tag.Value only after this
    /// call returns.
    /// </summary>
    private void ReadFromController(IEnumerable<IConnectableTag> tags)
    {
        //
        // get data source items in use
        //
        IEnumerable<IDataSourceContainer> dataSourceContainers = m_BatchService.GetControllersInUse(tags);

        //
        // initiate a read batch
        //
        m_BatchService.BatchStart(dataSourceContainers);

        //
        // mark all tags for reading one by one
        //
        foreach (IConnectableTag tag in tags)
        {
            tag.BatchRead();
        }

        //
        // read the batch
        //
        m_BatchService.BatchCommit(dataSourceContainers);
    }

    /// <summary>
    /// A cookie succeeds as soon as it is known, before any write happens. If a name appears more
    /// than once, the last value wins: cookies [3, 3] with values [a, b] give one write of b.
    /// </summary>
    public bool WriteTagValues(int[] cookies, VariantValue[] vals, out bool[] successry)
    {
        string[] opcNames;
        IDictionary<string, VariantValue> opcNamesToTags;

        object lockObj = m_opcTagsLock;

        int count = cookies.Length;

        opcNames = new string[count];
        
        opcNamesToTags = new Dictionary<string, VariantValue>();

        successry = new bool[count];

        //
        // we update our tag info here, prepare for writing values
        //
        lock (lockObj)
        {
            for (int i = 0; i < count; i++)
            {
                OpcUaServerTagInfo info;
                if (!TagInfoByCookie.TryGetValue(cookies[i], out info))
                {
                    successry[i] = false;
                    opcNames[i] = string.Empty;
                    continue;
                }
                successry[i] = true;

                //
                // If the requested name already exist on this OPC server,
                // we retain the last requested value, without executing additional writes of
                // the same tag.
                //
                opcNames[i] = info.Name;

                if (opcNamesToTags.ContainsKey(info.Name))
                {
                    opcNamesToTags[info.Name] = vals[i];
                    continue;
                }

                
                opcNamesToTags.Add(info.Name, vals[i]);
                
            }
        }

        // As in ReadTagValues, one cookie writes through the cache with the time-limited context
        // and several cookies use one controller batch.
        if (count == 1)
        {
            m_timeLimitedReleaseNaopContext.AddItems(opcNamesToTags.Keys); // dispose naop item sub
            m_cachedDataItemService.Value.SetTagValues(opcNamesToTags, m_timeLimitedReleaseNaopContext);
        }
        else
        {
            WriteToController(opcNamesToTags);
        }

        return true;
    }

    private void WriteToController(IDictionary<string, VariantValue> tagValues)
    {
        // Names that FindTag cannot resolve to an IBasicTag are dropped here, and their entries in
        // successry stay true.
        IBasicTag[] tags = tagValues.Keys.Select((name) => m_UaClientServiceCf.FindTag(name)).OfType<IBasicTag>().ToArray();

        //
        // get all data source containers/address spaces
        //
        IEnumerable<IDataSourceContainer> dataSourceContainers = m_BatchService.GetControllersInUse((IEnumerable<IConnectableTag>)tags);

        //
        // initiate a write batch
        //
        m_BatchService.BatchStart(dataSourceContainers);

        //
        // mark all tags for writing one by one
        //
        for(int i = 0; i < tags.Length; i++)
        {
            // Looks up the value by tag.Name, so each resolved tag's Name must equal the key it
            // was found by.
            IBasicTag tag = tags[i];

            ((IConnectableTag)tag).BatchWrite(tagValues[tag.Name].Value);
        }

        //
        // write the batch changes
        //
        m_BatchService.BatchCommit(dataSourceContainers);
    }

    /// <summary>
    /// Unknown cookies get false and a fastest interval of 0. Each known cookie gets an interval no
    /// faster than its tag allows, and it joins that interval's group. Only names whose info had no
    /// subscription before this cookie was handled are queued for change events, so a tag that is
    /// already subscribed keeps a single handler.
    /// </summary>
    public bool Subscribe(int[] cookies, int[] intervalMillis, out int[] fastestPossibleIntervalMillis, out bool[] successry)
    {
        
        var newTags = new List<string>();
        uint count;
        m_tmpSubscribedOpcNames = new List<string>();
        object lockObj = m_opcTagsLock;
        lock (lockObj)
        {
            count = (uint)cookies.Length;
            successry = new bool[count];
            fastestPossibleIntervalMillis = new int[count];
            
            for (uint index = 0; index < count; ++index)
            {
                OpcUaServerTagInfo info;
                if (!TagInfoByCookie.TryGetValue(cookies[index], out info))
                {
                    successry[index] = false;
                    continue;
                }

                // Known names are recorded even when they are already subscribed, so
                // PublishAllSubscribed sends all of them.
                m_tmpSubscribedOpcNames.Add(info.Name);
                
                // new info to tag
                if (!info.HasAnySubscription)
                {
                    newTags.Add(info.Name);
                }

                // calculate fastest possible time
                fastestPossibleIntervalMillis[index] = FastestPossibleIntervalMillis(intervalMillis[index], info);

                // set tag
                AddTag(info, fastestPossibleIntervalMillis[index]);

                successry[index] = true;
            } // for
        } // lock

        // subscribe to tag changed event
        SubscribeTags(newTags);
        
        return true;
    }

    /// <summary>
    /// The cookies argument is ignored. The method publishes the current values of the names
    /// recorded by the last Subscribe call, with an elapsed time of 0.
    /// </summary>
    public bool PublishAllSubscribed(int[] cookies)
    {
        UnsubscribeTags(m_tmpSubscribedOpcNames);

        return true;
    }

    /// <summary>
    /// A cookie fails unless it is subscribed at its original interval. It then moves from the old
    /// group to the group for the new interval. Its change handler is left alone because the tag
    /// stays subscribed, and groups left empty are dropped together with their notifier intervals.
    /// </summary>
    public bool ChangeSubscriptionRates(int[] cookies, int[] originalIntervalMillis, int[] newIntervalMillis, out int[] fastestPossibleIntervalMillis, out bool[] successry)
    {
        lock (m_opcTagsLock)
        {
            uint count = (uint)cookies.Length;
            successry = new bool[count];
            fastestPossibleIntervalMillis = new int[count];
            
            for (uint index = 0; index < count; ++index)
            {
                OpcUaServerTagInfo info;
                if (!TagInfoByCookie.TryGetValue(cookies[index], out info))
                {
                    successry[index] = false;
                    continue;
                }

                if (!info.HasSubscription(originalIntervalMillis[index]))
                {
                    successry[index] = false;
                    continue;
                }
                
                // remove from old group
                RemoveTag(info, originalIntervalMillis[index]);

                fastestPossibleIntervalMillis[index] = FastestPossibleIntervalMillis(newIntervalMillis[index], info);

                // add to new group
                AddTag(info, fastestPossibleIntervalMillis[index]);

                successry[index] = true;
            }

        
            RemoveUnusedGroups();
        }
       
        return true;
    }

    /// <summary>
    /// Removes one subscription per cookie. When a tag has no subscription left at any interval,
    /// its change handler is detached and its name is queued for release from the lifetime context.
    /// </summary>
    public bool Unsubscribe(int[] cookies, int[] intervalMillis, out bool[] successry)
    {
        var notNeeded = new List<string>(cookies.Length);
        
        lock (m_opcTagsLock)
        { 

            uint count = (uint)cookies.Length;
            successry = new bool[count];

            for (uint index = 0; index < count; ++index)
            {
                OpcUaServerTagInfo info;
                if (!TagInfoByCookie.TryGetValue(cookies[index], out info))
                {
                    successry[index] = false;
                    continue;
                }

                if (!info.HasSubscription(intervalMillis[index]))
                {
                    successry[index] = false;
                    continue;
                }
                
                // remove subscription
                RemoveTag(info, intervalMillis[index]);
                
                if (!info.HasAnySubscription)
                {
                    notNeeded.Add(info.Name);
                    UnsubscribeTag(info);
                }
                
                successry[index] = true;
            }

            RemoveUnusedGroups();
        }
        // Runs after the lock is released.
        m_releaseNaopContext.ReleaseItems(notNeeded.ToArray()); // remove any opcua tag subscriptions
        return true;
    }

    /// <summary>
    /// Detaches the handler first, so the notifier no longer calls into this instance, then
    /// disposes the notifier.
    /// </summary>
    public void Dispose()
    {
        IntervalNotifier.IntervalElapsed -= intervalNotifier_IntervalElapsed;
        IntervalNotifier.Dispose();
    }
    #endregion

    #region time elapsed event
    
    /// <param name="time"> time elapsed since last notification</param>
    private void intervalNotifier_IntervalElapsed(TimeSpan time)
    {
        int[] tags;
        VariantValue[] valuesTags;
        
       
        // GetNextHandle is called first, and Start is called on both normal exits: when nothing
        // changed, and after ValuesChanged is raised.
        m_mainThreadService.GetNextHandle();

        lock (m_opcTagsLock)
        {
            
            int index;

            // The elapsed time in milliseconds is the group key, so it must equal a registered
            // interval exactly. A 250 ms interval gives 250 and finds group 250; any other value
            // finds no group and yields no cookies.
            tags = GetChangedTags(Convert.ToInt32(time.TotalMilliseconds));
            if (tags.Length == 0)
            {
                m_mainThreadService.Start();
                return;
            }

            valuesTags = new VariantValue[tags.Length];

            for (index = 0; index < tags.Length; ++index)
            {
                int validateCookie = tags[index];

                // Reads the current value from the cache. ValueChangedHandled then clears the
                // change mark for this interval, so the next tick only reports new changes.
                valuesTags[index] = m_cachedDataItemService.Value.GetTagValue(TagInfoByCookie[validateCookie].Name, m_releaseNaopContext);
                TagInfoByCookie[validateCookie].ValueChangedHandled(Convert.ToInt32(time.TotalMilliseconds));
            }
        }
        // call back to opc server application

        OnBv(tags, valuesTags, Convert.ToInt32(time.TotalMilliseconds));

        m_mainThreadService.Start();
    }

    private void tag_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        lock (m_opcTagsLock)
        {
            // Only changes to the Value property mark a tag.
            if (!e.PropertyName.Equals("Value"))
            {
                return;
            }

            IDataItemProxy tag = sender as IDataItemProxy;

            if( sender == null )
            {
                return;
            }

            string name = tag.DataItem.Name;
            // The indexer throws KeyNotFoundException if the item's name is not in the reverse map
            // built by the constructor.
            int validateCookie = m_nameToCookieDict[name];

            // The mark is read by GetChangedTags on the next elapsed interval of each group that
            // holds this info.
            TagInfoByCookie[validateCookie].MarkValueChanged();
        }
    }
    #endregion

    #region data source
 
    /// <summary>
    /// Names are added to the subscription lifetime context before GetTags is called with that
    /// context. Then one change handler is attached to each returned proxy.
    /// </summary>
    private void SubscribeTags(IEnumerable<string> tagNames)
    {
        //
        // first, register for tags
        //
        m_releaseNaopContext.AddItems(tagNames);
        
        //
        // for every tag we want, get a new notification when the tag changed
        //
        foreach (IDataItemProxy tag in m_cachedDataItemService.Value.GetTags(tagNames, m_releaseNaopContext).Values)
        {
            tag.PropertyChanged += tag_PropertyChanged;
        }
    }

    /// <summary>
    /// Reads the current values of the names and raises ValuesChanged with an elapsed time of 0; it
    /// detaches no handlers. Names missing from the reverse map or the value result are logged and
    /// skipped, so cookies and values stay parallel.
    /// </summary>
    private void UnsubscribeTags(IEnumerable<string> tagNames)
    {
        int nameCount = tagNames.Count();

        IList<int> correctCookies = new List<int>(nameCount);
        IList<VariantValue> values = new List<VariantValue>(nameCount);

        //
        // read all tags
        //
        var tagsValues = m_cachedDataItemService.Value.GetTagValues(tagNames, m_releaseNaopContext);
        foreach (string name in tagNames)
        {
            

            if (!m_nameToCookieDict.TryGetValue(name, out int cookie))
            {
                s_log.ErrorFormat("unsubscribeTags: tag '{0}' not found", name);
                continue;
            }

            if (!tagsValues.TryGetValue(name, out VariantValue val))
            {
                s_log.ErrorFormat("unsubscribeTags: val of tag '{0}' not found", name);
            }
            else
            {
                correctCookies.Add(cookie);
                values.Add(val);
            }
        }
        OnBv(correctCookies.ToArray(), values.ToArray(), 0);
    }

    /// <summary>
    /// Detaches the handler from the proxy that the cache returns for this name under the
    /// subscription context.
    /// </summary>
    private void UnsubscribeTag(OpcUaServerTagInfo info)
    {
        m_cachedDataItemService.Value.GetTag(info.Name, m_releaseNaopContext).PropertyChanged -= tag_PropertyChanged;
    }

    #endregion

    #region data

    /// <summary>
    /// Each call adds a subscription on the info, but the info enters the group list only once.
    /// Subscribing the same info at 500 ms twice gives two subscriptions and one list entry.
    /// </summary>
    private void AddTag(OpcUaServerTagInfo info, int cyclicTime)
    {
        info.AddSubscription(cyclicTime);

        // is it already in the group? 
        IList<OpcUaServerTagInfo> tagList = GetTagsByCycleTime(cyclicTime);
        if (tagList.Contains(info))
        {
            return;
        }

        tagList.Add(info);
    }


    /// <summary>
    /// The info leaves the group only when its last subscription at this interval is gone. The
    /// indexer throws if the group is missing, so callers first check HasSubscription.
    /// </summary>
    private void RemoveTag(OpcUaServerTagInfo info, int cyclicTime)
    {
        info.RemoveSubscription(cyclicTime);

        if (info.HasSubscription(cyclicTime))
        {
            return;
        }

        TagsByInterval[cyclicTime].Remove(info);   
    }

    #endregion // data

    #region utilities

    /// <summary>
    /// Does nothing when no handler is attached.
    /// </summary>
    private void OnBv(int[] cookies, VariantValue[] values, int elapsedtime)
    {
        ValuesChanged?.Invoke(this, cookies, values, elapsedtime);
    }

    /// <summary>
    /// Returns the cookies in the group for this interval whose infos are marked as changed for
    /// that interval. It returns an empty array if no group exists for the interval.
    /// </summary>
    private int[] GetChangedTags(int time)
    {
        if (!TagsByInterval.ContainsKey(time))
        {
            return new int[0];
        }
        return TagsByInterval[time].Where(info => info.HasValueChanged(time)).Select(info => info.Cookie).ToArray();
    }

    /// <summary>
    /// The empty keys are copied with ToArray before the loop, so removing them does not change the
    /// dictionary while it is being enumerated.
    /// </summary>
    private void RemoveUnusedGroups()
    {
        foreach (int time in TagsByInterval.Where(pair => pair.Value.Count == 0).Select(pair => pair.Key).ToArray())
        {
            TagsByInterval.Remove(time);
            IntervalNotifier.RemoveInterval(TimeSpan.FromMilliseconds(time));
        }
    }

    /// <summary>
    /// Creates the group on first use, which also registers its interval with the notifier.
    /// </summary>
    private IList<OpcUaServerTagInfo> GetTagsByCycleTime(int time)
    {
        if (!TagsByInterval.ContainsKey(time))
        {
            CreateGroup(time);
        }
        return TagsByInterval[time];
    }

    /// <summary>
    /// The dictionary key and the notifier interval use the same number of milliseconds, which the
    /// lookup in intervalNotifier_IntervalElapsed depends on.
    /// </summary>
    private void CreateGroup(int cyc)
    {
        TagsByInterval.Add(cyc, new List<OpcUaServerTagInfo>());
        IntervalNotifier.AddInterval(TimeSpan.FromMilliseconds(cyc));
    }

    /// <summary>
    /// Never faster than the tag allows: a request of 100 ms for a tag whose fastest rate is 500
    /// gives 500, and a request of 1000 stays 1000.
    /// </summary>
    private int FastestPossibleIntervalMillis(int wantedMillis, OpcUaServerTagInfo info)
    {
        return Math.Max(wantedMillis, info.FastestPossibleUpdateRate);
    }
    
    #endregion
}
