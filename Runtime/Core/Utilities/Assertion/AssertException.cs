/*
 * Exception whose message and inner exception are both optional and default to null.
 */
namespace Core.Utilities.Assertion {
    using System;

    internal class AssertException : Exception {
        public AssertException(string message = null, Exception inner = null) : base(message, inner) {}
    }
}
