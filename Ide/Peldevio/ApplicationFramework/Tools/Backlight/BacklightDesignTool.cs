/*
 * Exports a backlight design tool whose localized name is set at construction; its overrides only
 * defer to the base class.
 */
using System.ComponentModel.Composition;
using System.Text;
using Core.Api.Tools;
using Peldevio.ApplicationFramework.Common.Tools;

namespace Peldevio.ApplicationFramework.Tools.Backlight
{
	/// <summary>
	/// バックライトツールクラス
	/// </summary>
	[Export(typeof(ITool))]
	public class BacklightDesignTool : ToolBaseIde
	{
		public BacklightDesignTool()
		{
			// Name is set in the constructor, so it is already present before Init runs.
			Name = ApplicationFrameworkResources.MyResources.GetString(ApplicationFrameworkResources.ToolBacklight);
		}

		protected override void Init()
		{
			base.Init();
		}

		protected override void RegisterFeatureAccess()
		{
			base.RegisterFeatureAccess();
		}
	}
}
