using System.Collections.Generic;
using System.ComponentModel;

namespace Core.Api.Notification
{
    /// <summary>
    /// Holds the notifications that are shown to the operator.
    /// </summary>
    public interface INotifierService
    {
        /// <summary>
        /// Occurs when a notification is added or removed.
        /// </summary>
        event ListChangedEventHandler ListChanged;

        /// <summary>
        /// The number of notifications.
        /// </summary>
        int Count { get; }

        /// <summary>
        /// The notifications.
        /// </summary>
        IEnumerable<INotification> Notifications { get; }

        /// <summary>
        /// Whether the view is placed and ready to be shown.
        /// </summary>
        bool IsReady { get; }

        /// <summary>
        /// Whether the view is centred on the screen.
        /// </summary>
        bool IsCenteredOnScreen { get; }

        /// <summary>
        /// Creates a notification that is not yet shown.
        /// </summary>
        INotification CreateNotification();

        /// <summary>
        /// Adds a notification, unless it is there already.
        /// </summary>
        void Add(INotification notification);

        /// <summary>
        /// Removes a notification.
        /// </summary>
        void Remove(INotification notification);

        /// <summary>
        /// Removes all notifications.
        /// </summary>
        void Clear();

        /// <summary>
        /// Whether the notification is shown.
        /// </summary>
        bool Contains(INotification notification);

        /// <summary>
        /// Returns the notification at the given index.
        /// </summary>
        INotification GetNotification(int index);

        /// <summary>
        /// Gives the focus back to the window that owns the view.
        /// </summary>
        void SetFocusOnOwner();

        /// <summary>
        /// Centres the view on the screen.
        /// </summary>
        void CenterOnScreen();

        /// <summary>
        /// Places the view in the upper left corner.
        /// </summary>
        void PlaceInUpperLeftCorner();
    }
}
