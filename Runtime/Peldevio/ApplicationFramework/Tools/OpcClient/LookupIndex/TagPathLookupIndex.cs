/*
 * Wraps a default path lookup index and adds every OPC tag from the global controller to object
 * listings that ask for tags or data source values with members included. Path lookups and the
 * root name go straight to the wrapped index.
 */
using System.Collections.Generic;
using System.Linq;
using Core.Api.GlobalReference;
using Core.Api.DataSource;
using Peldevio.ApplicationFramework.Interfaces.Tag;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Common.Utilities;
using Core.Utilities.Utilities;

namespace Peldevio.ApplicationFramework.Tools.OpcClient.LookupIndex
{
    /// <summary>
    /// Custom <see cref="IPathLookupIndex"/> which do not include datasource to the search
    /// </summary>
    internal sealed class TagPathLookupIndex : IPathLookupIndex
    {
        private readonly IPathLookupIndex m_DefaulPathLookupIndex;
        private readonly LazyCF<IBasicTag[]> m_TagsCache;

        public TagPathLookupIndex(IGlobalController globalController, IPathLookupIndex defaultLookupIndex)
        {
            m_DefaulPathLookupIndex = defaultLookupIndex;
            // Fetching all tags is deferred to a LazyCF until the first listing needs them.
            m_TagsCache = new LazyCF<IBasicTag[]>(() => globalController.GetAllTags<IBasicTag>(TagsPredicate.AllOpcTagTypes).ToArray());
        }

        T IPathLookupIndex.GetObject<T>(string path)
        {
            return m_DefaulPathLookupIndex.GetObject<T>(path);
        }

        T[] IPathLookupIndex.GetObjects<T>(bool includeMembers)
        {
            var defaultObjects = m_DefaulPathLookupIndex.GetObjects<T>(includeMembers);
            var result = new List<T>(defaultObjects);

            // Tags are appended only when T can be a tag or a data source value and members were
            // requested. The default results come first, and the appended tags are filtered by
            // OfType so each one matches T.
            if (IsCandidate<T>() &&
                includeMembers)
            {
                var allTags = m_TagsCache.Value.OfType<T>();
                result.AddRange(allTags);
            }

            return result.ToArray();
        }

        private bool IsCandidate<T>()
        {
            var typeT = typeof(T);
            // For example, T = IBasicTag or any interface that derives from it qualifies, while T
            // = object does not, because object isn't assignable to IBasicTag.
            return typeof(IBasicTag).IsAssignableFrom(typeT) ||
                typeof(IDataSourceValue).IsAssignableFrom(typeT);
        }

        string IPathLookupIndex.RootName
        {
            get { return m_DefaulPathLookupIndex.RootName; }
        }
    }
}
