/*
 * Computes password-expiry values for the logged-in user and publishes them as four read-only
 * system tags, refreshing them whenever the current user changes. Initialize builds the tag
 * descriptors and then subscribes to the security service's user-change event. The event handler
 * sends each tag to the system tag service together with a delegate that computes its value. Every
 * value comes from the security manager's policy settings and the user's last password change.
 * DateTime.MaxValue, int.MaxValue or false mean that no expiry applies, and Dispose removes the
 * event subscription.
 */
using System;
using System.Linq;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Events;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Interop.DataSource;
using Peldevio.ApplicationFramework.Tools.SystemTag;
using Core.Api.DataSource;
using Core.Api.Utilities;

namespace Peldevio.ApplicationFramework.Tools.Security
{
    /// <summary>
    /// Service for managing password expiration system tags.
    /// </summary>
    public class SecuritySystemTagService : IDisposable
    {
        private readonly ILazy<ISecurityServiceCF> _securityService;
        private readonly ILazy<ISystemTagServiceCF> _systemTagService;
        private readonly ILazy<ISecurityManager> _securityManager;
        /// <summary>
        /// Stops Initialize from subscribing twice; HookUpEvents also sets it, so after a direct
        /// HookUpEvents call a later Initialize returns without building the tag descriptors.
        /// </summary>
        private bool _initialized;
        private bool _disposed;

        /// <summary>
        /// These descriptors stay null until InitializeSystemTags runs, and
        /// UpdatePasswordExpirationTags passes them on as they are.
        /// </summary>
        public SystemTagInfo PasswordExpirationDateTagInfo { get; set; }
        public SystemTagInfo PasswordDaysUntilExpirationTagInfo { get; set; }
        public SystemTagInfo PasswordIsExpiredTagInfo { get; set; }
        public SystemTagInfo PasswordExpirationWarningTagInfo { get; set; }

        public SecuritySystemTagService(
            ILazy<ISecurityManager> securityManager,
            ILazy<ISecurityServiceCF> securityService,
            ILazy<ISystemTagServiceCF> systemTagService)
        {
            // Only the lazy wrappers are checked here; their Value is resolved later and may still
            // be null, which is why the code null-checks the resolved services at each use.
            _securityManager = securityManager ?? throw new ArgumentNullException(nameof(securityManager));
            _securityService = securityService ?? throw new ArgumentNullException(nameof(securityService));
            _systemTagService = systemTagService ?? throw new ArgumentNullException(nameof(systemTagService));
        }

        public void Initialize()
        {
            if (_initialized)
                return;

            // Tags are built before subscribing, so the user-change handler never runs before the
            // descriptors exist.
            InitializeSystemTags();
            HookUpEvents();
            _initialized = true;
        }

        public void InitializeSystemTags()
        {
            // Each data type matches its getter's return type (VT_DATE for DateTime, VT_I4 for
            // int, VT_BOOL for bool), and each default equals the sentinel that getter returns
            // when expiry does not apply.
            PasswordExpirationDateTagInfo = new SystemTagInfo(
                TextsCF.SystemTagPasswordExpirationDateName,
                "",
                TextsCF.SystemTagPasswordExpirationDateDescription,
                TextsCF.SystemTagProjectCategory,
                BEDATATYPE.BEDATATYPE_VT_DATE,
                1,
                AccessRights.Read,
                DateTime.MaxValue);

            PasswordDaysUntilExpirationTagInfo = new SystemTagInfo(
                TextsCF.SystemTagPasswordDaysUntilExpirationName,
                "",
                TextsCF.SystemTagPasswordDaysUntilExpirationDescription,
                TextsCF.SystemTagProjectCategory,
                BEDATATYPE.BEDATATYPE_VT_I4,
                1,
                AccessRights.Read,
                int.MaxValue);

            PasswordIsExpiredTagInfo = new SystemTagInfo(
                TextsCF.SystemTagPasswordIsExpiredName,
                "",
                TextsCF.SystemTagPasswordIsExpiredDescription,
                TextsCF.SystemTagProjectCategory,
                BEDATATYPE.BEDATATYPE_VT_BOOL,
                1,
                AccessRights.Read,
                false);

            PasswordExpirationWarningTagInfo = new SystemTagInfo(
                TextsCF.SystemTagPasswordExpirationWarningName,
                "",
                TextsCF.SystemTagPasswordExpirationWarningDescription,
                TextsCF.SystemTagProjectCategory,
                BEDATATYPE.BEDATATYPE_VT_BOOL,
                1,
                AccessRights.Read,
                false);
        }

        public void HookUpEvents()
        {
            _securityService.Value.CurrentUserChanged += OnCurrentUserChanged;
            _initialized = true;
        }

        private void UnhookEvents()
        {
            // Skips unsubscribing when the lazy service resolved to null, so disposal does not
            // throw in that case.
            if (_securityService.Value != null)
            {
                _securityService.Value.CurrentUserChanged -= OnCurrentUserChanged;
            }
        }

        private void OnCurrentUserChanged(object sender, CurrentUserChangedEventArgs e)
        {
            UpdatePasswordExpirationTags();
        }

        public void UpdatePasswordExpirationTags()
        {
            var systemTagService = _systemTagService.Value;
            if (systemTagService == null)
                return;

            // Each tag gets a delegate rather than a computed value, so the value is produced
            // whenever the tag service invokes it.
            systemTagService.UpdateSystemTags(PasswordExpirationDateTagInfo, () => GetExpirationDate(), false);
            systemTagService.UpdateSystemTags(PasswordDaysUntilExpirationTagInfo, () => GetDaysUntilExpiration(), false);
            systemTagService.UpdateSystemTags(PasswordIsExpiredTagInfo, () => IsCurrentUserPasswordExpired(), false);
            systemTagService.UpdateSystemTags(PasswordExpirationWarningTagInfo, () => IsInWarningPeriod(), false);
        }

        public DateTime GetExpirationDate()
        {
            // When policy is off or the expiry length is not positive, no user lookup happens.
            if (!IsPasswordExpirationEnabled())
                return DateTime.MaxValue;

            var currentUser = GetCurrentUser();
            if (currentUser == null)
                return DateTime.MaxValue;

            return GetUserExpirationDate(currentUser);
        }

        public DateTime GetUserExpirationDate(ISecurityUser user)
        {
            if (user == null)
                return DateTime.MaxValue;

            // Here a missing last-change date means no expiry date, whereas IsUserPasswordExpired
            // treats the same case as expired.
            if (!user.PasswordLastChanged.HasValue)
                return DateTime.MaxValue;

            if (user.IsEmergencyUser)
                return DateTime.MaxValue;

            // The enforcement flag is not checked here, so a direct call with a user returns a
            // real date whenever the day count is positive, even if the policy is not enforced.
            if (_securityManager.Value.PasswordExpirationDays <= 0)
                return DateTime.MaxValue;

            var lastChanged = user.PasswordLastChanged.Value;
            // For example, a password changed 85 days ago with a 90-day limit yields a date 5 days
            // from now.
            return lastChanged.AddDays(_securityManager.Value.PasswordExpirationDays);
        }

        public int GetDaysUntilExpiration()
        {
            if (!IsPasswordExpirationEnabled())
                return int.MaxValue;

            var currentUser = GetCurrentUser();
            if (currentUser == null)
                return int.MaxValue;

            return GetUserDaysUntilExpiration(currentUser);
        }

        public int GetUserDaysUntilExpiration(ISecurityUser user)
        {
            var expirationDate = GetUserExpirationDate(user);

            // The sentinel is tested before subtracting, because subtracting from
            // DateTime.MaxValue would give a huge day count rather than the int.MaxValue marker.
            if (expirationDate == DateTime.MaxValue)
                return int.MaxValue;

            // Both sides are cut to midnight local time, so the difference is whole calendar days
            // and the cast loses nothing: 85 days after a change with a 90-day limit gives 5, and
            // 3 days past expiry gives -3.
            var daysRemaining = (expirationDate.Date - DateTime.Now.Date).TotalDays;
            return (int)daysRemaining;
        }

        public bool IsCurrentUserPasswordExpired()
        {
            if (!IsPasswordExpirationEnabled())
                return false;

            var currentUser = GetCurrentUser();
            // A null current user reaches IsUserPasswordExpired, which returns false for it.
            return IsUserPasswordExpired(currentUser);
        }

        public bool IsUserPasswordExpired(ISecurityUser user)
        {
            if (user == null)
                return false;

            if (!_securityManager.Value.EnforcePasswordPolicy)
                return false;

            if (_securityManager.Value.PasswordExpirationDays <= 0)
                return false;

            if (user.IsEmergencyUser)
                return false;

            // A user under an enforced policy with no recorded password change counts as expired.
            if (!user.PasswordLastChanged.HasValue)
                return true;

            var daysUntilExpiration = GetUserDaysUntilExpiration(user);
            // The expiry day itself gives 0 and is not yet expired; the password counts as expired
            // from the next day.
            return daysUntilExpiration < 0;
        }

        public bool IsInWarningPeriod()
        {
            if (!IsPasswordExpirationEnabled())
                return false;

            var currentUser = GetCurrentUser();
            return IsUserInWarningPeriod(currentUser);
        }

        public bool IsUserInWarningPeriod(ISecurityUser user)
        {
            if (user == null)
                return false;

            if (!_securityManager.Value.EnforcePasswordPolicy)
                return false;

            if (_securityManager.Value.PasswordExpirationDays <= 0)
                return false;

            if (user.IsEmergencyUser)
                return false;

            var daysUntilExpiration = GetUserDaysUntilExpiration(user);

            if (daysUntilExpiration == int.MaxValue)
                return false;

            // Both bounds are inclusive: with 7 warning days, 7 and 0 remaining are in the warning
            // period, while 8 and -1 are not.
            return daysUntilExpiration >= 0 && daysUntilExpiration <= _securityManager.Value.PasswordExpirationWarningDays;
        }

        private bool IsPasswordExpirationEnabled()
        {
            return _securityManager.Value.EnforcePasswordPolicy && _securityManager.Value.PasswordExpirationDays > 0;
        }

        private ISecurityUser GetCurrentUser()
        {
            var securityService = _securityService.Value;
            if (securityService == null || string.IsNullOrEmpty(securityService.CurrentUser))
                return null;

            // Usernames are compared with string equality, which is ordinal and case-sensitive;
            // the first match wins and null is returned when none matches.
            return securityService.Users.FirstOrDefault(user => user.Username == securityService.CurrentUser);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The _disposed flag makes repeated Dispose calls do nothing; the only cleanup is removing
        /// the event subscription, so the disposing false path releases nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
                return;

            if (disposing)
            {
                UnhookEvents();
            }

            _disposed = true;
        }
    }
}
