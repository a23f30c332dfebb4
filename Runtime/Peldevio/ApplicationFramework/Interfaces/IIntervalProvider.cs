/*
 * Factory whose single method creates a new TInterval.
 */
namespace Peldevio.ApplicationFramework.Interfaces
{
	public interface IIntervalProvider<TInterval, TValue>
	{
		TInterval CreateInterval();
	}
}
