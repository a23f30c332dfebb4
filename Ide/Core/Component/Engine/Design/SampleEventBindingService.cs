namespace Core.Component.Engine.Design
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.ComponentModel.Design;
    using System.Linq;

    /// <summary>
    /// Event binding of a designer host: an event's handler is the name of a method, made from the
    /// component's and the event's names and unique among the methods in use. The host has no code
    /// view, so showing code does nothing.
    /// </summary>
    internal sealed class SampleEventBindingService : EventBindingService
    {
        /// <summary>
        /// The methods in use: name, the delegate type of their events, and how many events use them.
        /// </summary>
        private readonly Dictionary<string, KeyValuePair<Type, int>> m_Methods = new Dictionary<string, KeyValuePair<Type, int>>();

        public SampleEventBindingService(IServiceProvider serviceProvider)
            : base(serviceProvider)
        {
        }

        protected override string CreateUniqueMethodName(IComponent component, EventDescriptor e)
        {
            string baseName = string.Format("{0}_{1}", component.Site != null ? component.Site.Name : component.GetType().Name, e.Name);
            string methodName = baseName;
            for (int number = 1; m_Methods.ContainsKey(methodName); number++)
            {
                methodName = baseName + number;
            }

            return methodName;
        }

        protected override ICollection GetCompatibleMethods(EventDescriptor e)
        {
            return m_Methods.Where(method => method.Value.Key == e.EventType).Select(method => method.Key).ToList();
        }

        protected override void UseMethod(IComponent component, EventDescriptor e, string methodName)
        {
            KeyValuePair<Type, int> method;
            int uses = m_Methods.TryGetValue(methodName, out method) ? method.Value : 0;
            m_Methods[methodName] = new KeyValuePair<Type, int>(e.EventType, uses + 1);
        }

        protected override void FreeMethod(IComponent component, EventDescriptor e, string methodName)
        {
            KeyValuePair<Type, int> method;
            if (!m_Methods.TryGetValue(methodName, out method))
            {
                return;
            }

            if (method.Value <= 1)
            {
                m_Methods.Remove(methodName);
            }
            else
            {
                m_Methods[methodName] = new KeyValuePair<Type, int>(method.Key, method.Value - 1);
            }
        }

        protected override bool ShowCode()
        {
            return false;
        }

        protected override bool ShowCode(int lineNumber)
        {
            return false;
        }

        protected override bool ShowCode(IComponent component, EventDescriptor e, string methodName)
        {
            return false;
        }
    }
}
