/*
 * Describes the action menu control that ActionMenuHostCF wraps: its layout, sizes, selection and
 * group colours, and the group list.
 */
using System.Drawing; 
using System.Windows.Forms; 
using Peldevio.ApplicationFramework.Common.Graphics.Logic; 
 
namespace Peldevio.ApplicationFramework.Controls.ActionMenu 
{ 
	public interface IActionMenu : IRescoControl 
	{ 
		/// <summary>
		/// Groups is read-only, and its contents change through AddGroup, ClearGroups or the
		/// returned list.
		/// </summary>
		ActionGroupListCF Groups 
		{ 
			get;
		} 
 
		ViewType ViewType 
		{ 
			get; set; 
		} 
 
		Orientation Orientation 
		{ 
			get; set; 
		} 
 
		/// <summary>
		/// The interface sets no range; ActionMenuHostCF filters sizes against its bounds before
		/// they reach here.
		/// </summary>
		int ItemHeight 
		{ 
			get; set; 
		} 
 
		int ItemWidth 
		{ 
			get; set; 
		} 
 
		int ImageHeight 
		{ 
			get; set; 
		} 
 
		int ImageWidth 
		{ 
			get; set; 
		} 
 
		int ScrollBarWidth 
		{ 
			get; set; 
		} 
 
		BrushCF SelectedBackground 
		{ 
			get; set; 
		} 
 
		Color SelectedForeground 
		{ 
			get; set; 
		} 
 
		BrushCF GroupBackground 
		{ 
			get; set; 
		} 
 
		Color GroupForeground 
		{ 
			get; set; 
		} 
 
		BrushCF SelectedGroupBackground 
		{ 
			get; set; 
		} 
 
		Color SelectedGroupForeground 
		{ 
			get; set; 
		} 
 
		Color SeparatorColor 
		{ 
			get; set; 
		} 
 
		void AddGroup(IActionGroup group); 
 
		void ClearGroups(); 
        
        void UpdateSymbols();
	} 
} 
