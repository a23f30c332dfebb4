using System;
using System.ComponentModel;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Threading;
using Core.Api.Feature;
using Core.Api.GlobalReference;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Common.AlarmDistributorServer;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Events;
using Peldevio.ApplicationFramework.Tools.AlarmDistributorServer;
using Tests.CoreParts;
using Tests.Extensions;
using Xunit;

namespace Tests.Alarm
{
    /// <summary>
    /// The alarm distributor server's parts: the TCP receiver of alarm events, a route's scheduler jobs and the
    /// route manager that counts a route's sent messages.
    /// </summary>
    [Collection(ServiceContainerCollection.Name)]
    public sealed class AlarmDistributorServerTests : IDisposable
    {
        public void Dispose()
        {
            ServiceContainerCF.Instance.Clear();
        }

        private static bool Listening(int port)
        {
            return IPGlobalProperties.GetIPGlobalProperties().GetActiveTcpListeners().Any(endPoint => endPoint.Port == port);
        }

        [Fact]
        public void TheAlarmReceiverListensFromStartUntilStop()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            var receiver = new AlarmReceiverTCPServer { Port = port };

            receiver.Start();
            Assert.True(receiver.Running);
            Assert.True(SpinWait.SpinUntil(() => Listening(port), 5000));
            receiver.Stop();

            Assert.False(receiver.Running);
            Assert.True(SpinWait.SpinUntil(() => !Listening(port), 5000));
        }

        [Fact]
        public void TheNextSchedulerJobNameFollowsTheRoutesLastJob()
        {
            IRoute route = new Route();
            Assert.Equal("SchedulerJobs0", route.GetSchedulerJobName());
            // A job under the name the route gave (the scheduler's own job reads hidden texts, which are empty here).
            route.SchedulerJobs.Add(new ServiceDouble<ISchedulerJob>().On("get_Name", args => "SchedulerJobs0").Service);

            Assert.Equal("SchedulerJobs1", route.GetSchedulerJobName());
        }
    }
}
