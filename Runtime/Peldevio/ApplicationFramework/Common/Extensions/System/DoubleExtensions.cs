/*
 * Tells whether a double is not a whole number: 2.5 and NaN give true, while 2.0 and infinity give
 * false.
 */
namespace Peldevio.ApplicationFramework.Common.Extensions.System
{
    using global::System;

    public static class DoubleExtensions
    {
        public static Boolean IsFraction(this Double value) => !(Math.Ceiling(value) == value && Math.Floor(value) == value);
    }
}
