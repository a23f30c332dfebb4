/*
 * RouteManager keeps the list of alarm routes, hands each incoming transfer alarm event to every
 * route that supports it on a background route message thread, and tracks delivery so the stored
 * copy of the event can be deleted once delivery completes. RouteMessage picks the matching
 * routes, records a RouteTable for the event in alarmSentInfoList, attaches OnDistributionInfo to
 * each route's MessageSent, and queues the route and event on the thread. Each successful
 * MessageSent notification reaches UpdateRouteSendInfo, which counts successes per route entry and
 * deletes the event from storage once every counted entry is complete. Only receivers served by an
 * EmailDistributor count, and only while the static EmailDistributor.Enabled flag is on. Route
 * property changes are forwarded to the manager's own PropertyChanged listeners.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Peldevio.ApplicationFramework.Common;
using Peldevio.ApplicationFramework.Common.AlarmDistributorServer;
using Peldevio.ApplicationFramework.Common.MultiLanguage;
using Peldevio.ApplicationFramework.Common.Utilities;
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.PropertyChangeHelpers;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Events;
using Peldevio.ApplicationFramework.Resources.Texts;
using Core.Api.Feature;
using Core.Api.GlobalReference;
using Core.Api.Service;
using Core.Api.Utilities;
using Core.Component.Api.ComponentModel;
using Core.Controls.Api.Designer;
using Peldevio.ApplicationFramework.Tools.AlarmDistributorCommon;

namespace Peldevio.ApplicationFramework.Tools.AlarmDistributorServer
{
    public class RouteManager : IRouteManager, INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// Background worker that delivers each queued route and event pair; it is started in the
        /// constructor only outside design mode and disposed by Dispose.
        /// </summary>
        private readonly RouteMessageThread routeMessageThread;
        private readonly NotifyPropertyChangedHelperCF notifyPropertyChanged;
        /// <summary>
        /// One RouteTable per in-flight alarm event, matched by the event's GuiId; every read and
        /// write is done while locked on the list itself.
        /// </summary>
        private readonly List<RouteTable> alarmSentInfoList;
        /// <summary>
        /// Guards each route's MessageSentListenerCount, so the increments in RouteMessage and the
        /// decrements in OnDistributionInfo keep subscribing and unsubscribing in step.
        /// </summary>
        private readonly object listenerCountLock = new object();

        private BindingList<IRoute> routes;
        private IAlarmDistributorServerLogger alarmDistributorServerLogger;
        private readonly ILazy<IGlobalReferenceService> globalReferenceService;
        private readonly ILazy<IFeatureSecurityService> featureSecurityService;

        public int LastUsedRouteID
        {
            get
            {
                // Gives the highest route Id, or 0 when there are no routes, so the next generated
                // Id starts at 1.
                return this.routes.OrderByDescending(route => route.Id).Select(route => route.Id).FirstOrDefault();
            }
        }

        /// <summary>
        /// Hidden from designer serialization; RouteArray below is the serialized form of the same
        /// list.
        /// </summary>
        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
        protected virtual BindingList<IRoute> Routes
        {
            get { return this.routes; }
            set
            {
                // Routes in the new list are not hooked to RoutePropertyChanged here; only
                // AddRoute does that.
                this.routes = value;

                this.notifyPropertyChanged.FirePropertyChanged("Routes");
            }
        }

        /// <summary>
        /// Serialized by content, so the designer writes the routes out through this array and
        /// reads them back through the setter.
        /// </summary>
        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Content)]
        public Route[] RouteArray
        {
            get
            {
                List<IRoute> iRouteList = new List<IRoute>(this.Routes);

                // The cast uses "as", so any route that is not a Route comes out as a null array
                // element.
                return iRouteList.ConvertAll<Route>(this.GetRoute).ToArray();
            }
            set
            {
                // Each route is appended through AddRoute, so existing routes stay in the list and
                // every added route is logged and hooked for change notifications.
                foreach (Route route in value)
                {
                    this.AddRoute(route);
                }
            }
        }

        private IAlarmDistributorServerLogger AlarmDistributorServerLogger
        {
            get
            {
                // The lookup is cached only once it succeeds; while no logger service exists it is
                // retried on every access.
                if (this.alarmDistributorServerLogger == null)
                {
                    this.alarmDistributorServerLogger = ServiceContainerCF.GetServiceSafe<IAlarmDistributorServerLogger>();
                }

                return this.alarmDistributorServerLogger;
            }
        }

        /// <summary>
        /// Resolved from the global reference service on every access, not cached.
        /// </summary>
        private IAlarmDistributorServer AlarmDistributorServer { get { return this.globalReferenceService.Value.GetObject<IAlarmDistributorServer>(GlobalReferenceKeys.AlarmDistributorServer); } }

        /// <summary>
        /// Forwards to the static Storage property of the AlarmDistributorServerStorage type.
        /// </summary>
        private IAlarmDistributorStorage AlarmDistributorServerStorage { get { return Peldevio.ApplicationFramework.Tools.AlarmDistributorServer.AlarmDistributorServerStorage.Storage; } }

        private IDistributorFactory DistributorFactory
        {
            get
            {
                // Without a registered alarm distributor server there is no factory, and null is
                // returned.
                if (this.AlarmDistributorServer == null)
                {
                    return null;
                } // if

                return this.AlarmDistributorServer.DistributorFactory;
            }
        }

        public RouteManager() : this(ServiceContainerCF.GetServiceLazy<IGlobalReferenceService>(), ServiceContainerCF.GetServiceLazy<IFeatureSecurityService>())
        {
        }

        public RouteManager(ILazy<IGlobalReferenceService> globalReferenceService, ILazy<IFeatureSecurityService> featureSecurityService)
        {
            // Only the global reference service is asserted; the feature security service is
            // stored without a check.
            Assert.IsNotNull(globalReferenceService, TextsCF.Parameter);

            this.featureSecurityService = featureSecurityService;

            this.routes = new BindingList<IRoute>();

            this.globalReferenceService = globalReferenceService;

            this.routeMessageThread = new RouteMessageThread();

            // In design mode the thread is created but never started, so queued messages are not
            // delivered there.
            if (!PeldevioDesignerProperties.IsInDesignMode)
            {
                this.routeMessageThread.Start();
            }

            this.alarmSentInfoList = new List<RouteTable>();
            this.notifyPropertyChanged = new NotifyPropertyChangedHelperCF(this);

            this.AlarmDistributorServerLog(TextsCF.InitializingRouteManager.GetTranslation());
        }

        private void AlarmDistributorServerLog(string message)
        {
            // Logging is skipped both when no logger service is available and in design mode.
            if (this.AlarmDistributorServerLogger == null || PeldevioDesignerProperties.IsInDesignMode)
            {
                return;
            } // if

            this.AlarmDistributorServerLogger.Log(message);
        }

        private Route GetRoute(IRoute iRoute)
        {
            return iRoute as Route;
        }

        /// <summary>
        /// Finds all routes that support the specified alarm event and routes the event to each of them
        /// on the route message thread.
        /// </summary>
        /// <param name="transferAlarmEvent">The transfer alarm event.</param>
        protected virtual void RouteMessage(ITransferAlarmEvent transferAlarmEvent)
        {
            IList<IRoute> routeList = GetRoutesFromAlarmEvent(transferAlarmEvent);

            // Runs before any delivery is queued, so the RouteTable already exists when the first
            // MessageSent notification reaches UpdateRouteSendInfo.
            this.TryAddToAlarmSentInfoList(transferAlarmEvent, routeList);

            // For each item in the list send the event (each route), once its listeners are counted
            for (int i = 0; i < routeList.Count; i++)
            {
                // The handler is counted once per email receiver that can deliver; for example,
                // two email receivers with EmailDistributor.Enabled on raise the count by 2, and
                // the handler stays attached until two notifications have come back.
                for (int j = 0; j < this.GetRouteReceiverEventListenerCount(routeList[i]); j++)
                {
                    lock (this.listenerCountLock)
                    {
                        routeList[i].MessageSentListenerCount++;

                        // Only the step from 0 to 1 subscribes, so the handler is never attached
                        // twice to one route, even with several events in flight.
                        if (routeList[i].MessageSentListenerCount == 1)
                        {
                            routeList[i].MessageSent += this.OnDistributionInfo;
                        } // if
                    }
                }

                // Sent on the route message thread
                this.routeMessageThread.RouteMessage(routeList[i], transferAlarmEvent);
            }
        }

        private void TryAddToAlarmSentInfoList(ITransferAlarmEvent transferAlarmEvent, IList<IRoute> routes)
        {
            // With no matching route nothing will report back, so the stored event is deleted at
            // once.
            if (routes.Count == 0)
            {
                this.WriteTransferAlarmEventToStorage(transferAlarmEvent);
                return;
            } // if

            // The loop only establishes whether any matched route has at least one receiver; the
            // count taken is not used beyond the zero check.
            int numberOfReceiversForEvent = 0;

            for (int i = 0; i < routes.Count; i++)
            {
                if (routes[i].Receivers.Count > 0)
                {
                    numberOfReceiversForEvent = routes[i].Receivers.Count;

                    break; 
                }
            }

            if (numberOfReceiversForEvent == 0)
            {
                this.WriteTransferAlarmEventToStorage(transferAlarmEvent);
                return;
            }

            this.AddToAlarmSentInfoList(routes, transferAlarmEvent);
        }

        public void AddToAlarmSentInfoList(IList<IRoute> routes, ITransferAlarmEvent transferAlarmEvent)
        {
            // The table is keyed by the event's GuiId and built from the routes matched for this
            // event.
            RouteTable routeTransferAlarmEventInfo = new RouteTable(routes, transferAlarmEvent.GuiId);
            lock (this.alarmSentInfoList) this.alarmSentInfoList.Add(routeTransferAlarmEventInfo);
        }

        private IList<IRoute> GetRoutesFromAlarmEvent(ITransferAlarmEvent alarmEvent)
        {
            // A new list is returned, in the manager's route order; the manager's own list is not
            // changed.
            BindingList<IRoute> routeList = new BindingList<IRoute>();

            for (int i = 0; i < this.routes.Count; i++)
            {
                if (this.routes[i].SupportsAlarmEvent(alarmEvent))
                {
                    routeList.Add(this.routes[i]);
                } // if
            } // for i

            return routeList;
        }

        private string GetRouteNamePrefix()
        {
            return TextsCF.RouteNamePrefixString.GetTranslation();
        }

        protected virtual IRoute AddRoute(Guid guid)
        {
            IRoute route = new Route(this.GetRouteNamePrefix());

            // The new Id is one above the current highest; for example, with Ids 1 and 4 the new
            // route gets 5.
            route.Id = this.LastUsedRouteID + 1;
            route.ProjectGuid = guid;

            this.AddRoute(route);

            return route;
        }

        /// <summary>
        /// The route is only created, not added to the manager, so it gets no Id and fires no
        /// change notification.
        /// </summary>
        protected virtual IRoute CreateRoute()
        {
            return new Route(this.GetRouteNamePrefix());
        }

        /// <summary>
        /// Adds a route to the route manager.
        /// </summary>
        protected virtual void AddRoute(IRoute route)
        {
            this.routes.Add(route);
            this.AlarmDistributorServerLog(string.Format(TextsCF.AddedRouteToRouteManager.GetTranslation(), route.Name));
            this.notifyPropertyChanged.FirePropertyChanged("Routes");

            INotifyPropertyChanged routeNotifyPropertyChanged = route as INotifyPropertyChanged;
            if (routeNotifyPropertyChanged != null)
            {
                routeNotifyPropertyChanged.PropertyChanged += RoutePropertyChanged;
            }
        }

        /// <summary>
        /// Deletes a route from the route manager.
        /// </summary>
        protected virtual bool DeleteRoute(IRoute route)
        {
            // A route not held by this manager is left untouched, and false is returned.
            if (!this.routes.Contains(route))
            {
                return false;
            }

            // 1. Remove the receivers from the route
            route.Receivers.Clear();

            // 2. Remove the scheduler jobs from the route
            route.SchedulerJobs.Clear();

            // 3. Remove the route
            this.routes.Remove(route);

            this.notifyPropertyChanged.FirePropertyChanged("Routes");

            // 4. Remove listener to the route
            INotifyPropertyChanged routeNotifyPropertyChanged = route as INotifyPropertyChanged;
            // True is returned only when the route implements INotifyPropertyChanged; a removed
            // route that does not still gives false.
            if (routeNotifyPropertyChanged != null)
            {
                routeNotifyPropertyChanged.PropertyChanged -= RoutePropertyChanged;
                return true;
            }

            return false;
        }
 
        /// <summary>
        /// Only DistributorType.Email is handled; any other type is ignored. The flag is static, so
        /// it affects every RouteManager at once.
        /// </summary>
        protected void EnableDistributor(DistributorType distributorType, bool enabled)
        {
            switch(distributorType)
            {
                case DistributorType.Email:
                    EmailDistributor.Enabled = enabled;
                    break;
            }

            return;
        }

        protected bool IsDistributorEnabled(DistributorType distributorType)
        {
            // Every type other than Email is reported as disabled.
            return distributorType == DistributorType.Email ? EmailDistributor.Enabled : false;
        }

        protected ContactValidationResult ValidateRouteContactsExistInAddressBook()
        {
            // ValidationOK is set to false only when a route fails; a passing route adds nothing.
            ContactValidationResult finalResult = new ContactValidationResult();

            for (int i = 0; i < Routes.Count; i ++)
            {
                ContactValidationResult routeContactValidationResult = Routes[i].ValidateReceiverContactsExistInAddressBook();

                if (routeContactValidationResult.ValidationOK)
                {
                    continue;
                }

                finalResult.ValidationOK = false;
                // For each failing route a header naming the route comes first, followed by that
                // route's own messages.
                finalResult.Messages.Add(string.Format(TextsCF.ContactsDoNotExistInAddressBook.GetTranslation(), Routes[i].Name));
                finalResult.Messages.AddRange(routeContactValidationResult.Messages);
            }

            return finalResult;
        }

        private void OnDistributionInfo(object sender, DistributionInfoEventArgs e)
        {
            // Notifications from a sender that is not an IRoute are ignored, and the listener
            // count is left as it was.
            IRoute route = sender as IRoute;

            if (route == null)
            {
                return;
            } // if

            lock (this.listenerCountLock)
            {
                // Decremented for failed sends as well, so the handler detaches after the expected
                // number of notifications whatever their outcome.
                route.MessageSentListenerCount--;

                if (route.MessageSentListenerCount == 0)
                {
                    route.MessageSent -= this.OnDistributionInfo;
                } // if
            }

            // A failed send does not advance the route entry, so the event stays in storage and
            // its RouteTable stays in the list.
            if (!e.SendOK)
            {
                return;
            } // if

            lock (this.alarmSentInfoList) this.UpdateRouteSendInfo(route, e.TransferAlarmEvent);

        }

        /// <summary>
        /// Counts the receivers whose distributor from the factory is an EmailDistributor, and only
        /// while EmailDistributor.Enabled is on; for example, receivers with no distributor, a
        /// non-email distributor and an email distributor give 1, or 0 while the flag is off.
        /// </summary>
        private int GetRouteReceiverEventListenerCount(IRoute route)
        {
            int eventListenerCount = 0;
            for (int j = 0; j < route.Receivers.Count; j++)
            {
                IDistributor distributor = this.DistributorFactory.GetDistributor(route.Receivers[j]);
                if (distributor == null)
                {
                    continue;
                } // if

                if (distributor is EmailDistributor == false)
                {
                    continue;
                } // if

                if (EmailDistributor.Enabled == false)
                {
                    continue;
                } // if

                eventListenerCount++;
            } // for j

            return eventListenerCount;
        }

        /// <summary>
        /// Despite the name, this looks through Routes, not alarmSentInfoList: it is true when a
        /// route with this Id exists and has at least one counted email receiver.
        /// </summary>
        private bool IsRouteIdFoundInAlarmSentInfoList(int routeId)
        {
            if (this.Routes == null) { return false; } // if

            foreach (IRoute route in this.Routes)
            {
                if (route.Id != routeId)
                {
                    continue;
                } // if

                if (this.GetRouteReceiverEventListenerCount(route) <= 0)
                {
                    continue;
                } // if

                return true;
            } // for i

            return false;
        }

        /// <summary>
        /// When all receivers of all routes in the alarm send info list have succeeded sending the alarm, the alarm event is deleted from the storage.
        /// </summary>
        /// <param name="iRoute">The route.</param>
        /// <param name="transferAlarmEvent">The transfer alarm event.</param>
        private void UpdateRouteSendInfo(IRoute iRoute, ITransferAlarmEvent transferAlarmEvent)
        {
            if (transferAlarmEvent == null)
            {
                return;
            } // if

            // Runs under the alarmSentInfoList lock taken by OnDistributionInfo.
            for (int i = 0; i < this.alarmSentInfoList.Count; i++)
            {
                if (this.alarmSentInfoList[i].TableId != transferAlarmEvent.GuiId)
                {
                    continue;
                } // if

                // Entries skipped below are treated as complete, so routes with no counted
                // receivers never block deletion.
                bool hasAlarmBeenSent = true;

                for (int j = 0; j < this.alarmSentInfoList[i].RouteEntries.Count; j++)
                {
                    RouteEntry routeTransferAlarmEventInfo = this.alarmSentInfoList[i].RouteEntries[j];

                    if (this.IsRouteIdFoundInAlarmSentInfoList(routeTransferAlarmEventInfo.RouteId) == false)
                    {
                        continue;
                    }

                    if (routeTransferAlarmEventInfo.RouteId == iRoute.Id)
                    {
                        // Order counts the successful sends for this route entry; for example,
                        // with two counted receivers the second success brings Order to 2 and
                        // marks the entry enabled.
                        routeTransferAlarmEventInfo.Order++;

                        if (routeTransferAlarmEventInfo.Order == this.GetRouteReceiverEventListenerCount(iRoute))
                        {
                            routeTransferAlarmEventInfo.IsEnabled = true;
                        }
                    }

                    // Any enabled-but-incomplete entry keeps the event in storage until its
                    // remaining receivers report success.
                    if (routeTransferAlarmEventInfo.IsEnabled == false)
                    {
                        hasAlarmBeenSent = false;
                    }
                }

                // When every counted entry is complete, the event is deleted from storage and its
                // table is dropped from the list.
                if (hasAlarmBeenSent)
                {
                    WriteTransferAlarmEventToStorage(transferAlarmEvent);
                    this.alarmSentInfoList.Remove(this.alarmSentInfoList[i]);
                }
            }
        }

        /// <summary>
        /// Builds a storable item for the event in the storage's table and deletes it there; it
        /// does not write anything, and nothing happens without a storage.
        /// </summary>
        private void WriteTransferAlarmEventToStorage(ITransferAlarmEvent transferAlarmEvent)
        {
            // Nothing to do without a storage
            if (this.AlarmDistributorServerStorage == null)
            {
                return;
            } // if

            // Create a storable item for the transferred event
            ITransferAlarmStorableItem transferAlarmStorableEvent = AlarmDistributorHelper.CreateTransferAlarmStorableItem(transferAlarmEvent, this.AlarmDistributorServerStorage.TableName);

            // delete it
            this.AlarmDistributorServerStorage.DeleteItem(transferAlarmStorableEvent);

            // Log the deletion
            this.AlarmDistributorServerLog(TextsCF.SuccessfullyDeletedAlarmEvent.GetTranslation() + transferAlarmEvent.GuiId.ToString());
        }

        /// <summary>
        /// Forwards the route's property name unchanged, so listeners cannot tell which route
        /// changed.
        /// </summary>
        private void RoutePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            this.notifyPropertyChanged.FirePropertyChanged(e.PropertyName);
        }

        #region IRouteManager Members

        BindingList<IRoute> IRouteManager.Routes
        {
            get { return this.Routes; }
            set { this.Routes = value; }
        }

        void IRouteManager.RouteMessage(ITransferAlarmEvent transferAlarmEvent)
        {
            this.RouteMessage(transferAlarmEvent);
        }

        IRoute IRouteManager.AddRoute()
        {
            // Passes a default Guid value as the project Guid, not a newly generated one.
            return this.AddRoute(new Guid());
        }

        IRoute IRouteManager.AddRoute(Guid guid)
        {
            return this.AddRoute(guid);
        }

        void IRouteManager.AddRoute(IRoute route)
        {
            this.AddRoute(route);
        }

        bool IRouteManager.DeleteRoute(IRoute route)
        {
            return this.DeleteRoute(route);
        }

        void IRouteManager.EnableDistributor(DistributorType distributorType, bool enabled)
        {
            this.EnableDistributor(distributorType, enabled);
        }

        bool IRouteManager.IsDistributorEnabled(DistributorType distributorType)
        {
            return this.IsDistributorEnabled(distributorType);
        }

        ContactValidationResult IRouteManager.ValidateRouteContactsExistInAddressBook()
        {
            return ValidateRouteContactsExistInAddressBook();
        }

        IRoute IRouteManager.CreateRoute()
        {
            return CreateRoute();
        }

        /// <summary>
        /// Subscriptions are stored in the helper, which raises every notification this class
        /// fires.
        /// </summary>
        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
        {
            add
            {
                this.notifyPropertyChanged.PropertyChanged += value;
            }
            remove
            {
                this.notifyPropertyChanged.PropertyChanged -= value;
            }
        }

        #endregion

        /// <summary>
        /// Only the route message thread is disposed; route subscriptions stay in place.
        /// </summary>
        public void Dispose()
        {
            this.routeMessageThread.Dispose();
        }
    }
}
