/*
 * Declares a root-named index that returns typed objects by path, or all objects of one type.
 */
namespace Core.Api.GlobalReference
{
    public interface IPathLookupIndex
    {
        string RootName { get; }

        T GetObject<T>(string path) where T : class;

        T[] GetObjects<T>(bool includeMembers = true) where T : class;
    }
}
