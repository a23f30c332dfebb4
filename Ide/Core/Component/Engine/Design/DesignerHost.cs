namespace Core.Component.Engine.Design
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.ComponentModel.Design;
    using System.ComponentModel.Design.Serialization;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using Core.Api.Utilities;
    using Core.Component.Api.Design;

    /// <summary>
    /// The design surface of one document: sites the document's components under unique names,
    /// creates their designers (the root component's is the root designer whose view the
    /// document shows), keeps the document's services on top of the IDE's, raises the component
    /// change and transaction events, and loads, saves and creates the document through its
    /// CodeDOM designer loader.
    /// </summary>
    internal sealed class DesignerHost : ProxiedObjectBase, IPeldevioDesignerHost, IDesignerLoaderHost, IContainer, IServiceContainer,
        IComponentChangeService, IExtenderProviderService, IExtenderListService, IDesignerHostTransaction, IDisposable
    {
        private readonly ServiceContainer m_ServiceContainer;
        private readonly IDesignerPersistenceService m_DesignerPersistenceService;
        private readonly ILazy<INameCreationService> m_NameCreationService;
        private readonly IEnumerable<IDesignerSerializationProvider> m_ExternalDesignerSerializationProviders;
        private readonly Dictionary<IComponent, IDesigner> m_Designers = new Dictionary<IComponent, IDesigner>();
        private readonly List<IExtenderProvider> m_ExtenderProviders = new List<IExtenderProvider>();
        private readonly StringStack m_TransactionDescriptions = new StringStack();
        private ContentControl m_ViewHolder;
        private string m_RootComponentClassName;

        public DesignerHost(IServiceContainer parentServiceContainer,
            IDesignerPersistenceService designerPersistenceService,
            ILazy<INameCreationService> nameCreationService,
            Func<ISelectionService> selectionServiceFactory,
            Func<IReferenceService> referenceServiceFactory,
            IEnumerable<IDesignerSerializationProvider> externalDesignerSerializationProviders)
        {
            m_ServiceContainer = new ServiceContainer(parentServiceContainer);
            m_DesignerPersistenceService = designerPersistenceService;
            m_NameCreationService = nameCreationService;
            m_ExternalDesignerSerializationProviders = externalDesignerSerializationProviders;
            Sites = new Hashtable();

            m_ServiceContainer.AddService(typeof(IDesignerHost), this);
            m_ServiceContainer.AddService(typeof(IPeldevioDesignerHost), this);
            m_ServiceContainer.AddService(typeof(IDesignerLoaderHost), this);
            m_ServiceContainer.AddService(typeof(IContainer), this);
            m_ServiceContainer.AddService(typeof(IComponentChangeService), this);
            m_ServiceContainer.AddService(typeof(IExtenderProviderService), this);
            m_ServiceContainer.AddService(typeof(IExtenderListService), this);
            m_ServiceContainer.AddService(typeof(INameCreationService), (c, t) => m_NameCreationService.Value);
            // Each document has its own selection and reference services, made on first use.
            m_ServiceContainer.AddService(typeof(ISelectionService), (c, t) => selectionServiceFactory());
            m_ServiceContainer.AddService(typeof(IReferenceService), (c, t) => referenceServiceFactory());
        }

        /// <summary>The sites of the document's components, by name.</summary>
        public Hashtable Sites { get; }

        public CodeDomDesignerLoader DesignerLoader { get; private set; }

        /// <summary>Holds the root designer's view; hidden until the document is loaded or created.</summary>
        public ContentControl ViewHolder
        {
            get { return m_ViewHolder ?? (m_ViewHolder = new ContentControl { Visibility = Visibility.Collapsed }); }
        }

        public IComponent RootComponent { get; private set; }

        public string RootComponentClassName
        {
            get { return m_RootComponentClassName; }
            set { m_RootComponentClassName = value; }
        }

        public IRootDesigner RootDesigner
        {
            get { return RootComponent == null ? null : GetDesigner(RootComponent) as IRootDesigner; }
        }

        public IContainer Container
        {
            get { return this; }
        }

        public bool Loading { get; private set; }

        public bool IsViewLoaded { get; private set; }

        public bool IsDisposed { get; private set; }

        public bool InTransaction
        {
            get { return m_TransactionDescriptions.Count > 0; }
        }

        public string TransactionDescription
        {
            get { return m_TransactionDescriptions.Count > 0 ? m_TransactionDescriptions.Peek() : null; }
        }

        public event EventHandler Activated;
        public event EventHandler Deactivated;
        public event EventHandler LoadComplete;
        public event EventHandler LoadViewComplete;
        public event EventHandler DesignerSaved;
        public event EventHandler SavingDesigner;
        public event EventHandler DesignerCreated;
        public event DesignerTransactionCloseEventHandler TransactionClosed;
        public event DesignerTransactionCloseEventHandler TransactionClosing;
        public event EventHandler TransactionOpened;
        public event EventHandler TransactionOpening;
        public event ComponentEventHandler ComponentAdded;
        public event ComponentEventHandler ComponentAdding;
        public event ComponentChangedEventHandler ComponentChanged;
        public event ComponentChangingEventHandler ComponentChanging;
        public event ComponentEventHandler ComponentRemoved;
        public event ComponentEventHandler ComponentRemoving;
        public event ComponentRenameEventHandler ComponentRename;

        #region Documents

        /// <summary>Creates a new document whose root component is of the given type.</summary>
        public void NewDesigner(Type rootComponentType)
        {
            DesignerLoader = new CodeDomDesignerLoader(this, rootComponentType, m_DesignerPersistenceService, m_ExternalDesignerSerializationProviders);
            Loading = true;
            DesignerLoader.BeginLoad(this);
            DesignerCreated?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Loads a document: the persistence service reads the layout (its root type, or the
        /// components themselves) and the script beside it.
        /// </summary>
        public void LoadDesigner(string fileName)
        {
            DesignerLoader = new CodeDomDesignerLoader(this, null, m_DesignerPersistenceService, m_ExternalDesignerSerializationProviders);
            Loading = true;
            DesignerLoader.LoadFromFile(fileName);
            if (RootComponent == null)
            {
                DesignerLoader.BeginLoad(this);
            }
            else
            {
                EndLoad(RootComponent.Site.Name, true, null);
            }
        }

        public void SaveDesigner(string fileName)
        {
            SavingDesigner?.Invoke(this, EventArgs.Empty);
            DesignerLoader.Flush();
            DesignerLoader.SaveToFile(fileName);
            DesignerSaved?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>Deletes a saved document: its layout, resource and script files.</summary>
        public static void DeleteDesigner(string fileName)
        {
            CodeDomDesignerLoader.DeleteFiles(fileName);
        }

        public bool LoadView()
        {
            if (IsViewLoaded)
            {
                return false;
            }

            IRootDesigner rootDesigner = RootDesigner;
            if (rootDesigner == null)
            {
                return false;
            }

            object view = rootDesigner.GetView(ViewTechnology.Default);
            var control = view as System.Windows.Forms.Control;
            ViewHolder.Content = control != null ? new DesignerWindowsFormsHost { Child = control } : view;
            IsViewLoaded = true;
            LoadViewComplete?.Invoke(this, EventArgs.Empty);
            return true;
        }

        public void Activate()
        {
            Activated?.Invoke(this, EventArgs.Empty);
        }

        public void Deactivate()
        {
            Deactivated?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>Tells the change listeners that the document changed.</summary>
        public void SetDirty()
        {
            OnComponentChanged(RootComponent, null, null, null);
        }

        #endregion

        #region IDesignerLoaderHost

        public void EndLoad(string baseClassName, bool successful, ICollection errorCollection)
        {
            Loading = false;
            if (successful && baseClassName != null)
            {
                m_RootComponentClassName = baseClassName;
            }

            LoadComplete?.Invoke(this, EventArgs.Empty);
        }

        public void Reload()
        {
            if (DesignerLoader == null || RootComponent == null)
            {
                return;
            }

            Type rootType = RootComponent.GetType();
            DesignerLoader.Flush();
            UnloadComponents();
            DesignerLoader = new CodeDomDesignerLoader(this, rootType, m_DesignerPersistenceService, m_ExternalDesignerSerializationProviders);
            Loading = true;
            DesignerLoader.BeginLoad(this);
        }

        #endregion

        #region Components

        public IComponent CreateComponent(Type componentClass)
        {
            return CreateComponent(componentClass, null);
        }

        public IComponent CreateComponent(Type componentClass, string name)
        {
            var component = (IComponent)Activator.CreateInstance(componentClass);
            Add(component, name);
            return component;
        }

        public void DestroyComponent(IComponent component)
        {
            using (DesignerTransaction transaction = CreateTransaction("Destroy " + (component.Site == null ? string.Empty : component.Site.Name)))
            {
                Remove(component);
                component.Dispose();
                transaction.Commit();
            }
        }

        public IDesigner GetDesigner(IComponent component)
        {
            IDesigner designer;
            return component != null && m_Designers.TryGetValue(component, out designer) ? designer : null;
        }

        public Type GetType(string typeName)
        {
            var typeResolutionService = GetService(typeof(ITypeResolutionService)) as ITypeResolutionService;
            Type type = typeResolutionService == null ? null : typeResolutionService.GetType(typeName);
            if (type != null)
            {
                return type;
            }

            return Type.GetType(typeName) ?? AppDomain.CurrentDomain.GetAssemblies()
                .Select(assembly => assembly.GetType(typeName)).FirstOrDefault(t => t != null);
        }

        public ComponentCollection Components
        {
            get { return new DesignerComponentCollection(this); }
        }

        public void Add(IComponent component)
        {
            Add(component, null);
        }

        /// <summary>
        /// Sites the component under the name (a new one from the name creation service when none
        /// is given). The first component added is the root component and gets the root designer.
        /// </summary>
        public void Add(IComponent component, string name)
        {
            if (component == null)
            {
                throw new ArgumentNullException(nameof(component));
            }

            if (component.Site != null && component.Site.Container == this)
            {
                return;
            }

            if (name == null)
            {
                name = m_NameCreationService.Value.CreateName(this, component.GetType());
            }

            if (Sites.ContainsKey(name))
            {
                throw new NameAlreadyExistsException(name, nameof(name));
            }

            ComponentAdding?.Invoke(this, new ComponentEventArgs(component));
            var site = new DesignerSite(component, this, name);
            component.Site = site;
            Sites[name] = site;

            bool isRoot = RootComponent == null;
            if (isRoot)
            {
                RootComponent = component;
            }

            IDesigner designer = isRoot
                ? TypeDescriptor.CreateDesigner(component, typeof(IRootDesigner))
                : TypeDescriptor.CreateDesigner(component, typeof(IDesigner));
            if (designer != null)
            {
                m_Designers[component] = designer;
                designer.Initialize(component);
            }

            ComponentAdded?.Invoke(this, new ComponentEventArgs(component));
        }

        public void Remove(IComponent component)
        {
            var site = component == null ? null : component.Site as DesignerSite;
            if (site == null || site.Host != this)
            {
                return;
            }

            ComponentRemoving?.Invoke(this, new ComponentEventArgs(component));
            IDesigner designer;
            if (m_Designers.TryGetValue(component, out designer))
            {
                m_Designers.Remove(component);
                designer.Dispose();
            }

            Sites.Remove(site.Name);
            component.Site = null;
            if (component == RootComponent)
            {
                RootComponent = null;
            }

            ComponentRemoved?.Invoke(this, new ComponentEventArgs(component));
        }

        private void Rename(DesignerSite site, string oldName, string newName)
        {
            if (Sites.ContainsKey(newName))
            {
                throw new NameAlreadyExistsException(newName, nameof(newName));
            }

            Sites.Remove(oldName);
            Sites[newName] = site;
            site.SetName(newName);
            ComponentRename?.Invoke(this, new ComponentRenameEventArgs(site.Component, oldName, newName));
        }

        private void UnloadComponents()
        {
            // The root goes last, so its designer outlives the designers of its children.
            foreach (IComponent component in Sites.Values.Cast<ISite>().Select(s => s.Component).Where(c => c != RootComponent).ToList())
            {
                Remove(component);
                component.Dispose();
            }

            IComponent root = RootComponent;
            if (root != null)
            {
                Remove(root);
                root.Dispose();
            }

            IsViewLoaded = false;
            if (m_ViewHolder != null)
            {
                m_ViewHolder.Content = null;
            }
        }

        #endregion

        #region Transactions

        public DesignerTransaction CreateTransaction()
        {
            return CreateTransaction(null);
        }

        public DesignerTransaction CreateTransaction(string description)
        {
            return new SampleDesignerTransaction(this, description ?? string.Empty);
        }

        int IDesignerHostTransaction.TransactionCount { get; set; }

        StringStack IDesignerHostTransaction.TransactionDescriptions
        {
            get { return m_TransactionDescriptions; }
        }

        void IDesignerHostTransaction.OnTransactionOpening(EventArgs args)
        {
            TransactionOpening?.Invoke(this, args);
        }

        void IDesignerHostTransaction.OnTransactionOpened(EventArgs args)
        {
            TransactionOpened?.Invoke(this, args);
        }

        void IDesignerHostTransaction.OnTransactionClosing(DesignerTransactionCloseEventArgs args)
        {
            TransactionClosing?.Invoke(this, args);
        }

        void IDesignerHostTransaction.OnTransactionClosed(DesignerTransactionCloseEventArgs args)
        {
            TransactionClosed?.Invoke(this, args);
        }

        #endregion

        #region Component changes

        public void OnComponentChanged(object component, MemberDescriptor member, object oldValue, object newValue)
        {
            // Changes made while the document loads are the load itself, not edits.
            if (Loading)
            {
                return;
            }

            ComponentChanged?.Invoke(this, new ComponentChangedEventArgs(component, member, oldValue, newValue));
        }

        public void OnComponentChanging(object component, MemberDescriptor member)
        {
            if (Loading)
            {
                return;
            }

            ComponentChanging?.Invoke(this, new ComponentChangingEventArgs(component, member));
        }

        #endregion

        #region Extender providers

        public void AddExtenderProvider(IExtenderProvider provider)
        {
            if (!m_ExtenderProviders.Contains(provider))
            {
                m_ExtenderProviders.Add(provider);
            }
        }

        public void RemoveExtenderProvider(IExtenderProvider provider)
        {
            m_ExtenderProviders.Remove(provider);
        }

        public IExtenderProvider[] GetExtenderProviders()
        {
            return m_ExtenderProviders.ToArray();
        }

        #endregion

        #region Services

        public T GetService<T>() where T : class
        {
            return GetService(typeof(T)) as T;
        }

        public object GetService(Type serviceType)
        {
            return m_ServiceContainer.GetService(serviceType);
        }

        public void AddService(Type serviceType, object serviceInstance)
        {
            m_ServiceContainer.AddService(serviceType, serviceInstance);
        }

        public void AddService(Type serviceType, object serviceInstance, bool promote)
        {
            m_ServiceContainer.AddService(serviceType, serviceInstance, promote);
        }

        public void AddService(Type serviceType, ServiceCreatorCallback callback)
        {
            m_ServiceContainer.AddService(serviceType, callback);
        }

        public void AddService(Type serviceType, ServiceCreatorCallback callback, bool promote)
        {
            m_ServiceContainer.AddService(serviceType, callback, promote);
        }

        public void RemoveService(Type serviceType)
        {
            m_ServiceContainer.RemoveService(serviceType);
        }

        public void RemoveService(Type serviceType, bool promote)
        {
            m_ServiceContainer.RemoveService(serviceType, promote);
        }

        #endregion

        public void Dispose()
        {
            if (IsDisposed)
            {
                return;
            }

            IsDisposed = true;
            if (DesignerLoader != null)
            {
                DesignerLoader.Dispose();
                DesignerLoader = null;
            }

            UnloadComponents();
            m_ServiceContainer.Dispose();
        }

        /// <summary>A component's place in the host: its name, and the host's services.</summary>
        private sealed class DesignerSite : ISite, IDictionaryService
        {
            private readonly Hashtable m_Dictionary = new Hashtable();
            private string m_Name;

            public DesignerSite(IComponent component, DesignerHost host, string name)
            {
                Component = component;
                Host = host;
                m_Name = name;
            }

            public DesignerHost Host { get; }

            public IComponent Component { get; }

            public IContainer Container
            {
                get { return Host; }
            }

            public bool DesignMode
            {
                get { return true; }
            }

            public string Name
            {
                get { return m_Name; }
                set
                {
                    if (value == null || value == m_Name)
                    {
                        return;
                    }

                    Host.Rename(this, m_Name, value);
                }
            }

            internal void SetName(string name)
            {
                m_Name = name;
            }

            public object GetService(Type serviceType)
            {
                return serviceType == typeof(IDictionaryService) ? this : Host.GetService(serviceType);
            }

            public object GetKey(object value)
            {
                return m_Dictionary.Keys.Cast<object>().FirstOrDefault(key => Equals(m_Dictionary[key], value));
            }

            public object GetValue(object key)
            {
                return m_Dictionary[key];
            }

            public void SetValue(object key, object value)
            {
                if (value == null)
                {
                    m_Dictionary.Remove(key);
                }
                else
                {
                    m_Dictionary[key] = value;
                }
            }
        }
    }
}
