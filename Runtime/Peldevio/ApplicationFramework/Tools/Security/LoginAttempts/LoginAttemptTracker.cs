/*
 * Enforces failed-login limits per user from policy values read on securityManager. The counters
 * and lock flag live on each ISecurityUser and are persisted by calling saveAction with filePath.
 * CanAttemptLogin gates an attempt: a lock check first, then an expiring attempt window and a
 * progressive delay. ValidatePasswordAndHandleFailure sends a mismatch into
 * RecordFailedLoginAttempt, which counts the failure and locks at the threshold.
 * ResetLoginAttempts clears the counters. Dialogs appear only when showDialog is true, while audit
 * events are written regardless.
 */
using System;
using Peldevio.ApplicationFramework.Common.MultiLanguage;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Security;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.Security.Audit;

namespace Peldevio.ApplicationFramework.Tools.Security.LoginAttempts;

public class LoginAttemptTracker : ILoginAttemptTracker
{
  private readonly ISecurityManager securityManager;

  private readonly ISecurityAuditLogger auditLogger;

  private readonly ILazy<IMessageBoxServiceCF> messageBoxService;

  private readonly ILazy<IPasswordHashingService> passwordHashingService;

  private readonly string filePath;

  /// <summary>
  /// Called with filePath after a recorded failure, a lock or a reset. ResetExpiredAttemptWindow
  /// changes counters without calling it.
  /// </summary>
  private readonly Action<string> saveAction;

  /// <summary>
  /// Its bool result is ignored at both call sites.
  /// </summary>
  private readonly Func<ISecurityUser, bool> showAccountLockedDialog;

  public LoginAttemptTracker(ISecurityManager securityManager, ISecurityAuditLogger auditLogger,
    ILazy<IMessageBoxServiceCF> messageBoxService, string filePath, Action<string> saveAction,
    Func<ISecurityUser, bool> showAccountLockedDialog, ILazy<IPasswordHashingService> passwordHashingService)
  {
    this.securityManager = securityManager;
    this.messageBoxService = messageBoxService;
    this.filePath = filePath;
    this.saveAction = saveAction;
    this.auditLogger = auditLogger;
    this.passwordHashingService = passwordHashingService;
    this.showAccountLockedDialog = showAccountLockedDialog;
  }

  /// <summary>
  /// The lock check comes first, so locked users are refused even when limits are disabled or the
  /// user is an emergency user. Emergency users skip only the window and delay checks.
  /// </summary>
  public bool CanAttemptLogin(ISecurityUser user, bool showDialog)
  {
    if (user.IsLocked)
    {
      if (showDialog)
      {
        this.showAccountLockedDialog(user);
      }

      // Written whether or not a dialog was shown.
      this.auditLogger.LogSecurityEvent("Login blocked for locked account: " + user.Username, "LoginBlockedLocked", user.Username);
      return false;
    }

    if (!this.securityManager.LoginAttemptLimitEnabled)
    {
      return true;
    }

    if (user.IsEmergencyUser)
    {
      return true;
    }

    // Must run before the delay check. Example: window 24h, last failure 25h ago, so the counters
    // are cleared and ValidateProgressiveDelay returns true because the count is 0.
    this.ResetExpiredAttemptWindow(user);

    if (!this.ValidateProgressiveDelay(user, showDialog))
    {
      return false;
    }

    return true;
  }

  /// <summary>
  /// When limits are disabled or the user is an emergency user, nothing is counted or saved, and
  /// only the generic failure dialog can appear.
  /// </summary>
  public void RecordFailedLoginAttempt(ISecurityUser user, bool showDialog)
  {
    if (!this.securityManager.LoginAttemptLimitEnabled || user.IsEmergencyUser)
    {
      if (showDialog)
      {
        this.ShowDialog(
          MultiLanguageCFExtension.GetTranslation(TextsCF.InvalidUsernameOrPassword),
          MultiLanguageCFExtension.GetTranslation(TextsCF.LoginFailure));
      }

      return;
    }

    user.FailedLoginAttempts++;
    // UtcNow matches the UtcNow arithmetic in ResetExpiredAttemptWindow and
    // ValidateProgressiveDelay.
    user.LastFailedLoginAttempt = DateTime.UtcNow;

    this.auditLogger.LogSecurityEvent("Failed login attempt for user: " + user.Username,
      $"AttemptsCount:{user.FailedLoginAttempts};Threshold:{this.securityManager.LockoutThreshold}",
      string.IsNullOrEmpty(this.securityManager.CurrentUser) ? "Anonymous / Before Login" : this.securityManager.CurrentUser);

    // Uses >=, so with threshold 5 the fifth failure locks. LockUser saves and shows the locked
    // dialog, so returning here skips the second save and the failure dialog.
    if (user.FailedLoginAttempts >= this.securityManager.LockoutThreshold)
    {
      this.LockUser(user, showDialog);
      return;
    }

    this.saveAction(this.filePath);
    if (showDialog)
    {
      // Uses the same count that ValidateProgressiveDelay will use on the next attempt, so the
      // message shows the full wait the user will face.
      TimeSpan delay = this.securityManager.GetDelayForAttempt(user.FailedLoginAttempts);

      if (delay > TimeSpan.Zero && this.securityManager.UseProgressiveDelay)
      {
        string messageText = string.Format(MultiLanguageCFExtension.GetTranslation(TextsCF.TooManyRapidLoginAttempts),
          this.FormatDuration(delay));

        this.ShowDialog(messageText, MultiLanguageCFExtension.GetTranslation(TextsCF.LoginTemporarilyBlocked));
      }
      else
      {
        this.ShowDialog(
          MultiLanguageCFExtension.GetTranslation(TextsCF.InvalidUsernameOrPassword),
          MultiLanguageCFExtension.GetTranslation(TextsCF.LoginFailure));
      }
    }
  }

  /// <summary>
  /// When limits are disabled, counters are neither cleared nor saved. IsLocked is not touched, so
  /// this does not unlock a user.
  /// </summary>
  public void ResetLoginAttempts(ISecurityUser user)
  {
    if (!this.securityManager.LoginAttemptLimitEnabled)
    {
      return;
    }

    user.FailedLoginAttempts = 0;
    user.LastFailedLoginAttempt = null;
    this.saveAction(this.filePath);
    this.auditLogger.LogSecurityEvent("Reset failed login attempts for user: " + user.Username,
      "AttemptsReset", user.Username);
  }

  /// <summary>
  /// Returns true for ordinary users. An emergency user is rejected without incrementing any
  /// failure counter.
  /// </summary>
  public bool ValidateNotEmergencyUser(ISecurityUser user, bool showDialog)
  {
    if (!user.IsEmergencyUser)
    {
      return true;
    }

    if (showDialog)
    {
      this.ShowDialog(
        MultiLanguageCFExtension.GetTranslation(TextsCF.EmergencyUserOnlyForUnlock),
        MultiLanguageCFExtension.GetTranslation(TextsCF.LoginFailure));
    }

    this.auditLogger.LogSecurityEvent("Emergency user login rejected: " + user.Username, "EmergencyUserLoginBlocked",
      user.Username);

    return false;
  }

  public bool ValidatePasswordAndHandleFailure(ISecurityUser user, string password, bool showDialog)
  {
    // Thrown before hashing, so a missing hash never counts as a failed attempt.
    if (user.PasswordHash == null)
    {
      throw new NullReferenceException(MultiLanguageCFExtension.GetTranslation(TextsCF.UserPasswordWasNull));
    }

    if (!this.passwordHashingService.Value.ValidatePassword(password, user.PasswordHash))
    {
      // This may lock the user if the threshold is reached.
      this.RecordFailedLoginAttempt(user, showDialog);
      return false;
    }

    return true;
  }

  /// <summary>
  /// The window is measured from the latest failure, so each new failure restarts it.
  /// </summary>
  private void ResetExpiredAttemptWindow(ISecurityUser user)
  {
    if (!user.LastFailedLoginAttempt.HasValue)
    {
      return;
    }

    TimeSpan elapsedSinceLastFailure = DateTime.UtcNow - user.LastFailedLoginAttempt.Value;
    TimeSpan attemptWindow = TimeSpan.FromHours(this.securityManager.LoginAttemptWindowHours);
    // Uses <=, so at exactly the window length the counters are kept. This reset is logged but not
    // saved.
    if (elapsedSinceLastFailure <= attemptWindow)
    {
      return;
    }

    user.LastFailedLoginAttempt = null;
    user.FailedLoginAttempts = 0;

    this.auditLogger.LogSecurityEvent("Failed login attempt window reset for user: " + user.Username,
      $"Window elapsed (>{this.securityManager.LoginAttemptWindowHours}h)", user.Username);
  }

  private bool ValidateProgressiveDelay(ISecurityUser user, bool showDialog)
  {
    if (!this.securityManager.UseProgressiveDelay)
    {
      return true;
    }

    // With no recorded failure there is no delay to enforce.
    if (user.FailedLoginAttempts == 0 || !user.LastFailedLoginAttempt.HasValue)
    {
      return true;
    }

    TimeSpan requiredDelay = this.securityManager.GetDelayForAttempt(user.FailedLoginAttempts);
    DateTime lastFailedAttempt = user.LastFailedLoginAttempt.Value;
    TimeSpan elapsed = DateTime.UtcNow - lastFailedAttempt;
    // Example: required 30s, 10s elapsed, so remaining is 20s, the message reads "20s" and the
    // method returns false. A blocked attempt does not add to the counter.
    if (elapsed >= requiredDelay)
    {
      return true;
    }

    TimeSpan remaining = requiredDelay - elapsed;

    string messageText = string.Format(
      MultiLanguageCFExtension.GetTranslation(TextsCF.TooManyRapidLoginAttempts),
      this.FormatDuration(remaining));

    if (showDialog)
    {
      this.ShowDialog(messageText, MultiLanguageCFExtension.GetTranslation(TextsCF.LoginTemporarilyBlocked));
    }

    // Logged even when no dialog is shown.
    this.auditLogger.LogSecurityEvent("Blocked further login attempts for user: " + user.Username,
      $"Attempts: {user.FailedLoginAttempts}, WaitRemaining: {remaining.TotalSeconds}s",
      string.IsNullOrEmpty(this.securityManager.CurrentUser) ? "Anonymous / Before Login" : this.securityManager.CurrentUser);

    return false;
  }

  /// <summary>
  /// IsLocked is set and saved before the audit entry and dialog. The failure count is left
  /// unchanged.
  /// </summary>
  private void LockUser(ISecurityUser user, bool showDialog)
  {
    user.IsLocked = true;
    this.saveAction(this.filePath);

    this.auditLogger.LogSecurityEvent("User locked due to repeated failed login attempts: " + user.Username,
      $"AttemptsCount:{user.FailedLoginAttempts}",
      string.IsNullOrEmpty(this.securityManager.CurrentUser) ? "Anonymous / Before Login" : this.securityManager.CurrentUser);

    if (showDialog)
    {
      this.showAccountLockedDialog(user);
    }
  }

  /// <summary>
  /// Truncates to the largest fitting unit: 59.9s gives "59s", 90s gives "1m", and 150 minutes
  /// gives "2h".
  /// </summary>
  private string FormatDuration(TimeSpan duration)
  {
    if (duration.TotalSeconds < 60)
    {
      return $"{(int)duration.TotalSeconds}s";
    }

    if (duration.TotalMinutes < 60)
    {
      return $"{(int)duration.TotalMinutes}m";
    }

    return $"{(int)duration.TotalHours}h";
  }

  private void ShowDialog(string message, string title)
  {
    // If the lazy wrapper is null, no dialog is shown and no exception is thrown.
    this.messageBoxService?.Value.Show(message, title, true, true);
  }
}
