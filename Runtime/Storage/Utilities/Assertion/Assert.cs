namespace Storage.Utilities.Assertion
{
    using System.Diagnostics.CodeAnalysis;

    /// <summary>
    /// A static class with public methods that allow users to verify that certain conditions
    /// are met. If a condition is not met an <see cref="AssertException"/> is thrown.
    /// </summary>
    public static class Assert
    {
        private const string IsNotNullDefaultMessage = @"The value cannot be null";

        private const string IsTrueDefaultMessage = @"The condition cannot be false";

        private const string IsFalseDefaultMessage = @"The condition cannot be true";

        private const string IsNotNullOrEmptyDefaultMessage = @"The value cannot be null or an empty string";

        /// <summary>
        /// Asserts that a value is not null.
        /// </summary>
        /// <typeparam name="T">The type of the value.</typeparam>
        /// <param name="value">The value.</param>
        /// <param name="message">The message passed to the exception.</param>
        public static void IsNotNull<T>([NotNull] T value, string message = IsNotNullDefaultMessage)
            where T : class
        {
            if (value == null)
            {
                ThrowException(message);
            }
        }

        /// <summary>
        /// Asserts that a condition is true.
        /// </summary>
        /// <param name="condition">The condition.</param>
        /// <param name="message">The message passed to the exception.</param>
        public static void IsTrue(bool condition, string message = IsTrueDefaultMessage)
        {
            if (!condition)
            {
                ThrowException(message);
            }
        }

        /// <summary>
        /// Asserts that a condition is false.
        /// </summary>
        /// <param name="condition">The condition.</param>
        /// <param name="message">The message passed to the exception.</param>
        public static void IsFalse(bool condition, string message = IsFalseDefaultMessage)
        {
            if (condition)
            {
                ThrowException(message);
            }
        }

        /// <summary>
        /// Asserts that a value is not null or empty.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="message">The message passed to the exception.</param>
        public static void IsNotNullOrEmpty([NotNull] string value, string message = IsNotNullOrEmptyDefaultMessage)
        {
            if (string.IsNullOrEmpty(value))
            {
                ThrowException(message);
            }
        }

        /// <summary>
        /// Throws a new <see cref="AssertException"/> that contains an optional message.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <exception cref="AssertException">
        /// An <see cref="AssertException"/> with the optional message.
        /// </exception>
        private static void ThrowException(string message)
        {
            throw new AssertException(message);
        }
    }
}
