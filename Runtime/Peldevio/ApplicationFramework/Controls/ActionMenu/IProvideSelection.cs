/*
 * Lets a control report the item under a point and raise mouse and selection-change events.
 */
using System.Drawing;
using System.Windows.Forms; 

namespace Peldevio.ApplicationFramework.Controls.ActionMenu
{
	public interface IProvideSelection
	{
		object GetItemAtPoint(Point enterPoint);

		event MouseEventHandler MouseDown;  

		event MouseEventHandler MouseUp;  

		event System.EventHandler SelectionChanged;
	}
}
