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

        [Fact]
        public void AMessageTheRouteSendsAtOnceIsCountedOffByTheRouteManager()
        {
            ServiceContainerCF.Instance.AddService(typeof(IEmailSenderService), new ServiceDouble<IEmailSenderService>().Service);
            var emailDistributor = new EmailDistributor();
            var sent = new ManualResetEvent(false);
            // The receiver's distributor is looked up while the route manager counts the route's listeners; here it
            // answers once the route has sent (or after a while), as a busy manager's thread would.
            var factory = new ServiceDouble<IDistributorFactory>().On("GetDistributor", args => { sent.WaitOne(500); return emailDistributor; }).Service;
            var server = new ServiceDouble<IAlarmDistributorServer>().On("get_DistributorFactory", args => factory).Service;
            var references = new ServiceDouble<IGlobalReferenceService>().On("GetObject", args => server).Service;

            // A route with one receiver that reports its message sent as soon as it is routed.
            int listenerCount = 0;
            EventHandler<DistributionInfoEventArgs> messageSent = null;
            var routeDouble = new ServiceDouble<IRoute>();
            IRoute route = routeDouble.Service;
            routeDouble.On("get_Id", args => 1)
                .On("get_Receivers", args => new BindingList<IReceiver> { new ServiceDouble<IReceiver>().Service })
                .On("SupportsAlarmEvent", args => true)
                .On("get_MessageSentListenerCount", args => listenerCount)
                .On("set_MessageSentListenerCount", args => { listenerCount = (int)args[0]; return null; })
                .On("add_MessageSent", args => { messageSent += (EventHandler<DistributionInfoEventArgs>)args[0]; return null; })
                .On("remove_MessageSent", args => { messageSent -= (EventHandler<DistributionInfoEventArgs>)args[0]; return null; })
                .On("RouteMessage", args =>
                {
                    messageSent?.Invoke(route, new DistributionInfoEventArgs("sent", false, (ITransferAlarmEvent)args[0]));
                    sent.Set();
                    return null;
                });
            var routeManager = new RouteManager(new LazyWrapper<IGlobalReferenceService>(() => references), new LazyWrapper<IFeatureSecurityService>(() => null));
            IRouteManager manager = routeManager;
            manager.AddRoute(route);

            manager.RouteMessage(new TransferAlarmEvent());

            Assert.True(sent.WaitOne(5000));
            Assert.True(SpinWait.SpinUntil(() => listenerCount == 0 && messageSent == null, 2000));
            routeManager.Dispose();
        }
    }
}
