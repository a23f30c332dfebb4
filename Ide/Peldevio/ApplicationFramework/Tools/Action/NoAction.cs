/*
 * Declares one empty method whose attribute marks it as the "None" action, in its own group, with
 * key panel support and no headless support.
 */
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.Action
{
	public class NoAction
	{
		[ActionAttribute(true, Name = "None", ActionName = "None", Image = "pack://application:,,,/ResourcesIde;component/Images/Actions/none.png", GroupName = "NoneActionGroup", KeyPanelIsSupported = KeyPanelSupport.Supported, HeadlessIsSupported = HeadlessSupport.Unsupported)]
		public void None()
		{
		}
	}
}
