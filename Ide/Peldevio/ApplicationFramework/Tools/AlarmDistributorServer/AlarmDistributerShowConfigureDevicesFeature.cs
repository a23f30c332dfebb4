/*
 * A feature whose base constructor receives the negation of isEnabled first and isEnabled itself
 * second.
 */
using Peldevio.ApplicationFramework.Common.Features;

namespace Peldevio.ApplicationFramework.Tools.AlarmDistributorServer
{
	public class AlarmDistributerShowConfigureDevicesFeature
		: Feature
	{
		public AlarmDistributerShowConfigureDevicesFeature(bool isEnabled) :
			base(!isEnabled, isEnabled)
		{
		}
	}
}
