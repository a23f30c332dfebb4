using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.Security.LoginAttempts
{
  /// <summary>
  /// Service interface for tracking and managing login attempts.
  /// Handles counting failed login attempts and enforcing attempt limits with lockout functionality.
  /// </summary>
  public interface ILoginAttemptTracker
  {
    /// <summary>
    /// Validates whether a user can attempt to login based on their account status and failed attempts.
    /// Checks if account is locked, special user status, and remaining attempts.
    /// If validation fails, automatically shows lockout dialog.
    /// </summary>
    /// <param name="user">The security user to validate</param>
    /// <param name="showDialog">Whether to show lockout dialog if validation fails</param>
    /// <returns>True if login attempt is allowed, false if user is blocked or at attempt limit</returns>
    bool CanAttemptLogin(ISecurityUser user, bool showDialog);

    /// <summary>
    /// Records a failed login attempt for the specified user.
    /// If maximum attempts are reached, automatically locks the account.
    /// </summary>
    /// <param name="user">The security user to record failed attempt for</param>
    /// <param name="showDialog">Whether to show lockout dialog if account gets locked</param>
    void RecordFailedLoginAttempt(ISecurityUser user, bool showDialog);

    /// <summary>
    /// Resets the failed login attempts counter and unlocks the account.
    /// Called after successful authentication.
    /// </summary>
    /// <param name="user">The security user to reset attempts for</param>
    void ResetLoginAttempts(ISecurityUser user);

    /// <summary>
    /// Validates that a user is not an emergency user.
    /// Emergency users (Admin/Supervisor/Operator) are not subject to attempt limits.
    /// </summary>
    /// <param name="user">The security user to validate</param>
    /// <param name="showDialog">Whether to show error message for emergency users</param>
    /// <returns>True if user is not an emergency user, false if user is an emergency user</returns>
    bool ValidateNotEmergencyUser(ISecurityUser user, bool showDialog);

    /// <summary>
    /// Validates user password and handles failed attempt recording if password is invalid.
    /// </summary>
    /// <param name="user">The security user to validate password for</param>
    /// <param name="password">The password to validate</param>
    /// <param name="showDialog">Whether to show dialogs for failed attempts</param>
    /// <returns>True if password is valid, false if password is invalid</returns>
    bool ValidatePasswordAndHandleFailure(ISecurityUser user, string password, bool showDialog);
  }
}
