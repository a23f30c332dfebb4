/*
 * Declares a Feature subclass that passes a constant true and the caller's isEnabled value to its
 * base constructor.
 */
namespace Peldevio.ApplicationFramework.CustomerExtensions.MergeUiIde.Features
{
	public sealed class InformationDesignerImportAllowedFeature : Common.Features.Feature
	{
        public InformationDesignerImportAllowedFeature(bool isEnabled) : base(true, isEnabled)
        {

        }
	}
}
