/*
 * Shape adapter for groups that adds nothing to ShapeCFAdapter.
 */
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Common.Graphics.Logic;

namespace Peldevio.ApplicationFramework.Controls.Script
{
	public class GroupCFAdapter : ShapeCFAdapter
	{
	}
}
