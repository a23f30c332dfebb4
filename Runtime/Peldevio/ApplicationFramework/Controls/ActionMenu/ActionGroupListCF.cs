/*
 * Keeps the action menu's groups in a sortable binding list that raises list-changed events only
 * in design mode and won't remove its last group.
 */
using Peldevio.ApplicationFramework.Common.Collections; 
using Core.Controls.Api.Designer; 
 
namespace Peldevio.ApplicationFramework.Controls.ActionMenu 
{ 
	public class ActionGroupListCF : SortableBindingList<IActionGroup> 
	{ 
		public const int MinimumNumberOfGroups = 1; 
 
		public ActionGroupListCF() 
		{ 
			if (PeldevioDesignerProperties.IsInDesignMode) 
			{ 
				// Handle this in a way that it won't take hits in runtime. 
				this.RaiseListChangedEvents = true; 
			} 
			else 
			{ 
				this.RaiseListChangedEvents = false; 
			} 
		} 
 
		protected override void RemoveItem(int index) 
		{ 
			// With one group left, the request is dropped without error, whatever the index.
			if (this.Count > MinimumNumberOfGroups) 
			{ 
				base.RemoveItem(index); 
			} 
		} 
	} 
} 
