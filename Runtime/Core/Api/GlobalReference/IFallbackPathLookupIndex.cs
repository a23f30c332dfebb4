/*
 * Declares typed object lookups by path, or of all objects outside the excluded roots.
 */
namespace Core.Api.GlobalReference
{
    public interface IFallbackPathLookupIndex
    {
        T GetObject<T>(string path) where T : class;

        T[] GetObjects<T>(string[] excludedRoots, bool recurse = true) where T : class;
    }
}
