namespace Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Project
{
    using Mergers;

    /// <summary>
    /// Classes implementing this interface should perform all necessary pre-merge validation that is
    /// not performed by a merger.
    /// </summary>
    /// <remarks>Implementers should not use an object which implements both this interface and <see cref="IMerger"/></remarks>
    public interface IPreMergeValidator
    {
        /// <summary>
        /// Returns the status and gives an error message through the out parameter.
        /// </summary>
        ValidationStatus ValidateAll(MergeProjectsInfo mergeProjectsInfo, out string errorMessage);
    }
}
