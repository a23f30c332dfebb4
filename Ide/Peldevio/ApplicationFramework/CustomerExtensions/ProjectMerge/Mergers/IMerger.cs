/*
 * Declares two kinds of merge step: one needs only the project pair, and the other also takes the
 * result built so far. A provider supplies a set of each kind.
 */
namespace Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers
{
    using System.Collections.Generic;

    public interface IMerger
    {
        Result.MergeResult Execute(MergeProjectsInfo mergeProjectsInfo);
    }

    public interface IResultDependentMerger
    {
        Result.MergeResult Execute(MergeProjectsInfo mergeProjectsInfo, Result.MergeResult currentMergeResult);
    }

    public interface IMergersProvider
    {
        IEnumerable<IMerger> GetParallelMergers();

        IEnumerable<IResultDependentMerger> GetResultMergers();
    }
}
