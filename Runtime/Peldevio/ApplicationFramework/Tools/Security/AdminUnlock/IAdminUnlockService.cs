using System;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.Security.LoginAttempts;

namespace Peldevio.ApplicationFramework.Tools.Security.AdminUnlock
{
  /// <summary>
  /// Service interface for admin unlock operations.
  /// Allows admin users to unlock accounts that are currently blocked.
  /// </summary>
  public interface IAdminUnlockService
  {
    /// <summary>
    /// Shows a dialog informing that the account is temporarily locked.
    /// </summary>
    /// <param name="lockedUser">The user whose account is locked</param>
    /// <returns>True if dialog was shown successfully, false otherwise</returns>
    bool ShowAccountLockedDialog(ISecurityUser lockedUser);

    /// <summary>
    /// Handles the complete admin unlock flow.
    /// Shows dialog about locked account, lists admins, validates password, and unlocks the account.
    /// </summary>
    /// <param name="lockedUser">The user whose account is locked</param>
    /// <returns>True if the account was unlocked successfully, false otherwise</returns>
    bool HandleAdminUnlockFlow(ISecurityUser lockedUser);

    /// <summary>
    /// Gets the list of available admin usernames that can perform unlock operations.
    /// </summary>
    /// <returns>Array of admin usernames that are configured in the current security configuration</returns>
    string[] GetAdminUsernames();

    /// <summary>
    /// Gets the list of available usernames that can perform lock and unlock operations.
    /// </summary>
    /// <returns>Array of usernames that are configured/enabled in the current security configuration</returns>
    string[] GetEmergencyUsernames();

    /// <summary>
    /// Validates admin credentials by checking if the provided password
    /// matches the admin user's password through the SecurityRuntime.
    /// </summary>
    /// <param name="adminUser">The admin user to validate</param>
    /// <param name="password">The password to validate</param>
    /// <returns>True if the password is valid, false otherwise</returns>
    bool ValidateAdminCredentials(ISecurityUser adminUser, string password);

    /// <summary>
    /// Unlocks a user account using admin credentials.
    /// Validates admin has appropriate role/rights before allowing unlock.
    /// </summary>
    /// <param name="lockedUsername">Username of the account to unlock</param>
    /// <param name="adminUsername">Username of the admin performing the unlock</param>
    /// <param name="adminPassword">Password of the admin (for authentication)</param>
    /// <param name="newPassword">New password to set for the unlocked account</param>
    /// <returns>True if the account was unlocked successfully, false otherwise</returns>
    bool AdminUnlockUser(string lockedUsername, string adminUsername, string adminPassword, string newPassword);

    /// <summary>
    /// Locks a user account using admin credentials.
    /// Validates admin has appropriate role/rights before allowing lock.
    /// </summary>
    /// <param name="lockedUsername">Username of the account to lock</param>
    /// <param name="adminUsername">Username of the admin performing the lock</param>
    /// <param name="adminPassword">Password of the admin (for authentication)</param>
    /// <returns>True if the account was locked successfully, false otherwise</returns>
    bool AdminLockUser(string lockedUsername, string adminUsername, string adminPassword);
  }
}
