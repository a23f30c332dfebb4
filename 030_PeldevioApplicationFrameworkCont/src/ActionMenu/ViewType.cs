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
    }
}
