using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.Interfaces.OpcClient
{
    /// <summary>
    /// Walks structured tags: their paths and their member tags.
    /// </summary>
    public interface ITagTraverser
    {
        IEnumerable<string> GetAllPaths(ITag[] tags);

        IEnumerable<IGlobalDataItemBase> GetFlattenedDataItems(ITag tag);

        IEnumerable<IGlobalDataItemBase> GetFlattenedDataItems(IEnumerable<ITag> tags);
    }
}
