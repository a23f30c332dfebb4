/*
 * Lifetime context whose items are added explicitly by tag name, at construction or later through
 * AddItems, and kept as keys of the base class's m_ActiveTags with null values. It reports
 * HasCaredForItems once any name has been added.
 */
using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.Tools.CachedDataItem
{
    public class ExplicitReleaseLifetimeContext : LifetimeContextBase<object>
    {
        public ExplicitReleaseLifetimeContext()
        { }

        public ExplicitReleaseLifetimeContext(IEnumerable<string> tagNames)
        {
            AddItems(tagNames);
        }

        public void AddItems(IEnumerable<string> tagNames)
        {
            lock (m_ActiveItemsLock)
            {
                foreach (string tagName in tagNames)
                {
                    // Duplicate names are skipped, and the flag is set only when a new name is
                    // actually added.
                    if (!m_ActiveTags.ContainsKey(tagName))
                    {
                        m_IsCared = true;
                        m_ActiveTags.Add(tagName, null);
                    }
                }
            }
        }

        protected override bool HasCaredForItems => m_IsCared;


        private bool m_IsCared = false;
    }
}
