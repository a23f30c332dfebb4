/*
 * Control adapter for group boxes that adds nothing to WindowsControlCFAdapter.
 */
namespace Peldevio.ApplicationFramework.Controls.Script
{
	public class GroupBoxCFAdapter : WindowsControlCFAdapter
	{
	}
}
