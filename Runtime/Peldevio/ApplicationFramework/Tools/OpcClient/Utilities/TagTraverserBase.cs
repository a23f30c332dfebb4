/*
 * Defines the tag-traversal contract and leaves path listing and flattening to subclasses. The
 * single-tag overload wraps the tag in a one-element array, and a helper maps plain data items to
 * their names prefixed by a given path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Peldevio.ApplicationFramework.Interfaces.StructuredType;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.OpcClient;

namespace Peldevio.ApplicationFramework.Tools.OpcClient.Utilities
{
    public abstract class TagTraverserBase : ITagTraverser
    {
        public abstract IEnumerable<string> GetAllPaths(ITag[] tags);

        public virtual IEnumerable<IGlobalDataItemBase> GetFlattenedDataItems(ITag tag)
        {
            return GetFlattenedDataItems(new[] { tag });
        }

        public abstract IEnumerable<IGlobalDataItemBase> GetFlattenedDataItems(IEnumerable<ITag> tags);

        protected IEnumerable<string> GetDataItemFullPath(IEnumerable<IGlobalDataItem> tags, string pathToAppend = "")
        {
            return tags.Select(a => a.Name.AddPrefix(pathToAppend));
        }
    }
}
