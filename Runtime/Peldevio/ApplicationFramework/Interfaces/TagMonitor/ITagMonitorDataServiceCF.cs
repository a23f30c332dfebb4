/*
 * Keeps a list of tag names per tag monitor id, with single-tag add and remove plus removal of a
 * whole list. ReadTags and GetTags share one signature.
 */
using System.Collections.Generic;
using Peldevio.ApplicationFramework.Interfaces.Tag;

namespace Peldevio.ApplicationFramework.Interfaces.TagMonitor
{
    public interface ITagMonitorDataServiceCF
    {
        IList<string> ReadTags(string tagMonitorId);

        void AddTag(string tagMonitorId, string tagName);

        void RemoveTag(string tagMonitorId, string tagName);

        void RemoveTags(string tagMonitorId);

        IList<string> GetTags(string tagMonitorId);
    }
}
