namespace Peldevio.ApplicationFramework.Tools.Security
{
    /// <summary>
    /// The result of a password validation
    /// </summary>
    public class PasswordValidationResult
    {
        /// <summary>
        /// Defaults to false, so a result that was never set reports a failed validation.
        /// </summary>
        private bool _isValid;
        /// <summary>
        /// Null until set, including for a valid result.
        /// </summary>
        private string _errorMessage;

        /// <summary>
        /// True if the validation passed
        /// </summary>
        public bool IsValid { get => _isValid; set => _isValid = value; }
        /// <summary>
        /// The message describing why the validation failed
        /// </summary>
        public string ErrorMessage { get => _errorMessage; set => _errorMessage = value; }
    }
}
