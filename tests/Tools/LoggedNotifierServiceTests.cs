using System.Linq;
using Core.Api.Notification;
using Peldevio.ApplicationFramework.Tools.Notifications;
using Xunit;

namespace Tests.Tools
{
    /// <summary>
    /// The unattended notifier service keeps the notifications it is given.
    /// </summary>
    public class LoggedNotifierServiceTests
    {
        [Fact]
        public void TheServiceCountsAndListsItsNotifications()
        {
            INotifierService notifier = new LoggedNotifierService();
            var first = notifier.CreateNotification();
            var second = notifier.CreateNotification();

            notifier.Add(first);
            notifier.Add(second);
            notifier.Add(first);

            Assert.Equal(2, notifier.Count);
            Assert.Equal(new[] { first, second }, notifier.Notifications.ToArray());
            notifier.Remove(first);
            Assert.Equal(1, notifier.Count);
        }
    }
}
