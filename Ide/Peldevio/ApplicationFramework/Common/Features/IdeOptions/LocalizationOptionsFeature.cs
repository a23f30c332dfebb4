/*
 * Feature whose enabled state comes from the caller; passes false as the base's first argument.
 */
namespace Peldevio.ApplicationFramework.Common.Features.IdeOptions
{
    public class LocalizationOptionsFeature : Feature
    {
        public LocalizationOptionsFeature(bool isEnabled)
            : base(false, isEnabled)
        {
        }
    }
}
