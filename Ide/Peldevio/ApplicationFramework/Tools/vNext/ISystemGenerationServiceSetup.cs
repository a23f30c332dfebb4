/*
 * Internal setup for system generation: sets type gaps for a project path and its run state, and
 * hands out brand, feature and target providers.
 */
namespace Peldevio.ApplicationFramework.Tools.vNext
{
    internal interface ISystemGenerationServiceSetup
    {
        void SetTypeGaps(string projectPath, bool isBeingInRunningProcess, bool isBeingRunning);
        IBrandProvider GetBrandProvider();
        IFeatureProvider GetFeatureProvider();
        ITargetProvider GetTargetProvider();
    }
}
