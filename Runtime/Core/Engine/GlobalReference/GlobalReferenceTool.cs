/*
 * Resolves dotted path strings to objects. Each path is routed by its first segment to the index
 * registered under that root name, and if that fails it goes to an optional fallback index. Before
 * routing, a leading "\\This\" prefix and then a "Globals." prefix are stripped, both
 * case-insensitively. Indices are added and removed at run time through the register methods. The
 * tool publishes itself as the global reference service.
 */
using System.Linq;
using Core.Api.GlobalReference;
using Core.Engine.Utilities;
using System.Collections.Generic;
using Core.Utilities.Assertion;

namespace Core.Engine.GlobalReference
{
    public sealed class GlobalReferenceTool : Tool, IGlobalReferenceService
    {
        private const string globalsKeyWord = "Globals.";
        // The local project's root as tag paths name it (e.g. the report's tag resolver's "\\This\Tags.D1").
        private const string thisKeyWord = @"\\This\";
        private readonly IFallbackPathLookupIndex fallbackLookupIndex;
        /// <summary>
        /// Keyed by each index's RootName with the default string comparer, so root lookups are
        /// case-sensitive even though prefix stripping is not.
        /// </summary>
        private readonly Dictionary<string, IPathLookupIndex> pathLookupIndices;

        public GlobalReferenceTool()
            : this(null)
        {
        }

        public GlobalReferenceTool(IFallbackPathLookupIndex fallbackLookupIndex)
        {
            this.fallbackLookupIndex = fallbackLookupIndex;
            pathLookupIndices = new Dictionary<string, IPathLookupIndex>();
        }

        public bool Exists(string path)
        {
            return GetObject<object>(path) != null;
        }

        public T GetObject<T>(string path) where T : class
        {
            if (string.IsNullOrEmpty(path))
            {
                return null;
            }

            // The "\\This\" check runs before the "Globals." check, so "\\This\Globals.Tags.D1"
            // becomes "Tags.D1" and routes to key "Tags". "Globals.\\This\..." keeps its "\\This\"
            // part.
            path = RemoveKeyWord(path);
            var key = ExtractReference(path);
            // A registered index that returns null does not end the lookup; the same stripped path
            // is then tried on the fallback index.
            if (pathLookupIndices.ContainsKey(key))
            {
                var @object = pathLookupIndices[key].GetObject<T>(path);
                if (@object != null)
                {
                    return @object;
                }
            }
            if (!IsFallbackPathLookupIndexSet())
            {
                return null;
            }
            return fallbackLookupIndex.GetObject<T>(path);
        }

        public T[] GetObjects<T>(bool includeMembers = true) where T : class
        {
            List<T> objects = new List<T>();
            foreach (IPathLookupIndex pathLookups in pathLookupIndices.Values)
            {
                objects.AddRange(pathLookups.GetObjects<T>(includeMembers));
            }
            if (IsFallbackPathLookupIndexSet())
            {
                // The fallback receives the root names of every registered index along with the
                // flag.
                objects.AddRange(fallbackLookupIndex.GetObjects<T>(pathLookupIndices.Values.Select(w => w.RootName).ToArray(), includeMembers));
            }
            return objects.ToArray();
        }

        public T[] GetObjects<T>(string rootName, bool includeMembers = true) where T : class
        {
            // Only the named index is queried. An unregistered rootName throws
            // KeyNotFoundException, and the fallback is not consulted.
            return pathLookupIndices[rootName].GetObjects<T>(includeMembers);
        }

        public void RegisterPathLookupIndex(IPathLookupIndex pathLookupIndex)
        {
            Assert.IsNotNull(pathLookupIndex, "The value cannot be null");
            Assert.IsNotNullOrEmpty(pathLookupIndex.RootName, "The value cannot be null or an empty string");
            // Dictionary.Add throws ArgumentException if another index already uses this root
            // name.
            pathLookupIndices.Add(pathLookupIndex.RootName, pathLookupIndex);
        }

        public void UnregisterPathLookupIndex(IPathLookupIndex pathLookupIndex)
        {
            Assert.IsNotNull(pathLookupIndex, "The value cannot be null");
            Assert.IsNotNullOrEmpty(pathLookupIndex.RootName, "The value cannot be null or an empty string");
            IPathLookupIndex lookupIndex;
            if (!pathLookupIndices.TryGetValue(pathLookupIndex.RootName, out lookupIndex))
            {
                return;
            }
            // Reference comparison: an entry is removed only when this exact instance is the one
            // registered. A different index under the same root name is left in place without
            // error.
            if (lookupIndex == pathLookupIndex)
            {
                pathLookupIndices.Remove(pathLookupIndex.RootName);
            }

        }

        protected override void RegisterServices()
        {
            RegisterService<IGlobalReferenceService>(this);
        }

        protected override void Init()
        {
        }

        protected override void Run()
        {
        }

        protected override void Stop()
        {
        }

        private bool IsFallbackPathLookupIndexSet()
        {
            return fallbackLookupIndex != null;
        }

        private static string RemoveKeyWord(string path)
        {
            if (path.StartsWith(thisKeyWord, System.StringComparison.OrdinalIgnoreCase))
            {
                path = path.Substring(thisKeyWord.Length);
            }

            return path.StartsWith(globalsKeyWord, System.StringComparison.OrdinalIgnoreCase)
                ? path.Substring(globalsKeyWord.Length)
                : path;
        }

        private static string ExtractReference(string path)
        {
            // A path without a dot is its own key. An empty result after stripping, such as from
            // "Globals.", yields an empty key.
            return path.Split('.').First();
        }
    }
}
