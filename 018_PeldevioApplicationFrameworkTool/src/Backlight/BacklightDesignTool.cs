using System.ComponentModel.Composition;
using System.Text;
using Core.Api.Tools;
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Interfaces;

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
			// The display name is set in the constructor, so it is in place before Init runs.
			Name = ApplicationFrameworkResources.MyResources.GetString(ApplicationFrameworkResources.ToolBacklight);
		}

		/// <summary>
		/// Offers the backlight settings action.
		/// </summary>
		protected override void Init()
		{
			base.Init();
			GetService<IActionService>().AddActionTypeFromTool(typeof(IBacklightService));
		}

		protected override void RegisterFeatureAccess()
		{
			base.RegisterFeatureAccess();
		}
	}
}
