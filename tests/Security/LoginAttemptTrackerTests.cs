using System;
using System.IO;
using System.Reflection;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Security;
using Peldevio.ApplicationFramework.Tools.Encryption;
using Peldevio.ApplicationFramework.Tools.Security;
using Peldevio.ApplicationFramework.Tools.Serialization;
using Peldevio.ApplicationFramework.Tools.Services;
using Tests.CoreParts;
using Tests.Extensions;
using Xunit;

namespace Tests.Security
{
    /// <summary>
    /// The refused-login rules of the security tool with the project's security manager (attempt limit on, no
    /// progressive delay, its default threshold of 5 and window of 3 hours): failed passwords are counted, the
    /// account locks at the threshold and then refuses even its right password, and failures older than the
    /// attempt window are forgotten. With progressive delay on and a threshold above 5, a fifth recent failure
    /// still holds the next login back.
    /// </summary>
    [Collection(ServiceContainerCollection.Name)]
    public sealed class LoginAttemptTrackerTests : IDisposable
    {
        private readonly ISecurityServiceCF tool;
        private readonly SecurityUser user;

        public LoginAttemptTrackerTests()
        {
            // The security manager asks the container for the security service (which the security tool registers);
            // the tool saves the accounts through the serialization and encryption tools' services.
            Start.CreateToolManager(Start.WriteToolList(
                Start.RuntimeTool(typeof(ObjectSerializationToolCF)), Start.RuntimeTool(typeof(EncryptionServiceTool)))).LoadTools();
            IPasswordHashingService hashing = new PasswordHashingService(new PasswordHasherCF(), "project salt");
            tool = new SecurityManagerToolCF(null, new LazyWrapper<IVisibilityUpdater>(() => new ServiceDouble<IVisibilityUpdater>().Service), null,
                new LazyWrapper<IMessageBoxServiceCF>(() => null), new LazyWrapper<IPasswordHashingService>(() => hashing));
            ServiceContainerCF.Instance.AddService(typeof(ISecurityServiceCF), tool);
            user = new SecurityUser("operator1", hashing.HashPassword("s3cret"));
            new SecurityManager { LoginAttemptLimitEnabled = true, UseProgressiveDelay = false }.Users.Add(user);
        }

        public void Dispose()
        {
            // A save arms the tool's delayed save (a Windows Forms timer), which would tick in a later test's message loop.
            ((System.Windows.Forms.Timer)typeof(SecurityManagerToolCF).GetField("m_SaveWithDelayTimer", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(tool)).Enabled = false;
            File.Delete(((SecurityManagerToolCF)tool).FilePath);
        }

        [Fact]
        public void RefusedPasswordsLockTheAccountAtTheThresholdAndThenItsRightPasswordIsRefusedToo()
        {
            for (int i = 0; i < 4; i++)
            {
                Assert.False(tool.LoginUser("operator1", "wrong", false, false));
            }

            Assert.False(user.IsLocked);
            Assert.False(tool.LoginUser("operator1", "s3cret ", false, false));

            Assert.True(user.IsLocked);
            Assert.False(tool.LoginUser("operator1", "s3cret", false, false));
            Assert.True(string.IsNullOrEmpty(tool.CurrentUser));
        }

        [Fact]
        public void FailuresOlderThanTheAttemptWindowAreForgottenBeforeTheNextLogin()
        {
            for (int i = 0; i < 4; i++)
            {
                tool.LoginUser("operator1", "wrong", false, false);
            }

            user.LastFailedLoginAttempt = DateTime.UtcNow.AddHours(-4);

            Assert.False(tool.LoginUser("operator1", "wrong", false, false));
            Assert.Equal(1, user.FailedLoginAttempts);
            Assert.False(user.IsLocked);
        }

        [Fact]
        public void AFifthRecentFailureUnderAHigherThresholdStillDelaysTheNextLogin()
        {
            new SecurityManager { LoginAttemptLimitEnabled = true, LockoutThreshold = 10 }.Users.Add(user);
            user.FailedLoginAttempts = 5;
            user.LastFailedLoginAttempt = DateTime.UtcNow;

            Assert.False(tool.LoginUser("operator1", "s3cret", false, false));
            Assert.True(string.IsNullOrEmpty(tool.CurrentUser));
        }
    }
}
