/*
 * Feature whose enabled state comes from the caller; passes false as the base's first argument.
 */
namespace Peldevio.ApplicationFramework.Common.Features.DesignerItemBase
{
    public class TagsPublicColumnFeature : Feature
    {
        public TagsPublicColumnFeature(bool isEnabled) : base(false, isEnabled)
        {
        }
    }
}
