/*
 * Immutable pair of a validation status and an optional reason text, which stays null when the
 * caller passes none, as with compatible results.
 */
namespace Transfer.Validation.Transfer
{
    public class TerminalValidationResult
    {
        private readonly TerminalValidationStatus status;
        private readonly string reason;

        public TerminalValidationResult(TerminalValidationStatus status, string reason = null)
        {
            this.status = status;
            this.reason = reason;
        }

        public TerminalValidationStatus Status => this.status;

        public string Reason => this.reason;
    }
}
