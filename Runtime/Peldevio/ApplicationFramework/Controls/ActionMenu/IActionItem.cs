/*
 * Describes one entry of an action group: its label, symbol settings, image and owning group. It
 * raises property-change notifications as well as Selected and DisplayNameChanged events.
 */
using System; 
using System.ComponentModel; 
using System.Drawing; 
 
namespace Peldevio.ApplicationFramework.Controls.ActionMenu 
{ 
	public interface IActionItem : INotifyPropertyChanged 
	{ 
		string DisplayName 
		{ 
			get; set; 
		} 
 
		string SymbolName 
		{ 
			get; set; 
		} 
 
		bool SymbolTransparent 
		{ 
			get; set; 
		} 
 
		double SymbolHeight 
		{ 
			get; set; 
		} 
 
		double SymbolWidth 
		{ 
			get; set; 
		} 
 
		Bitmap Image 
		{ 
			get;
		} 

		IActionGroup Group 
		{ 
			get;
		} 
 
		event EventHandler Selected; 

		event EventHandler DisplayNameChanged; 
 
		void NotifySelected(); 
	} 
}
