/*
 * Declares the runtime security contract. Callers log users in and out, either directly with
 * credentials or through dialogs, and both synchronous and Task-based forms exist. They also check
 * access to objects and manage users, groups, locks and passwords. Many overloads differ only by
 * flags that choose whether success or failure dialogs appear. CurrentUserChanged and
 * LogoutTimerExpired let listeners follow session changes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;
using Peldevio.ApplicationFramework.Interfaces.Events;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Runtime login, access checks and user management.
    /// </summary>
    public interface ISecurityServiceCF
    {
        /// <summary>
        /// The project's domain login settings.
        /// </summary>
        Security.IDomainLoginConfiguration DomainLoginConfiguration { get; }

        /// <summary>
        /// The two-argument AddUser does not take respectPasswordRules.
        /// </summary>
        ISecurityUser AddUser(string name, string password);
        ISecurityUser AddUser(string name, string password, bool respectPasswordRules);
        bool RemoveUser(ISecurityUser securityUser);

        BindingList<ISecurityGroup> Groups { get; }
        BindingList<ISecurityUser> Users { get; }
        List<ISecurityUser> VisibleUsers { get; }
        /// <summary>
        /// Name of the logged-in user.
        /// </summary>
        string CurrentUser { get; }

        /// <summary>
        /// Load reports its outcome as a bool while Save returns nothing, so only loading gives the
        /// caller a result to check.
        /// </summary>
        bool Load(string fileName);

        void Save(string fileName);

        bool IsAccessGranted(object secureObject);

        bool IsAccessGranted(object secureObject, object rootObject);

        /// <summary>
        /// When performSecurityAction is set, the configured access-denied action also runs.
        /// </summary>
        bool IsAccessGranted(object secureObject, object rootObject, bool performSecurityAction);

        /// <summary>
        /// RemoveSecurityExtender takes only the component, so the component is what identifies a
        /// registered extender.
        /// </summary>
        void AddSecurityExtender(System.ComponentModel.Component component, ISecurityExtenderCF securityExtender);
        void RemoveSecurityExtender(System.ComponentModel.Component component);

        VisibilityModes GetVisibilityMode(object frameworkElement);

        /// <summary>
        /// These overloads add flags for the success dialog and, in the four-argument form further
        /// down, the failure dialog.
        /// </summary>
        bool LoginUser(string username, string password);

        bool LoginUser(string username, string password, bool showLoginSucceededDialog);

        void LogoutUser();
        void LogoutUser(bool showLogoutSucceededDialog);

        /// <summary>
        /// One form takes the old password and a confirmation of the new one; the other takes only
        /// the new password.
        /// </summary>
        void ChangePassword(string username, string oldPassword, string newPassword, string confirmNewPassword);

        void ChangePassword(string username, string newPassword);

        /// <summary>
        /// Raised on login and logout.
        /// </summary>
        event EventHandler<CurrentUserChangedEventArgs> CurrentUserChanged;

        /// <summary>
        /// The dialog overloads can prefill a username and choose whether a success dialog follows
        /// a login.
        /// </summary>
        bool ShowLoginDialog();

        bool ShowLoginDialog(bool showLoginSucceededDialog);

        bool ShowLoginDialog(string username);

        bool ShowLoginDialog(string username, bool showLoginSucceededDialog);
        
        void ShowMessageBoxWithTimeout(string text, string caption);

        /// <summary>
        /// UpdateVisibility starts from one root object, while UpdateAllVisibility takes no
        /// argument.
        /// </summary>
        void UpdateVisibility(object rootObject);

        void UpdateAllVisibility();

        /// <summary>
        /// Write-only; it sets the manager the service uses.
        /// </summary>
        ISecurityManager SecurityManager { set; }

        List<ISecurityUser> GetUsers(ISecurityGroup securityGroup);

        void SetUsers(ISecurityGroup securityGroup, IList<ISecurityUser> securityUsers);

        List<ISecurityGroup> GetSecurityGroups(SecurityGroups securityGroupEnum);

        /// <summary>
        /// Parses a group string into flags.
        /// </summary>
        SecurityGroups GetSecurityGroups(string value);

        /// <summary>
        /// Turns group flags into text, the reverse direction of the string-parsing
        /// GetSecurityGroups.
        /// </summary>
        string GetSecurityGroupsRequired(SecurityGroups groups);

        /// <summary>
        /// Resets the automatic logout timer.
        /// </summary>
        void UserActive();

        string AccessToken { get; }

        bool LoginUser(string username, string password, bool showLoginSucceededDialog, bool showLoginFailedDialog);

        /// <summary>
        /// Task-returning counterparts of the LogoutUser overloads.
        /// </summary>
        Task LogoutUserAsync();

        Task LogoutUserAsync(bool showLogoutSucceededDialog);

        bool ShowLoginDialog(ILoginParams loginParams);

        Task<bool> ShowLoginDialogAsync(ILoginParams loginParams);

        event EventHandler<LogoutTimerExpiredEventArgs> LogoutTimerExpired;

        /// <summary>
        /// Both admin calls take the admin's username and password along with the target account;
        /// unlocking also takes a new password for that account.
        /// </summary>
        bool AdminUnlockUser(string lockedUsername, string adminUsername, string adminPassword, string newPassword);

        bool AdminLockUser(string lockedUsername, string adminUsername, string adminPassword);

        bool ShowAccountLockedDialog(ISecurityUser user);

        /// <summary>
        /// Unlike the admin variants, these take only a username and no admin credentials.
        /// </summary>
        void LockUser(string username);

        void UnlockUser(string username);

        void ValidatePassword(string newPassword);

        /// <summary>
        /// Takes a message, a description and the username the entry concerns.
        /// </summary>
        void LogSecurityEvent(string message, string description, string username);
    }
}
