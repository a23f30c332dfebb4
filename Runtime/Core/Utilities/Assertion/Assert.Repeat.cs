namespace Core.Utilities.Assertion {
    using System;
    using System.Diagnostics.CodeAnalysis;

    internal static class Assert {
        /// <summary>
        ///     Gets the message for the type check failture.
        /// </summary>
        private const string IncorrectType = "The value is not of correct type";

        /// <summary>
        ///     Gets the message for the null check failture.
        /// </summary>
        private const string ValueNull = "The value cannot be null";

        /// <summary>
        ///     Gets the message for the notnull check failture.
        /// </summary>
        private const string ValueNotNull = "The value must be null";

        /// <summary>
        ///     Gets the message for the assumption check failture.
        /// </summary>
        private const string ConditionFalse = "The condition cannot be false";

        private const string ConditionTrue = "The condition cannot be true";

        /// <summary>
        ///     The message for the assertion on empty collection check failture.
        /// </summary>
        private const string CollectionNullOrEmpty = "The value cannot be null or an empty string";

        /// <summary>
        ///     Gets the message for the argument cast check failture.
        /// </summary>
        private const string ArgumentCast = "The value cannot be cast to the preferred type";

        /// <summary>
        ///     Asserts that the value should not be null. An exception is thrown otherwise.
        /// </summary>
        /// <typeparam name="T">The type of the asserted value.</typeparam>
        /// <param name="value">The value being asserted.</param>
        [SuppressMessage("Microsoft.Usage", "CA2208:ArgumentNullExceptionMessagesAreUseful")]
        [Option("value:null => halt")]
        public static void IsNotNull<T>([ParameterTag] [ValidatedNotNull] T value, string message = ValueNull)
            where T : class {
            if (value != null) return;
            Halt(message);
        }

        /// <summary>
        ///     Asserts that the value should be null. An exception is thrown otherwise.
        /// </summary>
        /// <param name="value">The value being asserted.</param>
        [SuppressMessage("Microsoft.Usage", "CA2208:ArgumentNullExceptionMessagesAreUseful")]
        [Option("value:notnull => halt")]
        public static void IsNull([ParameterTag] Object value, string message = ValueNotNull) {
            if (value == null) return;
            Halt(message);
        }

        /// <summary>
        ///     Asserts that condition should be true. An exception is thrown otherwise.
        /// </summary>
        /// <param name="condition">The condition being asserted.</param>
        [Option("condition:false => halt")]
        public static void IsTrue(bool condition, string message = ConditionFalse) {
            if (condition) return;
            Halt(message);
        }

        [Option("condition:true => halt")]
        public static void IsFalse(bool condition, string message = ConditionTrue) {
            if (!condition) return;
            Halt(message);
        }

        /// <summary>
        ///     Asserts that a string variable should not be null or empty. An exception is thrown otherwise.
        /// </summary>
        /// <param name="value">The value being asserted.</param>
        public static void IsNotNullOrEmpty([ValidatedNotNull] string value,
                                              string message = CollectionNullOrEmpty) {
            if (!String.IsNullOrEmpty(value)) return;
            Halt(message);
        }

        /// <summary>
        ///     Asserts that a value should be a instance type. An exception is thrown otherwise.
        /// </summary>
        /// <typeparam name="T">The type from which value must be inherited.</typeparam>
        /// <param name="value">The value being asserted.</param>
        public static void IsType<T>([ParameterTag] object value, string message = IncorrectType) {
            if (value is T) return;
            Halt(message);
        }

        /// <summary>
        ///     Asserts that a value should not be null and can be cast to a specified type.
        ///     An exception is thrown otherwise.
        /// </summary>
        /// <typeparam name="T">The type to which value must be cast.</typeparam>
        /// <param name="value">The value being asserted.</param>
        /// <returns>The same value with the preferred type.</returns>
        public static T CastNotNull<T>([ParameterTag] object value, string message = ArgumentCast) where T : class {
            if (value == null) {
                throw new NullReferenceException(message);
            }
            var castValue = value as T;
            if (castValue == null) {
                throw new InvalidCastException("Cannot cast " + " to " + typeof (T).FullName);
            }
            return castValue;
        }

        [SuppressMessage("Microsoft.Usage", "CA2208:ArgumentNullExceptionMessagesAreUseful")]
        public static void Fail(string message) {
            if (String.IsNullOrEmpty(message)) {
                throw new ArgumentNullException("message");
            }
            Halt(message);
        }

        private static void Halt(string message) {
            throw new AssertException(message);
        }
    }
}
