/*
 * Holds an event name paired with the name of the method that handles it. The explicit interface
 * members forward to the virtual properties, so overrides in derived classes also apply through
 * IEventHandlerInfo.
 */
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Common.Xaml.Serializer
{
    public class EventHandlerInfo : IEventHandlerInfo
    {
        #region Constructor Members

        public EventHandlerInfo()
        {
        }

        public EventHandlerInfo(string eventName, string methodName)
        {
            EventName = eventName;
            MethodName = methodName;
        }

        #endregion

        #region Public Members

        public virtual string EventName { get; set; }
        public virtual string MethodName { get; set; }

        string IEventHandlerInfo.EventName { get => EventName; set => EventName = value; }
        string IEventHandlerInfo.MethodName { get => MethodName; set => MethodName = value; }

        #endregion
    }
}
