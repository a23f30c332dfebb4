/*
 * Holds the project's security model: groups, users and the settings for logins and passwords.
 * Users and groups sit in binding lists with add and remove methods. Lockout, automatic logout,
 * minimum password length, password history and expiry are plain properties. GetDelayForAttempt
 * maps an attempt number to a TimeSpan, and UnlockUser and LockUser act on a user name.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Core.Component.Api.ComponentModel;
using System.CodeDom;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface ISecurityManager
    {
        /// <summary>
        /// The project's domain login settings.
        /// </summary>
        Security.IDomainLoginConfiguration DomainLoginConfiguration { get; }

        AccessDeniedActions ActionOnAccessDenied { get; set; }
        VisibilityModes VisibilityOnAccessDenied { get; set; }

        /// <summary>
        /// Groups is marked for content serialization and Users for hidden serialization, and both
        /// are marked as not browsable.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Always)]
        [PeldevioBrowsable(false)]
        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Content)]
        BindingList<ISecurityGroup> Groups { get; }

        [EditorBrowsable(EditorBrowsableState.Always)]
        [PeldevioBrowsable(false)]
        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
        BindingList<ISecurityUser> Users { get; }

        List<ISecurityUser> VisibleUsers { get; }
        int MinimumPasswordLength { get; set; }
        bool AutomaticLogoutEnabled { get; set; }
        int AutomaticLogoutMinutes { get; set; }
        bool ShowAutomaticLogoutSucceededDialog { get; set; }

        string FilePath { get; }

        /// <summary>
        /// One AddUser takes a name and a password byte array and returns the new user; the other
        /// adds an existing user and returns nothing.
        /// </summary>
        ISecurityUser AddUser(string name, byte[] password);

        void AddUser(ISecurityUser newUser);

        bool RemoveUser(ISecurityUser securityUser);
        
        bool AddGroup(ISecurityGroup securityGroup);
        bool RemoveGroup(ISecurityGroup securityGroup);

        bool EnforcePasswordPolicy { get; set; }

        string CurrentUser { get; }

        /// <summary>
        /// LockoutThreshold, LoginAttemptWindowHours and UseProgressiveDelay sit next to this
        /// switch, and GetDelayForAttempt gives a delay for each attempt number.
        /// </summary>
        bool LoginAttemptLimitEnabled { get; set; }

        int LockoutThreshold { get; set; }

        int LoginAttemptWindowHours { get; set; }

        bool UseProgressiveDelay { get; set; }

        TimeSpan GetDelayForAttempt(int attemptNumber);

        int PasswordHistoryCount { get; set; }

        int PasswordExpirationDays { get; set; }

        int PasswordExpirationWarningDays { get; set; }

        void UnlockUser(string username);

        void LockUser(string username);
    }
}
