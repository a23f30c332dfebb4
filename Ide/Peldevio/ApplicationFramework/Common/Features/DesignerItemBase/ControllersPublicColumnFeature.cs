/*
 * Feature whose enabled state comes from the caller; passes false as the base's first argument.
 */
namespace Peldevio.ApplicationFramework.Common.Features.DesignerItemBase
{
    public class ControllersPublicColumnFeature : Feature
    {
        public ControllersPublicColumnFeature(bool isEnabled) : base(false, isEnabled)
        {
        }
    }
}
