/*
 * Declares how events of designed objects are bound to, queried in and removed from script handler
 * methods. Each operation comes as an overload pair that takes either an EventDescriptor or an
 * event name. The hookup overloads either take a handler method name or leave it out.
 */
using System.ComponentModel;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IScriptEventService
    {
        /// <summary>
        /// Without a methodName argument, the implementation picks the handler name.
        /// </summary>
        void HookupEvent
        (object eventObject
            , EventDescriptor eventDescriptor
        );

        void HookupEvent
        (object eventObject
            , EventDescriptor eventDescriptor
            , string methodName
        );

        void HookupEvent
        (object eventObject
            , string eventName
        );

        void HookupEvent
        (object eventObject
            , string eventName
            , string methodName
        );

        /// <summary>
        /// The handler name the event of this object gets, unique in the script.
        /// </summary>
        string CreateUniqueMethodName(object eventObject, EventDescriptor e);

        bool IsEventHookedUp
        (object eventObject
            , EventDescriptor eventDescriptor
        );

        bool IsEventHookedUp
        (object eventObject
            , string eventName
        );

        void UnhookEvent
        (object eventObject
            , EventDescriptor eventDescriptor
        );

        void UnhookEvent
        (object eventObject
            , string eventName
        );

        /// <summary>
        /// Returns the framework EventDescriptorCollection, which can be searched by name with
        /// Find.
        /// </summary>
        EventDescriptorCollection GetEvents(object eventObject);

        EventDescriptorCollection GetHookedUpEvents(object eventObject);

        string GetEventHandlerName
        (object eventObject
            , EventDescriptor eventDescriptor
        );

        string GetEventHandlerName
        (object eventObject
            , string eventName
        );

        object GetScriptObject(object eventObject);

        /// <summary>
        /// Maps an event name back to its descriptor, linking the name-based and descriptor-based
        /// overloads.
        /// </summary>
        EventDescriptor GetEventDescriptor
        (object eventObject
            , string eventName
        );
    }
}
