namespace Peldevio.ApplicationFramework.Tools.Security
{
    /// <summary>
    /// Exception class for the case where the user has tried to change his password to his most recent password.
    /// </summary>
    public class PasswordReusedException : PasswordComplexityNotMetException
    {
        /// <summary>
        /// Initializes an instance of the PasswordReusedException class with a specified error message.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        public PasswordReusedException(string message) : base(message)
        {
        }
    }
}
