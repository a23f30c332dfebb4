/*
 * Declares a parameterless command that runs one merge step and returns its MergeResult.
 */
namespace Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers
{
    public interface IMergeCommand
    {
        Result.MergeResult Execute();
    }
}
