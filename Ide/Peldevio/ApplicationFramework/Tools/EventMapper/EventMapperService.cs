/*
 * Maps an event on a component type to a mapped event name taken from MappedCFEventAttribute
 * metadata, for the target currently selected in the target service. The lookup first checks the
 * event descriptor's own attributes, then class-level attributes on the type whose EventName
 * equals the descriptor's DisplayName. An attribute counts only if its SupportedTargets is null or
 * contains the current target id. Found names are cached per type and display name until the cache
 * is cleared through the interface, while misses return null and are not cached.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Linq;
using Core.Api.ProjectTarget;
using Core.Api.Service;
using Core.Api.Utilities;
using Core.Controls.Api.Mappings;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.EventMapper
{
    public class EventMapperService : IEventMapperService
    {
        /// <summary>
        /// Keys pair the component type with the event's display name; only names that were found
        /// are stored.
        /// </summary>
        private readonly Dictionary<CacheKey, string> mappedNameCache = new Dictionary<CacheKey, string>();
        private readonly ILazy<ITargetService> targetService;

        public EventMapperService() :
            this(ServiceContainerCF.GetServiceLazy<ITargetService>())
        {
        }

        public EventMapperService(ILazy<ITargetService> targetService)
        {
            this.targetService = targetService;
        }

        private MappedCFEventAttribute MapEventFromAttributeOnEventDescriptor(EventDescriptor descriptor)
        {
            return descriptor.Attributes.OfType<MappedCFEventAttribute>().FirstOrDefault();
        }

        private MappedCFEventAttribute MapEventFromAttributeOnInstance(Type type, string eventName)
        {
            // Each class-level attribute is cast to PeldevioMappedCFEventAttribute to compare its
            // EventName with the requested name, and the first match wins.
            return TypeDescriptor.GetAttributes(type).OfType<MappedCFEventAttribute>()
                .FirstOrDefault(attribute =>
                    ((PeldevioMappedCFEventAttribute)attribute).EventName == eventName);
        }

        /// <summary>
        /// Example: for a type with event "Click" and a cache miss, a descriptor attribute whose
        /// targets exclude the current id is skipped, and a matching type-level attribute that
        /// supports it supplies the name, which is then cached.
        /// </summary>
        protected virtual string GetMappedEvent(Type objectType, EventDescriptor eventDescriptor)
        {
            var key = new CacheKey(objectType, eventDescriptor.DisplayName);

            if (mappedNameCache.TryGetValue(key, out string cacheValue))
            {
                return cacheValue;
            }

            var attributeOnDescriptor = MapEventFromAttributeOnEventDescriptor(eventDescriptor);
            // A descriptor attribute that exists but does not support the current target falls
            // through to the type-level lookup instead of ending the search.
            if (attributeOnDescriptor != null && SupportOnTarget(attributeOnDescriptor))
            {
                mappedNameCache.Add(key, ((PeldevioMappedCFEventAttribute)attributeOnDescriptor).MappedEventName);
                return ((PeldevioMappedCFEventAttribute)attributeOnDescriptor).MappedEventName;
            }

            var attributeOnInstance = MapEventFromAttributeOnInstance(objectType, eventDescriptor.DisplayName);
            if (attributeOnInstance != null && SupportOnTarget(attributeOnInstance))
            {
                mappedNameCache.Add(key, ((PeldevioMappedCFEventAttribute)attributeOnInstance).MappedEventName);
                return ((PeldevioMappedCFEventAttribute)attributeOnInstance).MappedEventName;
            }

            // cacheValue is still null after the failed TryGetValue, so a miss returns null, and
            // both attribute lookups run again on the next call.
            return cacheValue;
        }

        private bool SupportOnTarget(MappedCFEventAttribute attribute)
        {
            var currentTarget = targetService.Value.CurrentTarget;
            // A null SupportedTargets means no restriction and yields true; a list holding only
            // other target ids yields false.
            return ((PeldevioMappedCFEventAttribute)attribute).SupportedTargets?.Contains(currentTarget.Id) ?? true;
        }

        private void ClearMappedEventCache()
        {
            mappedNameCache.Clear();
        }

        string IEventMapperService.GetMappedEvent(Type objectType, EventDescriptor eventDescriptor)
        {
            return GetMappedEvent(objectType, eventDescriptor);
        }

        void IEventMapperService.ClearMappedEventCache()
        {
            ClearMappedEventCache();
        }

        /// <summary>
        /// Value equality on type and member name lets keys built separately for the same event
        /// find the same dictionary entry.
        /// </summary>
        private class CacheKey : IEquatable<CacheKey>

        {
            private readonly string key;
            private readonly Type type;

            public CacheKey(Type typeOfInstance, string memberName)
            {
                type = typeOfInstance;
                key = memberName;
            }

            public override bool Equals(object obj)
            {
                return Equals(obj as CacheKey);
            }

            public bool Equals(CacheKey other)
            {
                // The type uses the default comparer and the name uses ordinal string equality, so
                // display names differing only in case are separate keys.
                return other != null &&
                       EqualityComparer<Type>.Default.Equals(type, other.type) &&
                       key == other.key;
            }

            public override int GetHashCode()
            {
                return HashCode.Combine(type, key);
            }
        }
    }
}
