/*
 * Makes the timer service create each of its timer events as a DispatcherTimer-backed TimerEvent
 * with the requested interval in milliseconds.
 */
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.TimerService;

namespace Peldevio.ApplicationFramework.Tools.TimerService
{
	public class TimerService : TimerServiceCF
	{
		protected override ITimerEvent CreateTimerEvent(int milliSeconds)
		{
			return new TimerEvent(milliSeconds);
		}
	}
}
