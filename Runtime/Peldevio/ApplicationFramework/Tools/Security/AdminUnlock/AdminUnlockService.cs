/*
 * Lets an administrator unlock a locked account through a chain of modal Windows Forms dialogs,
 * and also offers non-interactive unlock and lock calls that take credentials directly. The
 * interactive path starts at the locked-account prompt and lists eligible administrators. It then
 * verifies the chosen admin's password against a stored hash and checks the admin's own lockout
 * status. Next it asks for a new password for the locked user, changes it and unlocks the account.
 * Each stage stops the chain with false on cancel or failure, showing a message box where one is
 * registered, and user lookup and password changing come in as delegates.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Peldevio.ApplicationFramework.Common.MultiLanguage;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.Security.Audit;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Tools.Security.LoginAttempts;
using Peldevio.ApplicationFramework.Interfaces.Security;
using Core.Api.Service;

namespace Peldevio.ApplicationFramework.Tools.Security.AdminUnlock;

public class AdminUnlockService : IAdminUnlockService
{
    /// <summary>
    /// Consulted before an admin's credentials are checked, and updated when a non-emergency admin
    /// enters a wrong password, so the unlock path has its own lockout.
    /// </summary>
    private readonly ILoginAttemptTracker loginAttemptTracker;
    private readonly ISecurityManager securityManager;
    private readonly ISecurityAuditLogger auditLogger;
    /// <summary>
    /// Lazy so the hashing service is resolved only once a credential check gets past its null and
    /// empty guards.
    /// </summary>
    private readonly ILazy<IPasswordHashingService> passwordHashingService;
    /// <summary>
    /// Maps a username to a user; callers treat a null result as an unknown user.
    /// </summary>
    private readonly Func<string, ISecurityUser> findUser;
    /// <summary>
    /// Called with the target username, then the new password; callers catch anything it throws and
    /// audit the failure.
    /// </summary>
    private readonly Action<string, string> changePassword;

    public AdminUnlockService(ISecurityManager securityManager, ISecurityAuditLogger auditLogger, Func<string, ISecurityUser> findUser, Action<string, string> changePassword, ILoginAttemptTracker loginAttemptTracker, ILazy<IPasswordHashingService> passwordHashingService)
    {
        this.securityManager = securityManager;
        this.auditLogger = auditLogger;
        this.loginAttemptTracker = loginAttemptTracker;
        this.findUser = findUser;
        this.changePassword = changePassword;
        this.passwordHashingService = passwordHashingService;
    }

    /// <summary>
    /// Returns true only if the prompt is confirmed and the whole admin unlock flow then succeeds;
    /// cancelling returns false without further dialogs.
    /// </summary>
    public bool ShowAccountLockedDialog(ISecurityUser lockedUser)
    {
        using (var lockedDialog = new AccountLockedDialog(lockedUser.Username))
        {
            var result = lockedDialog.ShowDialog();
            if (result == DialogResult.OK)
            {
                return this.HandleAdminUnlockFlow(lockedUser);
            }
        }

        return false;
    }

    /// <summary>
    /// Stages run in a fixed order, each ending the flow with false on cancel or failure; the new
    /// password is requested only after the admin is authenticated and the attempt audited, and the
    /// account is changed only in the last stage.
    /// </summary>
    public bool HandleAdminUnlockFlow(ISecurityUser lockedUser)
    {
        var adminUsernames = this.GetAdminUsernames();
        if (!this.ValidateAdminUsernamesExist(adminUsernames))
        {
            return false;
        }

        var credentialsResult = this.ShowAdminCredentialsDialog(lockedUser.Username, adminUsernames);
        if (!credentialsResult.IsConfirmed)
        {
            return false;
        }

        // A null result here is reported by the credential check below rather than rejected
        // immediately.
        var adminUser = this.findUser(credentialsResult.AdminUsername);

        // Emergency users bypass the lockout tracker, and an unknown name skips it because there
        // is no user to track.
        if (adminUser != null && !adminUser.IsEmergencyUser && !this.loginAttemptTracker.CanAttemptLogin(adminUser, true))
        {
            return false;
        }

        if (!this.ValidateAdminCredentialsWithFeedback(adminUser, credentialsResult.AdminPassword, lockedUser.Username))
        {
            return false;
        }

        // adminUser is non-null here because the credential check above rejects null.
        if (!this.ValidateAdminActionResult(adminUser, credentialsResult.IsEmergencyUnlock))
        {
            return false;
        }

        this.LogAdminActionAttempt(adminUser, credentialsResult.IsEmergencyUnlock, lockedUser.Username);
        if (!this.ShowNewPasswordDialog(lockedUser.Username, out var newPassword))
        {
            return false;
        }

        return this.ExecuteAdminAction(lockedUser.Username, credentialsResult.AdminUsername, newPassword);
    }

    /// <summary>
    /// Emergency accounts are excluded even when they belong to Administrators; an empty result
    /// stops the interactive flow.
    /// </summary>
    public string[] GetAdminUsernames()
    {
        var query = this.securityManager.Users.Where(u => !u.IsEmergencyUser && u.BelongsToGroup(SecurityGroups.Administrators)).Select(u => u.Username);
        return query.ToArray();
    }

    public string[] GetEmergencyUsernames()
    {
        var query = this.securityManager.Users.Where(u => u.IsEmergencyUser).Select(u => u.Username);
        return query.ToArray();
    }

    /// <summary>
    /// Returns false for a missing user, a missing stored hash, or a null or empty password before
    /// the hashing service is touched; otherwise the hash comparison decides.
    /// </summary>
    public bool ValidateAdminCredentials(ISecurityUser adminUser, string password)
    {
        if (adminUser == null)
        {
            return false;
        }

        if (adminUser.PasswordHash == null)
        {
            return false;
        }

        if (string.IsNullOrEmpty(password))
        {
            return false;
        }

        return this.passwordHashingService.Value.ValidatePassword(password, adminUser.PasswordHash);
    }

    /// <summary>
    /// Checks that the target exists, then that the admin's password is valid and the admin is an
    /// emergency user or in Administrators, then sets the new password and unlocks, auditing each
    /// outcome.
    /// </summary>
    public bool AdminUnlockUser(string lockedUsername, string adminUsername, string adminPassword, string newPassword)
    {
        var adminUser = this.findUser(lockedUsername);
        if (adminUser == null)
        {
            this.auditLogger.LogSecurityEvent("Talnoren Admin Unlock: User " + lockedUsername, "Invalid unlock attempt - username not found", adminUsername);
            return false;
        }

        adminUser = this.findUser(adminUsername);

        // A wrong password and insufficient rights produce the same audit entry, and no failed
        // attempt is recorded with the tracker here.
        if (!this.ValidateAdminCredentials(adminUser, adminPassword) || !CanAdministerAccounts(adminUser))
        {
            this.auditLogger.LogSecurityEvent("Talnoren Admin Unlock: User " + lockedUsername, "Admin unlock attempted by non-admin: " + adminUsername, adminUsername);
            return false;
        }

        try
        {
            // The password is set before the unlock; an exception from either step lands in the
            // catch and is audited with its message.
            this.changePassword(lockedUsername, newPassword);
            this.securityManager.UnlockUser(lockedUsername);
            this.auditLogger.LogSecurityEvent("Talnoren Admin unlock: User unlocked - " + lockedUsername, "Account unlocked by admin: " + adminUsername + " - Password changed", adminUsername);
            return true;
        }
        catch (Exception ex)
        {
            this.auditLogger.LogSecurityEvent("Talnoren Admin Unlock: User " + lockedUsername, "Unlock failed: " + ex.Message, adminUsername);
            return false;
        }
    }

    /// <summary>
    /// Checks the admin the same way as AdminUnlockUser, then locks the named account without
    /// looking the target up first.
    /// </summary>
    public bool AdminLockUser(string lockedUsername, string adminUsername, string adminPassword)
    {
        var adminUser = this.findUser(adminUsername);
        if (!this.ValidateAdminCredentials(adminUser, adminPassword) || !CanAdministerAccounts(adminUser))
        {
            this.auditLogger.LogSecurityEvent("Talnoren Admin Unlock: User " + lockedUsername, "Admin unlock attempted by non-admin: " + adminUsername, adminUsername);
            return false;
        }

        try
        {
            securityManager.LockUser(lockedUsername);
            this.auditLogger.LogSecurityEvent("Talnoren Admin unlock: User unlocked - " + lockedUsername, "Account unlocked by admin: " + adminUsername + " - Password changed", adminUsername);
            return true;
        }
        catch (Exception ex)
        {
            this.auditLogger.LogSecurityEvent("Talnoren Admin Unlock: User " + lockedUsername, "Unlock failed: " + ex.Message, adminUsername);
            return false;
        }
    }

    /// <summary>
    /// Emergency users qualify regardless of group membership; null never qualifies.
    /// </summary>
    private static bool CanAdministerAccounts(ISecurityUser user)
    {
        return user != null && (user.IsEmergencyUser || user.BelongsToGroup(SecurityGroups.Administrators));
    }

    /// <summary>
    /// Null and empty arrays both count as no administrators; without a registered message box
    /// service the error is not shown, but false is still returned.
    /// </summary>
    private bool ValidateAdminUsernamesExist(string[] adminUsernames)
    {
        if (adminUsernames == null || adminUsernames.Length == 0)
        {
            var messageBox = ServiceContainerCF.GetService<IMessageBoxServiceCF>();
            messageBox?.Show(TextsCF.NoAdminAccountsAvailable.GetTranslation(), TextsCF.Error.GetTranslation(), PeldevioMessageBoxButtons.OK, PeldevioMessageBoxIcon.Error);
            return false;
        }

        return true;
    }

    /// <summary>
    /// Any result other than OK yields an unconfirmed result with the other fields at their
    /// defaults.
    /// </summary>
    private UnlockDialogResult ShowAdminCredentialsDialog(string lockedUsername, string[] adminUsernames)
    {
        using (var credentialsDialog = new SupervisedUnlockDialog(lockedUsername, adminUsernames))
        {
            var result = credentialsDialog.ShowDialog();
            if (result != DialogResult.OK)
            {
                return new UnlockDialogResult { IsConfirmed = false };
            }

            return new UnlockDialogResult
            {
                IsConfirmed = true,
                AdminUsername = credentialsDialog.SelectedUsername,
                AdminPassword = credentialsDialog.Password,
                IsEmergencyUnlock = credentialsDialog.IsEmergencyLogin
            };
        }
    }

    /// <summary>
    /// Separates an unknown name from a wrong password so HandleInvalidCredentials can react
    /// differently to each.
    /// </summary>
    private bool ValidateAdminCredentialsWithFeedback(ISecurityUser adminUser, string adminPassword, string lockedUsername)
    {
        if (adminUser == null)
        {
            this.HandleInvalidCredentials(null, lockedUsername);
            return false;
        }

        if (!this.ValidateAdminCredentials(adminUser, adminPassword))
        {
            this.HandleInvalidCredentials(adminUser, lockedUsername);
            return false;
        }

        return true;
    }

    /// <summary>
    /// A non-emergency admin's wrong password is only counted with the tracker and returns early,
    /// with no message or audit entry from here; an unknown name or an emergency user's failure
    /// shows the error and is audited, with an empty actor for the unknown name.
    /// </summary>
    private void HandleInvalidCredentials(ISecurityUser adminUser, string lockedUsername)
    {
        var messageBox = ServiceContainerCF.GetService<IMessageBoxServiceCF>();
        if (adminUser != null && !adminUser.IsEmergencyUser)
        {
            this.loginAttemptTracker.RecordFailedLoginAttempt(adminUser, true);
            return;
        }

        if (adminUser == null)
        {
            messageBox?.Show(TextsCF.InvalidCredentials.GetTranslation(), TextsCF.AuthenticationFailed.GetTranslation(), PeldevioMessageBoxButtons.OK, PeldevioMessageBoxIcon.Error);
            this.auditLogger.LogSecurityEvent("Talnoren Admin Unlock: User " + lockedUsername, "Invalid admin credentials", "");
        }
        else
        {
            messageBox?.Show(TextsCF.InvalidCredentials.GetTranslation(), TextsCF.AuthenticationFailed.GetTranslation(), PeldevioMessageBoxButtons.OK, PeldevioMessageBoxIcon.Error);
            this.auditLogger.LogSecurityEvent("Talnoren Admin Unlock: User " + lockedUsername, "Invalid admin credentials: " + adminUser.Username, adminUser.Username);
        }
    }

    /// <summary>
    /// Rejects a request marked as emergency unlock when the authenticated user is not configured
    /// as an emergency user; any request not so marked passes.
    /// </summary>
    private bool ValidateAdminActionResult(ISecurityUser adminUser, bool isEmergencyUnlock)
    {
        if (isEmergencyUnlock && !adminUser.IsEmergencyUser)
        {
            var messageBox = ServiceContainerCF.GetService<IMessageBoxServiceCF>();
            messageBox?.Show(TextsCF.NotConfiguredAsEmergencyUser.GetTranslation(), TextsCF.InvalidEmergencyUser.GetTranslation(), PeldevioMessageBoxButtons.OK, PeldevioMessageBoxIcon.Error);
            return false;
        }

        return true;
    }

    /// <summary>
    /// The audit subject and wording depend on the emergency flag from the dialog.
    /// </summary>
    private void LogAdminActionAttempt(ISecurityUser adminUser, bool isEmergencyUnlock, string lockedUsername)
    {
        if (isEmergencyUnlock)
        {
            this.auditLogger.LogSecurityEvent("Talnoren Admin Unlock: User " + lockedUsername, "Admin unlock attempt by: " + adminUser.Username, adminUser.Username);
        }
        else
        {
            this.auditLogger.LogSecurityEvent("Talnoren Admin Lock: User " + lockedUsername, "Admin lock attempt by: " + adminUser.Username, adminUser.Username);
        }
    }

    /// <summary>
    /// newPassword stays null whenever false is returned, so the caller must check the return value
    /// first.
    /// </summary>
    private bool ShowNewPasswordDialog(string lockedUsername, out string newPassword)
    {
        newPassword = null;
        using (var newPasswordDialog = new SetNewPasswordDialog(lockedUsername))
        {
            var result = newPasswordDialog.ShowDialog();
            if (result != DialogResult.OK)
            {
                return false;
            }

            newPassword = newPasswordDialog.NewPassword;
            return true;
        }
    }

    /// <summary>
    /// The message box service is resolved once for both notices; if it is missing, the notices are
    /// skipped but the audit entries and result are unchanged.
    /// </summary>
    private bool ExecuteAdminAction(string lockedUsername, string adminUsername, string newPassword)
    {
        var messageBox = ServiceContainerCF.GetService<IMessageBoxServiceCF>();
        try
        {
            this.changePassword(lockedUsername, newPassword);
            this.securityManager.UnlockUser(lockedUsername);
            this.auditLogger.LogSecurityEvent("Talnoren Admin unlock: User unlocked - " + lockedUsername, "Account unlocked by admin: " + adminUsername + " - Password changed", adminUsername);
            if (messageBox != null)
            {
                messageBox.Show(string.Format(TextsCF.AccountUnlockedPasswordReset.GetTranslation(), lockedUsername), TextsCF.Success.GetTranslation(), PeldevioMessageBoxButtons.OK, PeldevioMessageBoxIcon.Information);
            }

            return true;
        }
        catch (Exception ex)
        {
            this.auditLogger.LogSecurityEvent("Talnoren Admin Unlock: User " + lockedUsername, "Account unlocked by admin: " + adminUsername + " - Unlock failed: " + ex.Message, adminUsername);
            if (messageBox != null)
            {
                messageBox.Show(string.Format(TextsCF.FailedToResetPassword.GetTranslation(), ex.Message), TextsCF.Error.GetTranslation(), PeldevioMessageBoxButtons.OK, PeldevioMessageBoxIcon.Error);
            }

            return false;
        }
    }

    /// <summary>
    /// The username, password and emergency flag are meaningful only when IsConfirmed is true.
    /// </summary>
    private class UnlockDialogResult
    {
        public bool IsConfirmed { get; set; }

        public string AdminUsername { get; set; }

        public string AdminPassword { get; set; }

        public bool IsEmergencyUnlock { get; set; }
    }
}
