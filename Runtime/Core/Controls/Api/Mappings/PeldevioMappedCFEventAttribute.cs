/*
 * Attribute mapping an event to another event name; it can be applied repeatedly to classes or
 * events, is inherited, and only stores the two names and an optional target platform list.
 */
using System;
using Core.Api.Platform;

namespace Core.Controls.Api.Mappings
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Event, AllowMultiple = true, Inherited = true)]
    public class PeldevioMappedCFEventAttribute : Attribute
    {
        private readonly string m_EventName;
        private readonly string m_MappedEventName;
        private readonly TargetPlatform[] m_SupportedTargets;

        /// <summary>
        /// The public form leaves EventName empty and SupportedTargets null; setting either
        /// requires a derived class calling the protected constructor.
        /// </summary>
        public PeldevioMappedCFEventAttribute(string mappedEventName) : this(string.Empty, mappedEventName)
        {
        }

        protected PeldevioMappedCFEventAttribute(string eventName, string mappedEventName, TargetPlatform[] supportedTargets = null)
        {
            m_EventName = eventName;
            m_MappedEventName = mappedEventName;
            m_SupportedTargets = supportedTargets;
        }

        public string EventName
        {
            get { return m_EventName; }
        }

        public string MappedEventName
        {
            get { return m_MappedEventName; }
        }

        public TargetPlatform[] SupportedTargets
        {
            get { return m_SupportedTargets; }
        }
    }
}
