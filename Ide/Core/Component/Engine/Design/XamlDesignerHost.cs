namespace Core.Component.Engine.Design
{
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.ComponentModel.Design;
    using Core.Component.Api.Design;

    /// <summary>
    /// Class definition <see cref="XamlDesignerHost"/>
    /// </summary>
    internal sealed class XamlDesignerHost : ProxiedObjectBase, IPeldevioDesignerHost, IExtenderProviderService, IDesignerHostTransaction, IContainer, IDisposable
    {
        private readonly Container m_Container;
        private readonly ServiceContainer m_ServiceContainer = new ServiceContainer();
        private ArrayList m_ExtenderProviders = new ArrayList();
        private StringStack m_TransactionDescriptions;
        /// <summary>
        /// Registers this host under four service types before anything else runs, so a component
        /// sited by XamlSite resolves IDesignerHost, IContainer, IPeldevioDesignerHost and
        /// IExtenderProviderService to this same instance. rootDesigner is stored as given, without
        /// a null check.
        /// </summary>
        public XamlDesignerHost(IRootDesigner rootDesigner)
        {
            this.m_RootDesigner = rootDesigner;
            this.m_ServiceContainer.AddService(typeof(IExtenderProviderService), this);
            this.m_ServiceContainer.AddService(typeof(IDesignerHost), this);
            this.m_ServiceContainer.AddService(typeof(IContainer), this);
            this.m_ServiceContainer.AddService(typeof(IPeldevioDesignerHost), this);
            this.m_Container = new Container();
        }

        #region Private Members
        /// <summary>
        /// Created on first read, so a host that never runs a transaction never allocates the
        /// stack. Callers always get a non-null instance.
        /// </summary>
        private StringStack TransactionDescriptions
        {
            get
            {
                if (this.m_TransactionDescriptions == null)
                {
                    this.m_TransactionDescriptions = new StringStack();
                }
                return this.m_TransactionDescriptions;
            }
        }

        /// <summary>
        ///  Gets or sets the transaction count for this designer host.
        /// </summary>
        private int TransactionCount { get; set; }
        #endregion

        #region IDesignerHost Members

        #region Activate
        /// <summary>
        ///  Makes this designer active.
        /// </summary>
        public void Activate()
        {
            throw new NotImplementedException("The method or operation is not implemented.");
        }
        #endregion

        #region Container
        /// <summary>
        /// Gets the container for this design host.
        /// </summary>
        /// <value><see cref="IContainer"/></value>
        public IContainer Container
        {
            get
            {
                // Returns the inner Container, not this host. Components added straight to it get
                // the container's plain site instead of a XamlSite, so their GetService does not
                // reach this host.
                return this.m_Container;
            }
        }
        #endregion

        #region CreateComponent
        /// <summary>
        ///  Creates a new type on the design surface.
        /// </summary>
        /// <param name="componentClass"><see cref="Type"/></param>
        /// <param name="name">The name.</param>
        /// <returns><see cref="IComponent"/></returns>
        public IComponent CreateComponent(Type componentClass, string name)
        {
            // Creating the component also makes it RootComponent before it is named and sited. If
            // Add then throws on a duplicate name, RootComponent already refers to the new,
            // unsited component.
            IComponent root = this.CreateComponent(componentClass);
            ((IContainer)this).Add(root, name);
            return root;
        }
        #endregion

        #region CreateComponent
        /// <summary>
        ///  Creates a new component of the specified class type.
        /// </summary>
        /// <param name="componentClass"><see cref="Type"/></param>
        /// <returns><see cref="IComponent"/></returns>
        public IComponent CreateComponent(Type componentClass)
        {
            // Needs a public parameterless constructor, or MissingMethodException is thrown. The
            // cast runs before the assignment, so a type that is not IComponent throws
            // InvalidCastException and leaves RootComponent unchanged. Each successful call
            // replaces RootComponent, so it always holds the last component created, named or not.
            this.RootComponent = (IComponent)Activator.CreateInstance(componentClass);
            return this.RootComponent;
        }
        #endregion

        #region CreateTransaction
        /// <summary>
        ///  Creates and returns a new <see cref="DesignerTransaction"/> .
        /// </summary>
        /// <param name="description">The description.</param>
        /// <returns><see cref="DesignerTransaction"/></returns>
        public DesignerTransaction CreateTransaction(string description)
        {
            // A null description is stored as an empty string, so a transaction never carries
            // null.
            if (description == null)
            {
                description = string.Empty;
            }
            return new SampleDesignerTransaction(this, description);
        }


        /// <summary>
        /// Creates the transaction.
        /// </summary>
        /// <returns><see cref="DesignerTransaction"/></returns>
        public DesignerTransaction CreateTransaction()
        {
            return this.CreateTransaction(null);
        }
        #endregion

        #region DestroyComponent
        /// <summary>
        /// Destroys the component.
        /// </summary>
        /// <param name="component">The component.</param>
        public void DestroyComponent(IComponent component)
        {
            throw new NotImplementedException("The method or operation is not implemented.");
        }
        #endregion

        #region GetDesigner
        /// <summary>
        ///  Gets the designer instance that is associated with the specified component.
        /// </summary>
        /// <param name="component">The component.</param>
        /// <returns>null</returns>
        public IDesigner GetDesigner(IComponent component)
        {
            // Always null, because no designer is tracked per component; callers must handle a
            // null result.
            return null;
        }
        #endregion

        #region GetType
        /// <summary>
        ///  Gets a type instance for the specified type name.
        /// </summary>
        /// <param name="typeName">The type name.</param>
        /// <returns><see cref="Type"/></returns>
        public Type GetType(string typeName)
        {
            throw new NotImplementedException("The method or operation is not implemented.");
        }
        #endregion

        #region InTransaction
        /// <summary>
        /// Gets a value indicating whether this <see cref="IDesignerHost"/> is currently in a transaction.
        /// </summary>
        /// <value><c>true</c> if [in transaction]; otherwise, <c>false</c>.</value>
        public bool InTransaction
        {
            get
            {
                throw new NotImplementedException("The method or operation is not implemented.");
            }
        }
        #endregion

        #region Loading
        /// <summary>
        /// Gets a value indicating whether a load operation is currently in progress.
        /// </summary>
        /// <value><c>true</c> if [loading]; otherwise, <c>false</c>.</value>
        public bool Loading
        {
            get
            {
                throw new NotImplementedException("The method or operation is not implemented.");
            }
        }
        #endregion

        #region RootComponent
        /// <summary>
        /// Gets the top level component that this designer is designing.
        /// </summary>
        public IComponent RootComponent { get; set; }
        #endregion

        #region RootComponentClassName
        /// <summary>
        /// Gets the fully qualified name of the class that is being designed.
        /// </summary>
        public string RootComponentClassName
        {
            get
            {
                throw new NotImplementedException("The method or operation is not implemented.");
            }
        }
        #endregion

        #region TransactionClosed
        ///<summary>
        /// Event that occurs when a transaction is closed.
        ///</summary>
        public event DesignerTransactionCloseEventHandler TransactionClosed;
        #endregion

        #region TransactionClosing
        /// <summary>
        ///  Event that occurs when a transaction is closing.
        /// </summary>
        public event DesignerTransactionCloseEventHandler TransactionClosing;
        #endregion

        #region TransactionDescription
        /// <summary>
        /// Gets a description of the current transaction.
        /// </summary>
        public string TransactionDescription
        {
            get
            {
                throw new NotImplementedException("The method or operation is not implemented.");
            }
        }
        #endregion

        #region TransactionOpened
        /// <summary>
        ///  Event that occurs when a transaction is Opened.
        /// </summary>
        public event EventHandler TransactionOpened;

        #endregion

        #region TransactionOpening
        /// <summary>
        ///   Event that occurs when a transaction is opening.
        /// </summary>
        public event EventHandler TransactionOpening;
        #endregion
        #endregion

        #region Public Members
        /// <summary>
        /// Raises the <see cref="TransactionClosed"/> event.
        /// </summary>
        /// <param name="ea"><see cref="DesignerTransactionCloseEventArgs"/></param>
        public void OnTransactionClosed(DesignerTransactionCloseEventArgs ea)
        {
            // All four transaction events are raised with a null sender, so handlers must not use
            // sender to reach the host. Handlers run on the calling thread, in subscription order.
            if (this.TransactionClosed != null)
            {
                this.TransactionClosed(null, ea);
            }
        }
        /// <summary>
        /// Raises the <see cref="TransactionClosing"/> event.
        /// </summary>
        /// <param name="ea"><see cref="DesignerTransactionCloseEventArgs"/></param>
        public void OnTransactionClosing(DesignerTransactionCloseEventArgs ea)
        {
            if (this.TransactionClosing != null)
            {
                this.TransactionClosing(null, ea);
            }
        }
        /// <summary>
        /// Raises the <see cref="TransactionOpened"/> event.
        /// </summary>
        /// <param name="ea"><see cref="EventArgs"/></param>
        public void OnTransactionOpened(EventArgs ea)
        {
            if (this.TransactionOpened != null)
            {
                this.TransactionOpened(null, ea);
            }
        }
        /// <summary>
        /// Raises the <see cref="TransactionOpening"/> event.
        /// </summary>
        /// <param name="ea"><see cref="EventArgs"/></param>
        public void OnTransactionOpening(EventArgs ea)
        {
            if (this.TransactionOpening != null)
            {
                this.TransactionOpening(null, ea);
            }
        }
        #endregion

        #region IDesignerHostTransaction Members

        /// <summary>
        /// Transaction objects read and write the count and the description stack through
        /// IDesignerHostTransaction. Nothing else in this class changes either value.
        /// </summary>
        int IDesignerHostTransaction.TransactionCount
        {
            get
            {
                return this.TransactionCount;
            }
            set
            {
                this.TransactionCount = value;
            }
        }

        StringStack IDesignerHostTransaction.TransactionDescriptions
        {
            get
            {
                return this.TransactionDescriptions;
            }
        }

        void IDesignerHostTransaction.OnTransactionOpening(EventArgs args)
        {
            this.OnTransactionOpening(args);
        }

        void IDesignerHostTransaction.OnTransactionOpened(EventArgs args)
        {
            this.OnTransactionOpened(args);

        }

        void IDesignerHostTransaction.OnTransactionClosing(DesignerTransactionCloseEventArgs args)
        {
            this.OnTransactionClosing(args);
        }

        void IDesignerHostTransaction.OnTransactionClosed(DesignerTransactionCloseEventArgs args)
        {
            this.OnTransactionClosed(args);
        }
        #endregion

        #region IServiceContainer Members

        /// <summary>
        /// Adds the specified service instance to the service container, and optionally promotes it to parent service containers.
        /// </summary>
        /// <param name="serviceType">The service type.</param>
        /// <param name="callback">The callback.</param>
        /// <param name="promote">if set to <c>true</c> [promote].</param>
        public void AddService(Type serviceType, ServiceCreatorCallback callback, bool promote)
        {
            // All service calls go to a private ServiceContainer created without a parent
            // provider. Services added here are visible through this host and through every
            // XamlSite's GetService. Adding a type that is already registered throws
            // ArgumentException, and that includes the four types the constructor registers.
            this.m_ServiceContainer.AddService(serviceType, callback, promote);
        }
        /// <summary>
        /// Adds a service instance to this service container.
        /// </summary>
        /// <param name="serviceType">The service type.</param>
        /// <param name="callback">The callback.</param>
        public void AddService(Type serviceType, ServiceCreatorCallback callback)
        {
            this.m_ServiceContainer.AddService(serviceType, callback);
        }
        /// <summary>
        /// Adds the specified service instance to the service container, and optionally promotes it to parent service containers.
        /// </summary>
        /// <param name="serviceType">The service type.</param>
        /// <param name="serviceInstance">The service instance.</param>
        /// <param name="promote">if set to <c>true</c> [promote].</param>
        public void AddService(Type serviceType, object serviceInstance, bool promote)
        {
            this.m_ServiceContainer.AddService(serviceType, serviceInstance, promote);
        }

        /// <summary>
        /// Adds a service instance to this service container.
        /// </summary>
        /// <param name="serviceType">The service type.</param>
        /// <param name="serviceInstance">The service instance.</param>
        public void AddService(Type serviceType, object serviceInstance)
        {
            this.m_ServiceContainer.AddService(serviceType, serviceInstance);
        }
        /// <summary>
        /// Removes the specified service type from the service container, and optionally promotes it to parent service containers.
        /// </summary>
        /// <param name="serviceType">The service type.</param>
        /// <param name="promote">if set to <c>true</c> [promote].</param>
        public void RemoveService(Type serviceType, bool promote)
        {
            // The promote flag is not passed on; only this host's own container changes.
            this.RemoveService(serviceType);
        }
        /// <summary>
        /// Removes the specified service type from the service container.
        /// </summary>
        /// <param name="serviceType">The service type.</param>
        public void RemoveService(Type serviceType)
        {
            this.m_ServiceContainer.RemoveService(serviceType);
        }

        #endregion

        #region IServiceProvider Members

        /// <summary>
        /// Gets the service.
        /// </summary>
        /// <param name="serviceType">The service type.</param>
        /// <returns>The service object, or null.</returns>
        public object GetService(Type serviceType)
        {
            // An unregistered service type gives null.
            return this.m_ServiceContainer.GetService(serviceType);
        }

        #endregion

        #region IExtenderProviderService Members

        /// <summary>
        /// Adds the extender provider.
        /// </summary>
        /// <param name="provider">The provider.</param>
        public void AddExtenderProvider(IExtenderProvider provider)
        {
            // Duplicates and null are both accepted, and the list keeps insertion order.
            if (this.m_ExtenderProviders == null)
            {
                this.m_ExtenderProviders = new ArrayList();
            }
            this.m_ExtenderProviders.Add(provider);
        }
        /// <summary>
        /// Removes the extender provider.
        /// </summary>
        /// <param name="provider">The provider.</param>
        public void RemoveExtenderProvider(IExtenderProvider provider)
        {
            // Removing a provider that was never added does nothing. ArrayList.Remove drops only
            // the first match, so a provider added twice is still present once after one removal.
            if (this.m_ExtenderProviders == null)
            {
                this.m_ExtenderProviders = new ArrayList();
            }
            if (this.m_ExtenderProviders != null)
            {
                this.m_ExtenderProviders.Remove(provider);
            }
        }

        #endregion

        #region IContainer Members

        void IContainer.Add(IComponent component, string name)
        {
            // The container adds the component first and gives it the container's own site. It
            // throws ArgumentException on a duplicate name, and in that case the site is not
            // replaced. Only after Add succeeds does a XamlSite take over, so service lookups from
            // the component reach this host.
            this.m_Container.Add(component, name);
            XamlSite nSite = new XamlSite(component, this.m_Container, name, this);
            component.Site = nSite;
        }

        void IContainer.Add(IComponent component)
        {
            throw new NotImplementedException("The method or operation is not implemented.");
        }

        /// <summary>
        /// This is the same collection that Container.Components exposes.
        /// </summary>
        ComponentCollection IContainer.Components
        {
            get { return this.m_Container.Components; }
        }

        void IContainer.Remove(IComponent component)
        {
            this.m_Container.Remove(component);
        }

        #endregion

        #region IDisposable Members

        void IDisposable.Dispose()
        {
            // Disposing the Container also disposes every component still in it.
            this.m_ServiceContainer.Dispose();
            this.m_Container.Dispose();
        }

        #endregion

        #region IDesignerHost Members


        event EventHandler IDesignerHost.LoadComplete
        {
            // Handlers attached to these three events are discarded and never called.
            add { }
            remove { }
        }

        event EventHandler IDesignerHost.Activated
        {
            add { }
            remove { }
        }

        event EventHandler IDesignerHost.Deactivated
        {
            add { }
            remove { }
        }
        #endregion

        #region IPeldevioDesignerHost Members

        void IPeldevioDesignerHost.Deactivate()
        {
            throw new NotImplementedException();
        }

        void IPeldevioDesignerHost.SetDirty()
        {
            throw new NotImplementedException();
        }

        bool IPeldevioDesignerHost.IsDisposed
        {
            get { throw new NotImplementedException(); }
        }

        private readonly IRootDesigner m_RootDesigner;
        IRootDesigner IPeldevioDesignerHost.RootDesigner
        {
            get { return this.m_RootDesigner; }
        }

        T IPeldevioDesignerHost.GetService<T>()
        {
            // A missing service gives null. A registered object that is not a T throws
            // InvalidCastException.
            return (T)this.GetService(typeof(T));
        }

        bool IPeldevioDesignerHost.IsViewLoaded
        {
            get { throw new NotImplementedException(); }
        }

        bool IPeldevioDesignerHost.LoadView()
        {
            throw new NotImplementedException();
        }

        event EventHandler IPeldevioDesignerHost.DesignerSaved
        {
            add { throw new NotImplementedException(); }
            remove { throw new NotImplementedException(); }
        }

        event EventHandler IPeldevioDesignerHost.SavingDesigner
        {
            add { throw new NotImplementedException(); }
            remove { throw new NotImplementedException(); }
        }

        event EventHandler IPeldevioDesignerHost.LoadViewComplete
        {
            add { throw new NotImplementedException(); }
            remove { throw new NotImplementedException(); }
        }

        event EventHandler IPeldevioDesignerHost.DesignerCreated
        {
            add { throw new NotImplementedException(); }
            remove { throw new NotImplementedException(); }
        }

        #endregion
    }
}
