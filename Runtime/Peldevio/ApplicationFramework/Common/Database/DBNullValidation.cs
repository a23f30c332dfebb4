using System;

namespace Peldevio.ApplicationFramework.Common.Database
{
    /// <summary>
    /// Checks for values that stand for no value in a database: null or DBNull.
    /// </summary>
    public static class DBNullValidation
    {
        /// <summary>
        /// True when the value is null or DBNull.
        /// </summary>
        public static bool IsNull(object value)
        {
            return value == null || value is DBNull;
        }
    }
}
