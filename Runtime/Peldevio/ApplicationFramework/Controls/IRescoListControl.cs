/*
 * Adds list styling to a selection control: row height, an alternate background brush and
 * foreground colour, and a separator colour and visibility.
 */
using System.Drawing;

using Peldevio.ApplicationFramework.Common.Graphics.Logic;

namespace Peldevio.ApplicationFramework.Controls
{
	public interface IRescoListControl : IRescoSelectionControl
	{
		int ItemHeight
		{
			get;  set;
		}

		BrushCF AlternateBackground
		{
			get; set;
		}

		Color AlternateForeground
		{
			get; set;
		}

		Color SeparatorColor
		{
			get; set;
		}

		bool IsSeparatorVisible
		{
			get; set;
		}
	}
}
