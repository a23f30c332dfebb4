/*
 * Writes and reads the tag lists of several tag monitors, held in one dictionary with each list
 * keyed by a string.
 */
using System.Collections.Generic;
using Peldevio.ApplicationFramework.Interfaces.Tag;

namespace Peldevio.ApplicationFramework.Interfaces.TagMonitor
{
    public interface ITagMonitorDataFileHelper
    {
        void WriteTagMonitorTagsToFile(IDictionary<string, IList<string>> tagMonitorsTagLists);

        IDictionary<string, IList<string>> ReadTagMonitorTagsFromFile();
    }
}
