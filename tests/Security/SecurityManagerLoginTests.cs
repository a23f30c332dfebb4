using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Security;
using Peldevio.ApplicationFramework.Tools.Security;
using Peldevio.ApplicationFramework.Tools.Services;
using Tests.Extensions;
using Xunit;

namespace Tests.Security
{
    /// <summary>
    /// A login and a refused login through the security tool, with the project's security manager handed to it
    /// as the manager does at start (the licence check stands before this point and is not passed here).
    /// </summary>
    public class SecurityManagerLoginTests
    {
        [Fact]
        public void TheRightPasswordLogsTheUserInAndAWrongOneIsRefused()
        {
            IPasswordHashingService hashing = new PasswordHashingService(new PasswordHasherCF(), "project salt");
            var visibilityUpdates = 0;
            var visibility = new ServiceDouble<IVisibilityUpdater>()
                .On("UpdateWithInvoke", args => { visibilityUpdates++; return null; })
                .Service;
            ISecurityServiceCF tool = new SecurityManagerToolCF(null, new LazyWrapper<IVisibilityUpdater>(() => visibility), null,
                new LazyWrapper<IMessageBoxServiceCF>(() => null), new LazyWrapper<IPasswordHashingService>(() => hashing));
            var manager = new SecurityManager(new LazyWrapper<ISimulationModeSuppressionNotifyService>(() => null));
            manager.Users.Add(new SecurityUser("operator1", hashing.HashPassword("s3cret")));
            tool.SecurityManager = manager;

            Assert.False(tool.LoginUser("operator1", "wrong", false, false));
            Assert.True(string.IsNullOrEmpty(tool.CurrentUser));
            Assert.False(tool.LoginUser("nobody", "s3cret", false, false));

            Assert.True(tool.LoginUser("operator1", "s3cret", false, false));
            Assert.Equal("operator1", tool.CurrentUser);
            Assert.Equal(2, visibilityUpdates);
        }

        [Fact]
        public void AComponentThatIsNoControlHasNoVisibilityRestriction()
        {
            ISecurityServiceCF tool = new SecurityManagerToolCF(null, null, null,
                new LazyWrapper<IMessageBoxServiceCF>(() => null), new LazyWrapper<IPasswordHashingService>(() => null));

            using (var timer = new System.Windows.Forms.Timer())
            {
                Assert.Equal(VisibilityModes.SecurityAccessGranted, tool.GetVisibilityMode(timer));
            }
        }
    }
}
