using System;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Events;

namespace Peldevio.ApplicationFramework.Tools.MiniToolbar
{
    /// <summary>
    /// Raises BindingAdded for each binding the event broker reports added (BindingAddedEvent);
    /// disposing ends the subscription.
    /// </summary>
    public sealed class BindingAddedEventObserver : IDisposable
    {
        private readonly IDisposable m_Subscription;

        public event EventHandler<BindingEventArgs> BindingAdded;

        public BindingAddedEventObserver()
        {
            m_Subscription = ServiceContainerCF.GetService<IEventBrokerService>().Subscribe<BindingAddedEvent, BindingEventArgs>(OnBindingAdded);
        }

        private void OnBindingAdded(BindingEventArgs args)
        {
            BindingAdded?.Invoke(this, args);
        }

        public void Dispose()
        {
            m_Subscription.Dispose();
        }
    }
}
