using System;
using Core.Utilities.Assertion;

namespace System
{
    /// <summary>
    /// Extensions for .NET <see cref="Random"/> class.
    /// </summary>
    public static class RandomExtensions
    {
        /// <summary>
        /// Returns a double within the specific range.
        /// </summary>
        public static double NextDouble(this Random random, double minimum, double maximum)
        {
            Assert.IsNotNull(random);
            return minimum + random.NextDouble() * (maximum - minimum);
        }
    }
}
