namespace System
{
    /// <summary>
    /// Provides common extension methods for the bool object.
    /// </summary>
    public static class BooleanExtensions
    {
        /// <summary>
        /// Converts a bool type to a byte building on the logic that
        /// true == 1, otherwise false == 0.
        /// </summary>
        /// <param name="value">Value to test.</param>
        /// <returns>Byte set to 0 if false, 1 if true.</returns>
        public static byte ToByteValue(this bool value)
        {
            return value == false ? (byte)0 : (byte)1;
        }
    }
}
