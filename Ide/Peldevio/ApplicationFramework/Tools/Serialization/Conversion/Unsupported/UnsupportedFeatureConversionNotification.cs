/*
 * A notification that holds a title and a list of message lines, both set once in the constructor,
 * and always reports itself as visible.
 */
using System.Collections.Generic;

using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Conversion.Unsupported
{
    internal sealed class UnsupportedFeatureConversionNotification : IConversionNotification
    {
        public UnsupportedFeatureConversionNotification(IReadOnlyList<string> notifications, string title)
        {
            this.Notifications = notifications;
            this.Title = title;
        }

        public IReadOnlyList<string> Notifications { get; }

        public string Title { get; }

        /// <summary>
        /// This is fixed to true, so the notification cannot be hidden through this property.
        /// </summary>
        public bool IsVisible => true;
    }
}
