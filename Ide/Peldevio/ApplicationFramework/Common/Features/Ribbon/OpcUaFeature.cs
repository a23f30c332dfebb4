/*
 * Caller sets enabled state; the base's first argument is fixed false.
 */
namespace Peldevio.ApplicationFramework.Common.Features.Ribbon
{
    public class OpcUaFeature : Feature
    {
        public OpcUaFeature(bool isEnabled) : base(false, isEnabled)
        {
        }
    }
}
