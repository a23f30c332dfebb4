/*
 * Interval provider for string intervals whose factory method creates BindableStringIntervalCF
 * instances.
 */
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Common.Dynamics
{
	public class StringIntervalCFProvider : IntervalProvider<IInterval<string>, string>
	{
		protected override IInterval<string> CreateInterval()
		{
			return new BindableStringIntervalCF();
		}
	}
}
