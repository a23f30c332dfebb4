/*
 * Describes a check box cell by its name, bounds and check-cell data member name.
 */
using System.Drawing;


namespace Peldevio.ApplicationFramework.Controls.TouchListBox
{
	public interface ICheckBoxCell
	{
		string CheckCellDataMemberName 
		{ 
			get;
			set;
		}

		string Name
		{
			get;
			set;
		}

		Rectangle Bounds
		{
			get;
			set;
		}
	}
}
