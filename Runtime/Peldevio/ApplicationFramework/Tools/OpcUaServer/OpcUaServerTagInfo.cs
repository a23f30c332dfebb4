/*
 * Tracks OPC UA subscriptions to one tag, grouped by update rate, with a reference count per rate.
 * AddSubscription and RemoveSubscription adjust the count, and a rate is dropped when its count
 * reaches zero. MarkValueChanged flags every subscribed rate; each rate is then checked with
 * HasValueChanged and cleared with ValueChangedHandled, so every rate sees a change independently
 * of the others.
 */
using Peldevio.ApplicationFramework.Interfaces.Tag;
using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.Tools.OpcUaServer
{
    public class OpcUaServerTagInfo
    {
        /// <summary>
        /// Keyed by update rate; an entry exists only while its count is above zero.
        /// </summary>
        private readonly IDictionary<int, OpcUaServerSubscriptionInfo> subscriptions;
        private readonly IBasicTag tag;
        private int cookie;
        public OpcUaServerTagInfo(IBasicTag tag, int cookie)
        {
            this.tag = tag;
            Cookie = cookie;
            subscriptions = new Dictionary<int, OpcUaServerSubscriptionInfo>();
        }
        public string Name
        { 
            get 
            { 
                return Tag.Name; 
            } 
        }
        public IBasicTag Tag
        {
            get
            {
                return tag;
            }
        }
        public int Cookie
        {
            get
            {
                return cookie;
            }
            private set
            {
                cookie = value;
            }
        }
        public int FastestPossibleUpdateRate
        {
            get
            {
                return Tag.UpdateRate;
            }
        }
        public bool HasAnySubscription
        {
            get
            {
                return subscriptions.Count > 0;
            }
        }
        public void AddSubscription(int updateRate)
        {
            // The first subscription at a rate creates its record; for example, two calls with
            // 1000 leave one entry with a count of 2.
            if (!subscriptions.TryGetValue(updateRate, out var subscriptionInfo))
            {
                subscriptionInfo = new OpcUaServerSubscriptionInfo();
                subscriptions.Add(updateRate, subscriptionInfo);
            }
            subscriptionInfo.ReferenceCount++;
        }
        public void RemoveSubscription(int updateRate)
        {
            // Removing at a rate that has no entry does nothing, so extra removals cannot push a
            // count below zero.
            if (!subscriptions.TryGetValue(updateRate, out var subscriptionInfo))
            {
                //nothing to do
                return;
            }
            subscriptionInfo.ReferenceCount--;
            // For example, a count of 2 drops to 1 and the entry stays; when it drops from 1 to 0,
            // the entry is removed along with its pending changed flag.
            if (subscriptionInfo.ReferenceCount > 0)
            {
                //still in use
                return;
            }
            subscriptions.Remove(updateRate);
        }
        public int GetSubscriptionCount(int updateRate)
        {
            if (!subscriptions.TryGetValue(updateRate, out var subscriptionInfo))
            {
                return 0;
            }
            return subscriptionInfo.ReferenceCount;
        }
        public bool HasSubscription(int updateRate)
        {
            return GetSubscriptionCount(updateRate) > 0;
        }
        public void MarkValueChanged()
        {
            // Only rates that currently have subscribers get flagged, so a change with no
            // subscribers is not remembered and a later subscriber starts with the flag false.
            if (!HasAnySubscription)
            {
                return;
            }
            foreach (var subscriptionInfo in subscriptions.Values)
            {
                subscriptionInfo.HasValueChanged = true;
            }
        }
        public bool HasValueChanged(int updateRate)
        {
            // An unknown rate reports false, so polling a rate nobody subscribed to never reports
            // a change.
            if (!subscriptions.TryGetValue(updateRate, out var subscriptionInfo))
            {
                return false;
            }
            return subscriptionInfo.HasValueChanged;
        }
        public void ValueChangedHandled(int updateRate)
        {
            if (!subscriptions.TryGetValue(updateRate, out var subscriptionInfo))
            {
                return;
            }
            subscriptionInfo.HasValueChanged = false;
        }
    }
}
