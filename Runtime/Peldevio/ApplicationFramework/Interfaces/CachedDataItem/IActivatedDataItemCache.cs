using System.Collections.Generic;
using Peldevio.ApplicationFramework.Interfaces.Tag;

namespace Peldevio.ApplicationFramework.Interfaces.CachedDataItem
{
    /// <summary>
    /// The active proxies of the cached tags.
    /// </summary>
    public interface IActivatedDataItemCache
    {
        void AddDataItems(IEnumerable<IBasicTag> tags);

        IDataItemProxy GetDataItem(string tagName);

        void RemoveDataItems(IEnumerable<string> tagNames);
    }
}
