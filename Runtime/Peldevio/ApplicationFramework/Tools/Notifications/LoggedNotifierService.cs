/*
 * Keeps an in-memory list of notifications for unattended runs. It hands out LoggedNotification
 * instances, tracks the added ones in a BindingList and exposes that list's change events, while
 * every placement and focus request does nothing. Each access to the list, including event
 * subscription, locks on the list itself so that calls from several threads don't interleave.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Core.Api.Notification;
using Peldevio.ApplicationFramework.Common.Utilities;
using log4net;

namespace Peldevio.ApplicationFramework.Tools.Notifications
{
    /// <summary>
    /// A service used to notify the user of notifications by logging
    /// </summary>
    ///
    public class LoggedNotifierService : INotifierService
    {
        /// <summary>
        /// Also serves as the lock object for every member below; Add keeps duplicates out.
        /// </summary>
        private readonly BindingList<INotification> _notifications;
        private readonly bool _notificationIsCenteredOnScreen;
        /// <summary>
        /// Always true, so IsReady never reports the service as busy.
        /// </summary>
        private readonly bool _isReady = true;

        public LoggedNotifierService()
        {
            this._notifications = new BindingList<INotification>();
        }

        int INotifierService.Count
        {
            get { lock (_notifications) { return _notifications.Count; } }
        }

        bool INotifierService.IsCenteredOnScreen
        {
            get { return _notificationIsCenteredOnScreen; }
        }

        IEnumerable<INotification> INotifierService.Notifications
        {
            // Returns a copy made under the lock, so callers can enumerate it while other threads
            // change the list.
            get { lock (_notifications) { return _notifications.ToList(); } }
        }

        bool INotifierService.IsReady { get { return _isReady; } }

        void INotifierService.Add(INotification notification)
        {
            lock (_notifications)
            {
                // Adding the same notification twice is ignored, so the list holds each instance
                // at most once and ListChanged fires only for new entries.
                if (this._notifications.Contains(notification))
                {
                    return;
                }

                this._notifications.Add(notification);
            }
        }

        bool INotifierService.Contains(INotification notification)
        {
            lock (_notifications)
            {
                return this._notifications.Contains(notification);
            }
        }

        void INotifierService.Clear()
        {
            lock (_notifications)
            {
                this._notifications.Clear();
            }
        }

        INotification INotifierService.CreateNotification()
        {
            return new LoggedNotification();
        }

        void INotifierService.Remove(INotification notification)
        {
            lock (_notifications)
            {
                // Removing a notification that isn't in the list returns without raising
                // ListChanged.
                if (!this._notifications.Contains(notification))
                {
                    return;
                }

                this._notifications.Remove(notification);
            }
        }

        void INotifierService.SetFocusOnOwner()
        {
            // nothing to do for non interactive.
        }

        INotification INotifierService.GetNotification(int index)
        {
            lock (_notifications)
            {
                // The index must lie in 0..Count-1, or the list throws.
                return this._notifications[index];
            }
        }

        void INotifierService.CenterOnScreen()
        {
            // nothing to do for non interactive.
        }

        void INotifierService.PlaceInUpperLeftCorner()
        {
            // nothing to do for non interactive.
        }

        event ListChangedEventHandler INotifierService.ListChanged
        {
            add
            {
                lock (_notifications)
                {
                    // Handlers are attached to the BindingList itself, so they run on whichever
                    // thread calls Add, Remove or Clear, and they run while that call still holds
                    // the lock.
                    this._notifications.ListChanged += value;
                }
            }
            remove
            {
                lock (_notifications)
                {
                    this._notifications.ListChanged -= value;
                }
            }
        }
    }
}
