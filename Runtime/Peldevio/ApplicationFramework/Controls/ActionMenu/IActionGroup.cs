/*
 * Describes one action menu group: a display name, a symbol with size and transparency, an image
 * and its items.
 */
using System; 
using System.Drawing; 
using System.ComponentModel; 
 
namespace Peldevio.ApplicationFramework.Controls.ActionMenu 
{ 
	public interface IActionGroup 
	{ 
		string DisplayName 
		{ 
			get;
			set;
		} 

        string SymbolName
        {
            get; set;
        }

		Bitmap Image
		{
			get;
		}

		/// <summary>
		/// Items has no setter, so callers change a group's items through the returned list.
		/// </summary>
		BindingList<IActionItem> Items
		{
			get;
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

		event EventHandler DisplayNameChanged; 
	} 
}
