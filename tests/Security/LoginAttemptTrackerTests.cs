using System;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Security;
using Peldevio.ApplicationFramework.Tools.Security;
using Peldevio.ApplicationFramework.Tools.Security.Audit;
using Peldevio.ApplicationFramework.Tools.Security.LoginAttempts;
using Tests.Extensions;
using Xunit;

namespace Tests.Security
{
    /// <summary>
    /// The refused-login rules the security tool rests on: failed passwords are counted, the account locks at the
    /// threshold and then refuses even its right password, and failures older than the attempt window are forgotten.
    /// (The security manager is played: its designer item is not in the build yet.)
    /// </summary>
    public class LoginAttemptTrackerTests
    {
        private readonly IPasswordHashingService hashing = new PasswordHashingService(new PasswordHasherCF(), "project salt");

        private int saves;

        private LoginAttemptTracker CreateTracker(int lockoutThreshold, int windowHours)
        {
            var securityManager = new ServiceDouble<ISecurityManager>()
                .On("get_LoginAttemptLimitEnabled", args => true)
                .On("get_LockoutThreshold", args => lockoutThreshold)
                .On("get_LoginAttemptWindowHours", args => windowHours)
                .On("get_CurrentUser", args => string.Empty)
                .Service;
            return new LoginAttemptTracker(securityManager, new SecurityAuditLogger(), null, "Security.xml",
                path => saves++, user => false, new LazyWrapper<IPasswordHashingService>(() => hashing));
        }

        [Fact]
        public void RefusedPasswordsLockTheAccountAtTheThresholdAndThenItsRightPasswordIsRefusedToo()
        {
            var user = new SecurityUser("operator1", hashing.HashPassword("s3cret"));
            var tracker = CreateTracker(3, 1);

            Assert.False(tracker.ValidatePasswordAndHandleFailure(user, "wrong", false));
            Assert.False(tracker.ValidatePasswordAndHandleFailure(user, "Wrong", false));
            Assert.Equal(2, user.FailedLoginAttempts);
            Assert.False(user.IsLocked);
            Assert.True(tracker.CanAttemptLogin(user, false));

            Assert.False(tracker.ValidatePasswordAndHandleFailure(user, "s3cret ", false));

            Assert.True(user.IsLocked);
            Assert.False(tracker.CanAttemptLogin(user, false));
            Assert.True(tracker.ValidatePasswordAndHandleFailure(user, "s3cret", false));
            Assert.Equal(3, saves);
        }

        [Fact]
        public void FailuresOlderThanTheAttemptWindowAreForgottenBeforeTheNextLogin()
        {
            var user = new SecurityUser("operator1", hashing.HashPassword("s3cret"));
            var tracker = CreateTracker(3, 1);
            tracker.ValidatePasswordAndHandleFailure(user, "wrong", false);
            tracker.ValidatePasswordAndHandleFailure(user, "wrong", false);

            user.LastFailedLoginAttempt = DateTime.UtcNow.AddHours(-2);

            Assert.True(tracker.CanAttemptLogin(user, false));
            Assert.Equal(0, user.FailedLoginAttempts);
            Assert.False(tracker.ValidatePasswordAndHandleFailure(user, "wrong", false));
            Assert.False(user.IsLocked);
        }
    }
}
