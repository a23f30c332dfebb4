using System;

namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters.Helpers
{
    /// <summary>
    /// Helper class for comparing double values
    /// </summary>
    public static class DataTypeHelper
    {
        /// <summary>
        /// Check if a value is close to zero with tolerance of 0.00001
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static bool IsZero(double value)
        {
            return IsEqual(value, 0);
        }

        /// <summary>
        /// Check if value is equal to sample
        /// </summary>
        /// <param name="value"></param>
        /// <param name="sample"></param>
        /// <returns></returns>
        public static bool IsEqual(double value, double sample)
        {
            // Absolute tolerance of 1e-5 regardless of magnitude; for example 2.000004 equals 2,
            // while 0.00002 is not treated as zero.
            return Math.Abs(value - sample) < 0.00001;
        }
    }
}
