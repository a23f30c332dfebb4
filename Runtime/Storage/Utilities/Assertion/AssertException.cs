namespace Storage.Utilities.Assertion
{
    using System;

    /// <summary>
    /// The base exception that other assert-related exceptions inherits from.
    /// </summary>
    public class AssertException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AssertException"/> class with an optional message and <see cref="Exception"/>.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="innerException">The inner exception.</param>
        public AssertException(string message = null, Exception innerException = null)
            : base(message, innerException)
        {
        }
    }
}
