/*
 * Caller sets enabled state; the base's first argument is fixed false.
 */
namespace Peldevio.ApplicationFramework.Common.Features.Ribbon
{
    public class OpenProjectFeature : Feature
    {
        public OpenProjectFeature(bool isEnabled) : base(false, isEnabled)
        {
        }
    }
}
