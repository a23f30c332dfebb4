/*
 * Declares a Feature subclass that passes true and the caller's isEnabled value to its base.
 */
namespace Peldevio.ApplicationFramework.CustomerExtensions.MergeUiIde.Features
{
    public class PrivateRecipeFeature : Common.Features.Feature
    {
        public PrivateRecipeFeature(bool isEnabled) : base(true, isEnabled)
        {

        }
    }
}
