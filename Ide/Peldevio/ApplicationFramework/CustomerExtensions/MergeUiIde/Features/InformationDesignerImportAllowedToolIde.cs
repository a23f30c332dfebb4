/*
 * Exported through MEF as an ITool, this tool keeps the base feature registrations and then
 * registers one more: an InformationDesignerImportAllowedFeature.
 */
using System.ComponentModel.Composition;

using Core.Api.Feature;
using Core.Api.Tools;

using Peldevio.ApplicationFramework.Common.Tools;

namespace Peldevio.ApplicationFramework.CustomerExtensions.MergeUiIde.Features
{
	[Export(typeof(ITool))]
	public class InformationDesignerImportAllowedToolIde : ToolBaseIde
	{
		protected override void RegisterFeatureAccess()
		{
			base.RegisterFeatureAccess();

			// The false argument is the isEnabled value that the feature hands to its Feature
			// base.
			RegisterFeatureAccess(new InformationDesignerImportAllowedFeature(false));
		}
	}
}
