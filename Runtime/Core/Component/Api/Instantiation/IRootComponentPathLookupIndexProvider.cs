/*
 * Contract that maps a name and a default path lookup index to an index.
 */
using Core.Api.GlobalReference;

namespace Core.Component.Api.Instantiation
{
    #region Using Statements

    #endregion

    public interface IRootComponentPathLookupIndexProvider
    {
        IPathLookupIndex Provide(string name, IPathLookupIndex defaultRootComponentPathLookupIndex);
    }
}
