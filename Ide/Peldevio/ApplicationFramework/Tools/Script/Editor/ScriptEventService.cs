/*
 * Binds script event handlers to design-time objects by storing handler method names in the event
 * properties that IEventBindingService supplies. Each hook, unhook and query first passes its
 * object through GetScriptObject, which resolves it to the object that carries the events: an
 * existing ObjectCFAdapter, a newly created adapter, a hosted control, or the real object behind a
 * proxy. Overloads that take an event name look up the EventDescriptor on that resolved object and
 * do nothing, or return false or empty, when the name is not found. GetEvents lists events either
 * directly or, for adapted objects, through an event mapper that translates the adapted object's
 * events into the adapter's own. The explicit IScriptEventService members only forward to
 * protected virtual methods, so subclasses can change behaviour by overriding those.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;

using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Controls;
using Peldevio.ApplicationFramework.Controls.PeldevioWindowsFormsHost;
using Peldevio.ApplicationFramework.Controls.Script;
using Peldevio.ApplicationFramework.Interfaces;

using Core.Api.Service;
using Core.CodeGenerationUtilities;
using Core.Component.Api.ComponentModel;

namespace Peldevio.ApplicationFramework.Tools.Script.Editor
{
    public class ScriptEventService : IScriptEventService
    {
        /// <summary>
        /// Source of the binding, adapter, component container and element adapter services; each
        /// is fetched again on every call rather than cached.
        /// </summary>
        private readonly IServiceProvider serviceProvider;

        public ScriptEventService(IServiceProvider serviceProvider)
        {
            this.serviceProvider = serviceProvider;
        }

        /// <summary>
        /// Looked up on every access, and callers use the result without a null check, so the
        /// provider must have this service registered.
        /// </summary>
        private IEventBindingService EventBindingService
        {
            get
            {
                return serviceProvider.GetService(typeof(IEventBindingService)) as IEventBindingService;
            }
        }

        /// <summary>
        /// An existing bound name is reused and written back unchanged; only an unbound event gets
        /// a generated name, e.g. an adapter named button1 and the Click event give button1_Click.
        /// </summary>
        protected virtual void HookupEvent(object eventObject, EventDescriptor eventDescriptor)
        {
            string eventHandlerName = GetEventHandlerName(eventObject, eventDescriptor);
            if (eventHandlerName == null)
            {
                eventHandlerName = CreateUniqueMethodName(eventObject, eventDescriptor);
            }

            HookupEvent(eventObject, eventDescriptor, eventHandlerName);
        }

        /// <summary>
        /// Hooking up means writing the method name into the event property, so the recorded
        /// binding is just that string on the resolved object.
        /// </summary>
        protected virtual void HookupEvent(object eventObject, EventDescriptor eventDescriptor, string methodName)
        {
            object realObject = GetScriptObject(eventObject);

            PropertyDescriptor property = EventBindingService.GetEventProperty(eventDescriptor);

            property.SetValue(realObject, methodName);
        }

        /// <summary>
        /// Callers that already resolved the object pass the resolved one on, so GetScriptObject
        /// runs again on it; an ObjectCFAdapter is returned unchanged by its first check.
        /// </summary>
        protected virtual void HookupEvent(object eventObject, string eventName)
        {
            object realObject = GetScriptObject(eventObject);
            EventDescriptor eventDescriptor = GetEventDescriptor(realObject, eventName);

            if (eventDescriptor == null)
            {
                return;
            }

            HookupEvent(realObject, eventDescriptor);
        }

        protected virtual void HookupEvent(object eventObject, string eventName, string methodName)
        {
            object realObject = GetScriptObject(eventObject);
            EventDescriptor eventDescriptor = GetEventDescriptor(realObject, eventName);

            if (eventDescriptor == null)
            {
                return;
            }

            HookupEvent(realObject, eventDescriptor, methodName);
        }

        /// <summary>
        /// Resolution order matters: an adapter already in hand wins, then adapter creation, then
        /// hosted controls, then proxy unwrapping.
        /// </summary>
        protected virtual object GetScriptObject(object eventObject)
        {
            if (eventObject is ObjectCFAdapter)
            {
                return eventObject;
            }

            IElementAdapterService adapterService = serviceProvider.GetService(typeof(IElementAdapterService)) as IElementAdapterService;
            // Without the adapter service the method stops here and returns null, so host and
            // proxy handling also depend on this service being present.
            if (adapterService == null)
            {
                return null;
            }

            IObjectCFAdapter adapter;
            // When the adapter service can wrap the object, the adapter is used even if the object
            // is also a host or a proxy.
            if (adapterService.TryCreateAdapter(eventObject, out adapter))
            {
                return adapter;
            }

            PeldevioWindowsFormsHost host = eventObject as PeldevioWindowsFormsHost;
            if (host != null)
            {
                // A control that is not yet sited is registered with the component container under
                // the host's name; if that service is missing the control is returned as it is.
                if (host.Control.Site == null)
                {
                    IComponentContainerService service = serviceProvider.GetService(typeof(IComponentContainerService)) as IComponentContainerService;
                    if (service != null)
                    {
                        service.AddComponent(host.Control, host.Name);
                    }
                }

                return host.Control;
            }

            // Every remaining object goes through the proxy helper to get its underlying instance.
            return PeldevioRealProxyBase.GetRealObject(eventObject);
        }

        /// <summary>
        /// An event counts as hooked up whenever its property holds a string, including an empty
        /// one.
        /// </summary>
        protected virtual bool IsEventHookedUp(object eventObject, EventDescriptor eventDescriptor)
        {
            object realObject = GetScriptObject(eventObject);
            return GetEventHandlerName(realObject, eventDescriptor) != null;
        }

        /// <summary>
        /// An unknown event name reports false rather than throwing.
        /// </summary>
        protected virtual bool IsEventHookedUp(object eventObject, string eventName)
        {
            object realObject = GetScriptObject(eventObject);
            EventDescriptor eventDescriptor = GetEventDescriptor(realObject, eventName);

            if (eventDescriptor == null)
            {
                return false;
            }

            return IsEventHookedUp(realObject, eventDescriptor);
        }

        /// <summary>
        /// The choice uses the original eventObject, not the resolved target: the adapter path is
        /// taken when it is already an IObjectCFAdapter or the adapter service says one is
        /// required.
        /// </summary>
        protected virtual EventDescriptorCollection GetEvents(object eventObject)
        {
            object target = GetScriptObject(eventObject);
            IElementAdapterService adapterService = serviceProvider.GetService(typeof(IElementAdapterService)) as IElementAdapterService;

            if (!(eventObject is IObjectCFAdapter) && (adapterService == null || !adapterService.IsAdapterRequired(eventObject)))
            {
                return GetEventsNormal(target);
            }

            return GetEventsAdapter(target);
        }

        /// <summary>
        /// Only events that pass IsValid are copied into a new, empty collection.
        /// </summary>
        private EventDescriptorCollection GetEventsNormal(object target)
        {
            EventDescriptorCollection events = new EventDescriptorCollection(null);
            foreach (EventDescriptor eventDescriptor in TypeDescriptor.GetEvents(target))
            {
                if (IsValid(eventDescriptor))
                {
                    events.Add(eventDescriptor);
                }
            }

            return events;
        }

        /// <summary>
        /// Events are read from the adapted object, then translated to the adapter's own events by
        /// name.
        /// </summary>
        private EventDescriptorCollection GetEventsAdapter(object target)
        {
            object instance = target;
            if (target is IObjectCFAdapter)
            {
                instance = (((IObjectCFAdapter)target).AdaptedObject);
            }

            EventDescriptorCollection events = TypeDescriptor.GetEvents(instance);

            IEventMapperService service = ServiceContainerCF.GetServiceSafe<IEventMapperService>();
            if (service == null)
            {
                // With no mapper, the adapted object's events come back as TypeDescriptor reports
                // them, without the IsValid filter.
                return events; //there is no need for mapping, return the events
            }

            EventDescriptorCollection mappedEvents = new EventDescriptorCollection(null);

            foreach (EventDescriptor eventDescriptor in events)
            {
                //if this event has a mapping for given object, greate event descriptor of the mapping

                //get mapping
                string mappedEventName = service.GetMappedEvent(instance.GetType(), eventDescriptor);
                // Events with no mapping are dropped; a mapped name is looked up on the adapter
                // itself and kept only if it exists and is browsable, e.g. an adapted event X
                // mapped to Y yields the adapter's Y descriptor.
                if (!string.IsNullOrEmpty(mappedEventName))
                {
                    //get mapped event descriptor from target object
                    EventDescriptor mappedEvent = TypeDescriptor.GetEvents(target)[mappedEventName];
                    if (IsValid(mappedEvent))
                    {
                        mappedEvents.Add(mappedEvent);
                    }
                }
            }

            return mappedEvents;
        }

        /// <summary>
        /// Rejects null descriptors, non-browsable events and events whose
        /// PeldevioBrowsableAttribute has Browsable false; an event without that attribute passes.
        /// </summary>
        private static bool IsValid(EventDescriptor eventDescriptor)
        {
            if (eventDescriptor == null)
            {
                return false;
            }

            if (!eventDescriptor.IsBrowsable)
            {
                return false;
            }

            PeldevioBrowsableAttribute att = eventDescriptor.Attributes[typeof(PeldevioBrowsableAttribute)] as PeldevioBrowsableAttribute;
            if (att != null)
            {
                if (!att.Browsable)
                {
                    return false;
                }
            }

            return true;
        }

        private EventDescriptorCollection GetHookedUpEvents(object eventObject)
        {
            object realObject = GetScriptObject(eventObject);
            EventDescriptorCollection events = GetEvents(realObject);

            // The index advances only when an event is kept, because RemoveAt shifts later items
            // down; with A, B, C and B unhooked, removing B at index 1 moves C to index 1, which
            // is checked next.
            int i = 0;
            while (i < events.Count)
            {
                if (IsEventHookedUp(realObject, events[i]))
                {
                    i++;
                }
                else
                {
                    events.RemoveAt(i);
                }
            }

            return events;
        }

        /// <summary>
        /// A null or non-string property value yields null, which the hook-up logic reads as no
        /// handler bound.
        /// </summary>
        protected virtual string GetEventHandlerName(object eventObject, EventDescriptor eventDescriptor)
        {
            object realObject = GetScriptObject(eventObject);
            PropertyDescriptor property = EventBindingService.GetEventProperty(eventDescriptor);
            return property.GetValue(realObject) as string;
        }

        protected virtual string GetEventHandlerName(object eventObject, string eventName)
        {
            object realObject = GetScriptObject(eventObject);
            EventDescriptor eventDescriptor = GetEventDescriptor(realObject, eventName);

            // An unknown event name yields string.Empty, while a known but unbound event yields
            // null from the other overload.
            if (eventDescriptor == null)
            {
                return string.Empty;
            }

            return GetEventHandlerName(realObject, eventDescriptor);
        }

        protected virtual EventDescriptor GetEventDescriptor(object eventObject, string eventName)
        {
            // The collection's name indexer returns null when no event has that name, which the
            // name-based overloads test for.
            return TypeDescriptor.GetEvents(GetScriptObject(eventObject))[eventName];
        }

        /// <summary>
        /// The name depends only on the object's name and the event name, so repeated calls for the
        /// same pair give the same result.
        /// </summary>
        public string CreateUniqueMethodName(object eventObject, EventDescriptor e)
        {
            string eventHandlerName = String.Empty;
            ObjectCFAdapter adapter = GetScriptObject(eventObject) as ObjectCFAdapter;
            if (adapter != null)
            {
                eventHandlerName = adapter.Name;
            }

            //if the object comes from a window, its variable name will have the extra __
            else
            {
                // The variable name is taken from the original eventObject, not the resolved one.
                eventHandlerName = CodeGenerationHelper.RemoveFieldPrefix(ElementHelper.GetVariableName(eventObject));
            }

            return string.Format("{0}_{1}", eventHandlerName, e.Name);
        }

        /// <summary>
        /// Resetting the event property removes the recorded handler name from the resolved object.
        /// </summary>
        protected virtual void UnhookEvent(object eventObject, EventDescriptor eventDescriptor)
        {
            object realObject = GetScriptObject(eventObject);
            PropertyDescriptor property = EventBindingService.GetEventProperty(eventDescriptor);
            property.ResetValue(realObject);
        }

        /// <summary>
        /// Unknown event names are ignored; otherwise this does the same reset as the descriptor
        /// overload.
        /// </summary>
        protected virtual void UnhookEvent(object eventObject, string eventName)
        {
            object realObject = GetScriptObject(eventObject);
            EventDescriptor eventDescriptor = GetEventDescriptor(realObject, eventName);

            if (eventDescriptor == null)
            {
                return;
            }

            IEventBindingService service = this.serviceProvider.GetService(typeof(IEventBindingService)) as IEventBindingService;

            //the property may have a value, let's unhook the property event
            PropertyDescriptor property = service.GetEventProperty(eventDescriptor);
            property.ResetValue(realObject);
        }

        #region Implementation of IScriptEventService

        /// <summary>
        /// These explicit implementations add no logic; each forwards to the protected virtual
        /// member of the same name and signature.
        /// </summary>
        void IScriptEventService.HookupEvent(object eventObject, EventDescriptor eventDescriptor)
        {
            HookupEvent(eventObject, eventDescriptor);
        }

        void IScriptEventService.HookupEvent(object eventObject, EventDescriptor eventDescriptor, string methodName)
        {
            HookupEvent(eventObject, eventDescriptor, methodName);
        }

        void IScriptEventService.HookupEvent(object eventObject, string eventName)
        {
            HookupEvent(eventObject, eventName);
        }

        void IScriptEventService.HookupEvent(object eventObject, string eventName, string methodName)
        {
            HookupEvent(eventObject, eventName, methodName);
        }

        bool IScriptEventService.IsEventHookedUp(object eventObject, EventDescriptor eventDescriptor)
        {
            return IsEventHookedUp(eventObject, eventDescriptor);
        }

        bool IScriptEventService.IsEventHookedUp(object eventObject, string eventName)
        {
            return IsEventHookedUp(eventObject, eventName);
        }

        void IScriptEventService.UnhookEvent(object eventObject, EventDescriptor eventDescriptor)
        {
            UnhookEvent(eventObject, eventDescriptor);
        }

        void IScriptEventService.UnhookEvent(object eventObject, string eventName)
        {
            UnhookEvent(eventObject, eventName);
        }

        EventDescriptorCollection IScriptEventService.GetEvents(object eventObject)
        {
            return GetEvents(eventObject);
        }

        EventDescriptorCollection IScriptEventService.GetHookedUpEvents(object eventObject)
        {
            return this.GetHookedUpEvents(eventObject);
        }

        string IScriptEventService.GetEventHandlerName(object eventObject, EventDescriptor eventDescriptor)
        {
            return GetEventHandlerName(eventObject, eventDescriptor);
        }

        string IScriptEventService.GetEventHandlerName(object eventObject, string eventName)
        {
            return GetEventHandlerName(eventObject, eventName);
        }

        object IScriptEventService.GetScriptObject(object eventObject)
        {
            return GetScriptObject(eventObject);
        }

        EventDescriptor IScriptEventService.GetEventDescriptor(object eventObject, string eventName)
        {
            return GetEventDescriptor(eventObject, eventName);
        }

        #endregion
    }
}
