/*
 * Declares path existence checks, typed lookups, listings overall or under one root name, and
 * registration and removal of path lookup indexes.
 */
namespace Core.Api.GlobalReference
{
    public interface IGlobalReferenceService
    {
        bool Exists(string path);

        T GetObject<T>(string path) where T : class;

        T[] GetObjects<T>(bool includeMembers = true) where T : class;

        T[] GetObjects<T>(string rootName, bool includeMembers = true) where T : class;

        void RegisterPathLookupIndex(IPathLookupIndex pathLookupIndex);

        void UnregisterPathLookupIndex(IPathLookupIndex pathLookupIndex);
    }
}
