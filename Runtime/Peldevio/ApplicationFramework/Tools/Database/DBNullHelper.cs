using Peldevio.ApplicationFramework.Common.Database;
using System;


namespace Peldevio.ApplicationFramework.Tools.Database
{
    /// <summary>
    /// Contains conversion methods for check for database null objects
    /// </summary>
    public static class DBNullHelper
    {
        /// <summary>
        /// Converts the database field value to an int.  If the value is null, then the defaultValue is used.
        /// </summary>
        /// <param name="intVal">The int value.</param>
        /// <param name="defaultValue">The default value.</param>
        /// <returns></returns>
        public static int ToInt32(object intVal, int defaultValue = 0)
        {
            if (DBNullValidation.IsNull(intVal)) { return defaultValue; }
            return Convert.ToInt32(intVal);
        }

        public static bool ToBoolean(object boolVal, bool defaultValue = false)
        {
            if (DBNullValidation.IsNull(boolVal)) { return defaultValue; }
            return Convert.ToBoolean(boolVal);
        }

        public static string ToStr(object str)
        {
            return ToStr(str, string.Empty);
        }

        public static string ToStr(object str, string defaultValue)
        {
            if (DBNullValidation.IsNull(str)) { return defaultValue; }
            return Convert.ToString(str);
        }

        public static DateTime ToDateTime(object dateTime)
        {
            return ToDateTime(dateTime, DateTime.MinValue);
        }

        public static DateTime ToDateTime(object dateTime, DateTime defaultValue)
        {
            if (DBNullValidation.IsNull(dateTime)) { return defaultValue; }
            return Convert.ToDateTime(dateTime);
        }

        public static DateTime? ToDateTimeNullable(object dateTime)
        {
            if (DBNullValidation.IsNull(dateTime)) { return null; }
            return Convert.ToDateTime(dateTime);
        }
    }
}
