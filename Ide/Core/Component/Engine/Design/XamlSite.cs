namespace Core.Component.Engine.Design
{
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.ComponentModel.Design;

    /// <summary>
    /// Class definition <see cref="XamlSite"/>
    /// </summary>
    internal sealed class XamlSite : ISite, IDictionaryService
    {
        private readonly IComponent m_Component;
        private readonly IContainer m_Container;
        private XamlDesignerHost m_DesignerHost;
        private string m_Name;
        private Hashtable m_Dictionary;
        /// <summary>
        /// Each site owns its own filter service instance, so none is shared between components.
        /// </summary>
        private readonly TypeDescriptorFilterService m_TypeDescriptorFilterService = new TypeDescriptorFilterService();
        public XamlSite(IComponent component, IContainer container, string name, XamlDesignerHost designerHost)
        {
            this.m_Component = component;
            this.m_Container = container;
            this.m_Name = name;
            this.DesignerHost = designerHost;
        }


        ///<summary>
        /// Gets the XamlDesignerHost
        ///</summary>
        public XamlDesignerHost DesignerHost
        {
            get
            {
                return this.m_DesignerHost;
            }
            private set
            {
                if (this.m_DesignerHost == value)
                {
                    return;
                }
                this.m_DesignerHost = value;
            }
        }

        #region ISite Members

        /// <summary>
        /// Gets the component.
        /// </summary>
        /// <value>The component.</value>
        public IComponent Component
        {
            get
            {
                return this.m_Component;
            }
        }

        /// <summary>
        /// Gets the container.
        /// </summary>
        /// <value>The container.</value>
        public IContainer Container
        {
            get
            {
                return this.m_Container;
            }
        }

        /// <summary>
        /// Gets a value indicating whether [design mode].
        /// </summary>
        /// <value><c>true</c> if [design mode]; otherwise, <c>false</c>.</value>
        public bool DesignMode
        {
            get
            {
                // Always true, so every component sited here reports design mode.
                return true;
            }
        }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>The name.</value>
        public string Name
        {
            get
            {
                return this.m_Name;
            }
            set
            {
                // Changes only this site's copy of the name, with no uniqueness check.
                this.m_Name = value;
            }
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
            // The site answers IDictionaryService and ITypeDescriptorFilterService itself, before
            // asking the host. Those types registered on the host are therefore never returned
            // through a site. Every other type goes to the host, or gives null when there is no
            // host.
            if (serviceType == typeof(IDictionaryService))
            {
                return this;
            }
            if (serviceType == typeof(ITypeDescriptorFilterService))
            {
                return this.m_TypeDescriptorFilterService;
            }

            if (this.DesignerHost != null)
            {
                return this.DesignerHost.GetService(serviceType);
            }
            return null;
        }

        #endregion

        #region IDictionaryService Members

        /// <summary>
        /// Gets the key.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>The key (System.Object).</returns>
        public object GetKey(object value)
        {
            // Linear scan using object.Equals. Hashtable order is unspecified, so when several
            // keys hold equal values any one of them may be returned. A null value matches an
            // entry stored with null.
            if (this.m_Dictionary != null)
            {
                foreach (DictionaryEntry entry in this.m_Dictionary)
                {
                    if (object.Equals(entry.Value, value))
                    {
                        return entry.Key;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Gets the value.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <returns>The value (System.Object).</returns>
        public object GetValue(object key)
        {
            if (this.m_Dictionary != null)
            {
                // A missing key gives null, as does a key stored with a null value. A null key
                // throws ArgumentNullException.
                return this.m_Dictionary[key];
            }
            return null;
        }

        /// <summary>
        /// Sets the value.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="value">The value.</param>
        public void SetValue(object key, object value)
        {
            // The table is created on first write. Setting null stores an entry rather than
            // removing the key.
            if (this.m_Dictionary == null)
            {
                this.m_Dictionary = new Hashtable();
            }
            this.m_Dictionary[key] = value;
        }

        #endregion

    }
}
