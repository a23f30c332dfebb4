/*
 * Acts as a minimal service provider and designer host for tests: services are registered by type
 * in one dictionary and looked up by exact type. Only instance registration, plain removal and
 * lookup work, plus two fixed root component answers. Every other IServiceContainer or
 * IDesignerHost member, including event subscription, throws an Exception whose message names that
 * member, so a failing test shows which unsupported member it reached.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;

namespace Peldevio.ApplicationFramework.Common.Test
{
    /// <summary>
    /// Test service container that maintains references to registered services.
    /// </summary>
    public class TestServiceContainer : IServiceContainer, IDesignerHost
    {
        /// <summary>
        /// Keys are exact service types with no base-type or interface matching, so a service
        /// registered under a class is not found when asked for by one of its interfaces.
        /// </summary>
        private readonly Dictionary<Type, object> _services = new Dictionary<Type, object>();

        /// <summary>
        /// Creator callbacks and promotion are unsupported; only AddService(Type, object) stores
        /// anything.
        /// </summary>
        void IServiceContainer.AddService(Type serviceType, ServiceCreatorCallback callback, bool promote)
        {
            throw new Exception("IServiceContainer.AddService(Type, ServiceCreatorCallback, bool)");
        }

        void IServiceContainer.AddService(Type serviceType, ServiceCreatorCallback callback)
        {
            throw new Exception("IServiceContainer.AddService(Type, ServiceCreatorCallback)");
        }

        void IServiceContainer.AddService(Type serviceType, object serviceInstance, bool promote)
        {
            throw new Exception("IServiceContainer.AddService(Type, object, bool)");
        }

        /// <summary>
        /// Dictionary.Add throws ArgumentException when the type is already registered, so remove a
        /// service before registering a replacement.
        /// </summary>
        void IServiceContainer.AddService(Type serviceType, object serviceInstance)
        {
            _services.Add(serviceType, serviceInstance);
        }

        void IServiceContainer.RemoveService(Type serviceType, bool promote)
        {
            throw new Exception("IServiceContainer.RemoveService(Type, bool)");
        }

        /// <summary>
        /// Removing a type that was never added does nothing and returns normally.
        /// </summary>
        void IServiceContainer.RemoveService(Type serviceType)
        {
            _services.Remove(serviceType);
        }

        /// <summary>
        /// Unregistered types yield null rather than throwing, as IServiceProvider callers expect;
        /// a null type makes TryGetValue throw ArgumentNullException.
        /// </summary>
        object IServiceProvider.GetService(Type serviceType)
        {
            object service;

            if (_services.TryGetValue(serviceType, out service))
            {
                return service;
            }

            return null;
        }

        void IDesignerHost.Activate()
        {
            throw new Exception("IDesignerHost.Activate()");
        }

        /// <summary>
        /// Subscribing to or unsubscribing from this event throws, so code under test that hooks
        /// host events fails at subscription time.
        /// </summary>
        event EventHandler IDesignerHost.Activated
        {
            add { throw new Exception("IDesignerHost.Activated(EventHandler)"); }
            remove { throw new Exception("IDesignerHost.Activated(EventHandler)"); }
        }

        IContainer IDesignerHost.Container
        {
            get { throw new Exception("IDesignerHost.Container"); }
        }

        IComponent IDesignerHost.CreateComponent(Type componentType, string name)
        {
            throw new Exception("IDesignerHost.CreateComponent(Type, string)");
        }

        IComponent IDesignerHost.CreateComponent(Type componentType)
        {
            throw new Exception("IDesignerHost.CreateComponent(Type)");
        }

        /// <summary>
        /// Transactions are unsupported: both CreateTransaction overloads throw, as do
        /// InTransaction and TransactionDescription.
        /// </summary>
        DesignerTransaction IDesignerHost.CreateTransaction(string description)
        {
            throw new Exception("IDesignerHost.CreateTransaction(string)");
        }

        DesignerTransaction IDesignerHost.CreateTransaction()
        {
            throw new Exception("IDesignerHost.CreateTransaction()");
        }

        event EventHandler IDesignerHost.Deactivated
        {
            add { throw new Exception("IDesignerHost.Deactivated(EventHandler)"); }
            remove { throw new Exception("IDesignerHost.Deactivated(EventHandler)"); }
        }

        void IDesignerHost.DestroyComponent(IComponent component)
        {
            throw new Exception("IDesignerHost.DestroyComponent(IComponent)");
        }

        IDesigner IDesignerHost.GetDesigner(IComponent component)
        {
            throw new Exception("IDesignerHost.GetDesigner(IComponent)");
        }

        /// <summary>
        /// This explicit GetType(string) is separate from object.GetType(); it is reached only
        /// through an IDesignerHost reference and always throws.
        /// </summary>
        Type IDesignerHost.GetType(string typeName)
        {
            throw new Exception("IDesignerHost.GetType(string)");
        }

        bool IDesignerHost.InTransaction
        {
            get { throw new Exception("IDesignerHost.InTransaction"); }
        }

        event EventHandler IDesignerHost.LoadComplete
        {
            add { throw new Exception("IDesignerHost.LoadComplete(EventHandler)"); }
            remove { throw new Exception("IDesignerHost.LoadComplete(EventHandler)"); }
        }

        bool IDesignerHost.Loading
        {
            get { throw new Exception("IDesignerHost.Loading"); }
        }

        /// <summary>
        /// Returns null, so code that reads the root component must cope with there being none.
        /// </summary>
        IComponent IDesignerHost.RootComponent
        {
            get { return null; }
        }

        /// <summary>
        /// The same fixed class name comes back on every call, so anything derived from it is
        /// predictable.
        /// </summary>
        string IDesignerHost.RootComponentClassName
        {
            get { return "TestClassName"; }
        }

        event DesignerTransactionCloseEventHandler IDesignerHost.TransactionClosed
        {
            add { throw new Exception("IDesignerHost.TransactionClosed(DesignerTransactionCloseEventHandler)"); }
            remove { throw new Exception("IDesignerHost.TransactionClosed(DesignerTransactionCloseEventHandler)"); }
        }

        event DesignerTransactionCloseEventHandler IDesignerHost.TransactionClosing
        {
            add { throw new Exception("IDesignerHost.TransactionClosing(DesignerTransactionCloseEventHandler)"); }
            remove { throw new Exception("IDesignerHost.TransactionClosing(DesignerTransactionCloseEventHandler)"); }
        }

        string IDesignerHost.TransactionDescription
        {
            get { throw new Exception("IDesignerHost.TransactionDescription"); }
        }

        /// <summary>
        /// Transaction opening and opened events reject handlers in the same way as the closing and
        /// closed events above.
        /// </summary>
        event EventHandler IDesignerHost.TransactionOpened
        {
            add { throw new Exception("IDesignerHost.TransactionOpened(EventHandler)"); }
            remove { throw new Exception("IDesignerHost.TransactionOpened(EventHandler)"); }
        }

        event EventHandler IDesignerHost.TransactionOpening
        {
            add { throw new Exception("IDesignerHost.TransactionOpening(EventHandler)"); }
            remove { throw new Exception("IDesignerHost.TransactionOpening(EventHandler)"); }
        }
    }
}
