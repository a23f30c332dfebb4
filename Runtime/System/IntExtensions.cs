/*
 * Clamps an integer into an inclusive range.
 */
using System;
using System.Linq;

namespace System
{
    public static class IntExtensions
    {
        public static int Between(this int value, int minValue, int maxValue)
        {
            // For example, 15.Between(0, 10) gives Min(10, 15) = 10, then Max(10, 0) = 10; when
            // minValue exceeds maxValue, minValue is returned.
            return Math.Max( Math.Min(maxValue, value), minValue );
        }
    }
}
