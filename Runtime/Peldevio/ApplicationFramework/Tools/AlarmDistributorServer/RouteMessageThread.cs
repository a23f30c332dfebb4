/*
 * Moves route delivery onto a worker thread. RouteMessage packs a route and a transfer event into
 * a QueuedRouteMessage and enqueues it. HandleQueuedObject, overriding the base handler, takes
 * such messages off the queue and passes the event to the route.
 */
using Peldevio.ApplicationFramework.Common;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.AlarmDistributorCommon;

namespace Peldevio.ApplicationFramework.Tools.AlarmDistributorServer
{
    public class RouteMessageThread : AlarmThreaderBase
    {
        public RouteMessageThread()
            : base()
        {
            ThreadName = Description_Resources.ThreadNameRouteMessage;
        }

        public override bool HandleQueuedObject(object queuedObject)
        {
            var message = queuedObject as QueuedRouteMessage;
            if (message == null)
            {
                // Any other object is left in the queue, and returning false reports it as not
                // handled.
                return false;
            }
            // The message is removed from the queue before delivery is attempted.
            Dequeue();
            message.Route.RouteMessage(message.AlarmEvent);
            return true;
        }

        public void RouteMessage(IRoute route,
            ITransferAlarmEvent transferAlarmEvent)
        {
            var message = new QueuedRouteMessage();
            message.Route = route;
            message.AlarmEvent = transferAlarmEvent;
            Enqueue(message);
        }
    }
}
