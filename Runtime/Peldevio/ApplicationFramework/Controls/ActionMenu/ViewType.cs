using Peldevio.ApplicationFramework.Attributes;

namespace Peldevio.ApplicationFramework.Controls.ActionMenu
{
    /// <summary>
    /// Layout styles of the action menu; the attributes give the designer's display and description
    /// text keys.
    /// </summary>
    public enum ViewType
    {
		[EnumDisplayName("BarViewType", "BarViewTypeDescription")]
		Bar,

		[EnumDisplayName("ExpandViewType", "ExpandViewTypeDescription")]
		Expand,
		
		[EnumDisplayName("TabViewType", "TabViewTypeDescription")]
		Tab,

		// Names the desktop action menu and its host use: the first three for the same layouts.
		Toolbar = Bar,
		ActionPage = Expand,
		Tabs = Tab,
		Text,
		Image,
    }
}
