/*
 * Static guard methods check a condition and, when it fails, throw an AssertException through the
 * private Throw helper, using either the caller's message or a default constant. CastNotNull works
 * differently: it throws NullReferenceException for null and InvalidCastException for a value of
 * the wrong type, and otherwise returns the cast value. The JetBrains annotations tell analysis
 * tools which inputs halt execution.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using JetBrains.Annotations;

namespace Core.Utilities.Assertion
{
    /// <summary>
    /// Runtime checks that throw an <see cref="AssertException"/> when they fail
    /// </summary>
    public static class Assert
    {
        /// <summary>
        /// The default messages are compile-time constants, which lets them serve as
        /// optional-parameter defaults.
        /// </summary>
        private const string NotOfTypeMessage = "The value is not of correct type";
        private const string NotNullMessage = "The value cannot be null";
        private const string MustBeNullMessage = "The value must be null";
        private const string NotFalseMessage = "The condition cannot be false";
        private const string NotTrueMessage = "The condition cannot be true";
        private const string NotNullOrEmptyMessage = "The value cannot be null or an empty string";
        private const string NotCastableMessage = "The value cannot be cast to the preferred type";

        [ContractAnnotation("value:null => halt")]
        public static void IsNotNull<T>([NoEnumeration] [ValidatedNotNull] T value, string message = NotNullMessage) where T : class
        {
            // Because of the class constraint, this is a reference null check, and value types
            // cannot be passed.
            if (value == null)
                Throw(message);
        }

        [ContractAnnotation("value:notnull => halt")]
        public static void IsNull([NoEnumeration] object value, string message = MustBeNullMessage)
        {
            if (value != null)
                Throw(message);
        }

        [ContractAnnotation("condition:false => halt")]
        public static void IsTrue(bool condition, string message = NotFalseMessage)
        {
            if (!condition)
                Throw(message);
        }

        [ContractAnnotation("condition:true => halt")]
        public static void IsFalse(bool condition, string message = NotTrueMessage)
        {
            if (condition)
                Throw(message);
        }

        public static void IsNotNullOrEmpty([ValidatedNotNull] string value, string message = NotNullOrEmptyMessage)
        {
            // Both null and "" fail, but a whitespace-only string such as " " passes.
            if (string.IsNullOrEmpty(value))
                Throw(message);
        }

        public static void IsType<T>([NoEnumeration] object value, string message = NotOfTypeMessage)
        {
            // The is test is false for null, so IsType<string>(null) throws.
            if (!(value is T))
                Throw(message);
        }

        public static T CastNotNull<T>([NoEnumeration] object value, string message = NotCastableMessage) where T : class
        {
            if (value == null)
                throw new NullReferenceException(message);

            // The as cast yields null instead of throwing on a type mismatch, and the next check
            // turns that null into an InvalidCastException whose message ends with the target
            // type's full name.
            T result = value as T;
            if (result == null)
                throw new InvalidCastException(StringDecryptor.DecryptString("", 58189) + StringDecryptor.DecryptString("", 62555) + typeof(T).FullName);

            return result;
        }

        public static void Fail(string message)
        {
            // A null or empty message is rejected with ArgumentNullException instead, so Fail
            // always throws one of the two exceptions.
            if (string.IsNullOrEmpty(message))
                throw new ArgumentNullException(StringDecryptor.DecryptString("", 57951));

            Throw(message);
        }

        private static void Throw(string message)
        {
            // The inner exception is always null for assertion failures.
            throw new AssertException(message, null);
        }

        /// <summary>The message of a check of a method's argument.</summary>
        public const string Argument = "The argument cannot be null";
    }

    /// <summary>
    /// Thrown when an assertion fails
    /// </summary>
    public class AssertException : Exception
    {
        /// <summary>
        /// Both parameters are optional, so new AssertException() has a null message.
        /// </summary>
        public AssertException(string message = null, Exception innerException = null) : base(message, innerException)
        {
        }
    }
}
