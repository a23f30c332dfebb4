/*
 * Caller sets the enabled state; the base's first argument is fixed false.
 */
namespace Peldevio.ApplicationFramework.Common.Features.Ribbon
{
    public class ShowRecentProjectsFeature : Feature
    {
        public ShowRecentProjectsFeature(bool isEnabled) : base(false, isEnabled)
        {
        }
    }
}
