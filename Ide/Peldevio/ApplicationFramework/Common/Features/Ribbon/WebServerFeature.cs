/*
 * Caller sets enabled state; the base's first argument is fixed false.
 */
namespace Peldevio.ApplicationFramework.Common.Features.Ribbon
{
    public class WebServerFeature : Feature
    {
        public WebServerFeature(bool isEnabled) : base(false, isEnabled)
        {
        }
    }
}
