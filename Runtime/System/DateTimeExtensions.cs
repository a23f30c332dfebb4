namespace System
{
    /// <summary>
    /// Helpers for comparing times at whole seconds.
    /// </summary>
    public static class DateTimeExtensions
    {
        /// <summary>
        /// The same time with the milliseconds (and smaller parts) dropped; the kind is kept.
        /// </summary>
        public static DateTime RemoveMilliseconds(this DateTime dateTime)
        {
            return new DateTime(dateTime.Ticks - dateTime.Ticks % TimeSpan.TicksPerSecond, dateTime.Kind);
        }
    }
}
