/*
 * Creates new TInterval instances by reflection and exposes this through the IIntervalProvider
 * interface.
 */
namespace Peldevio.ApplicationFramework.Common.Dynamics
{
    using System;
    using Interfaces;

    public class IntervalProvider<TInterval, TValue> : IIntervalProvider<TInterval, TValue>
        where TInterval : IInterval<TValue>
    {
        protected virtual TInterval CreateInterval()
        {
            // TInterval needs a public parameterless constructor; without one, Activator throws at
            // run time.
            return (TInterval) Activator.CreateInstance(typeof (TInterval));
        }

        TInterval IIntervalProvider<TInterval, TValue>.CreateInterval()
        {
            return CreateInterval();
        }
    }
}
