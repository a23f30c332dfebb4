/*
 * Closes the interval mapper over string values, using StringIntervalListCF storage and
 * StringIntervalCFProvider to create intervals.
 */
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Common.Collections;

namespace Peldevio.ApplicationFramework.Common.Dynamics
{
    public class StringIntervalMapperCF : IntervalMapperBase<string, IInterval<string>, StringIntervalListCF, StringIntervalCFProvider>
    {
    }
}
