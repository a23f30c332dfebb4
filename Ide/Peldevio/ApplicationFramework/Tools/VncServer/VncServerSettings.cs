/*
 * Holds the VNC server configuration as change-notifying properties. Each public virtual setter
 * stores a value only if it differs from the current one and then raises PropertyChanged with the
 * property's name. It raises the event through the NotifyPropertyChangedHelperCF created in the
 * constructor, which also holds every event subscription. The explicit IVncServerSettings and
 * INotifyPropertyChanged members forward to the virtual properties and the protected event, so a
 * derived class's overrides also apply to callers using the interfaces. The PropertyPage attribute
 * names the editing page as an assembly-qualified type string, which the compiler does not check
 * against the real type.
 */
using System.ComponentModel;
using System.Drawing.Design;
using System.Runtime.CompilerServices;

using Peldevio.ApplicationFramework.Attributes;
using Peldevio.ApplicationFramework.PropertyChangeHelpers;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Tools.VncServer
{
    /// <summary>
    /// The VNC Server settings class.
    /// </summary>
    [PropertyPage("Peldevio.ApplicationFramework.Tools.VncServer.PropertyPages.VncServerPropertyPage, ToolsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null", Title = "VncServerPropertyPageTitle", IsFirstPage = true)]
    public class VncServerSettings : IVncServerSettings, INotifyPropertyChanged
    {
        /// <summary>
        /// Owns the PropertyChanged subscriptions; the event accessors below forward to it instead
        /// of keeping a delegate field here.
        /// </summary>
        private readonly PropertyChangeHelpers.NotifyPropertyChangedHelperCF m_notifyChangedHelper;
        private bool m_vncServerEnabled = false;
        private bool m_vncActiveConnectionNotification = false;
        /// <summary>
        /// A new instance starts disabled, with these two ports, notification off and empty
        /// passwords.
        /// </summary>
        private int m_vncTcpPort = 5900;
        private int m_vncHttpTcpPort  = 5800;
        /// <summary>
        /// Passwords default to empty strings rather than null, so the property page's blank checks
        /// treat fresh settings as having no password.
        /// </summary>
        private string m_vncViewOnlyPassword = "";
        private string m_vncFullAccessPassword = "";

        /// <summary>
        /// Initializes a new instance of the <see cref="VncServerSettings"/> class.
        /// </summary>
        public VncServerSettings()
        {
            m_notifyChangedHelper = new PropertyChangeHelpers.NotifyPropertyChangedHelperCF(this);
        }

        /// <summary>
        /// Gets or sets a value indicating whether the vnc server is turned on.
        /// </summary>
        public virtual bool VncServerEnabled
        {
            get
            {
                return m_vncServerEnabled;
            }
            set
            {
                // Assigning the current value raises nothing; for example, setting
                // VncServerEnabled to false on a new instance is silent.
                if (m_vncServerEnabled != value)
                {
                    m_vncServerEnabled = value;
                    FirePropertyChanged("VncServerEnabled");
                }
            }
        }

        /// <summary>
        /// Gets or sets the VNC server port.
        /// </summary>
        public virtual int VncTcpPort
        {
            get
            {
                return m_vncTcpPort;
            }
            set
            {
                if (m_vncTcpPort != value)
                {
                    m_vncTcpPort = value;
                    // The event's property name is a string literal, so it must be changed by hand
                    // if the property is renamed.
                    FirePropertyChanged("VncTcpPort");
                }
            }
        }

        /// <summary>
        /// Gets or sets the VNC server http port.
        /// </summary>
        public virtual int VncHttpTcpPort
        {
            get
            {
                return m_vncHttpTcpPort;
            }
            set
            {
                if (m_vncHttpTcpPort != value)
                {
                    m_vncHttpTcpPort = value;
                    FirePropertyChanged("VncHttpTcpPort");
                }
            }
        }

        /// <summary>
        /// Gets or sets the VNC server view-only password.
        /// </summary>
        public virtual string VncViewOnlyPassword
        {
            get
            {
                return m_vncViewOnlyPassword;
            }
            set
            {
                // The static object.Equals compares string contents, but null and "" count as
                // different, so switching between them raises the event.
                if (!Equals(m_vncViewOnlyPassword, value))
                {
                    m_vncViewOnlyPassword = value;
                    FirePropertyChanged("VncViewOnlyPassword");
                }
            }
        }

        /// <summary>
        /// Gets or sets the VNC server full access password.
        /// </summary>
        public virtual string VncFullAccessPassword
        {
            get
            {
                return m_vncFullAccessPassword;
            }
            set
            {
                if (!Equals(m_vncFullAccessPassword, value))
                {
                    m_vncFullAccessPassword = value;
                    FirePropertyChanged("VncFullAccessPassword");
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether active connections are notified.
        /// </summary>
        public virtual bool VncActiveConnectionNotification
        {
            get
            {
                return m_vncActiveConnectionNotification;
            }
            set
            {
                if (m_vncActiveConnectionNotification != value)
                {
                    m_vncActiveConnectionNotification = value;
                    FirePropertyChanged("VncActiveConnectionNotification");
                }
            }
        }

        /// <summary>
        /// Fires the PropertyChanged event for given property.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        protected void FirePropertyChanged(string propertyName)
        {
            // Skips notification while the helper is not yet assigned, instead of throwing.
            if (m_notifyChangedHelper != null)
            {
                m_notifyChangedHelper.FirePropertyChanged(propertyName);
            }
        }

        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        protected event PropertyChangedEventHandler PropertyChanged
        {
            // Subscriptions go straight to the helper, so the handlers it invokes are exactly the
            // ones registered here.
            add { m_notifyChangedHelper.PropertyChanged += value; }
            remove { m_notifyChangedHelper.PropertyChanged -= value; }
        }

        #region IVncServerSettings Members

        /// <summary>
        /// Interface accessors call the virtual properties, so the change check and notification
        /// apply no matter how the settings are reached.
        /// </summary>
        bool IVncServerSettings.VncServerEnabled
        {
            get { return VncServerEnabled; }
            set { VncServerEnabled = value; }
        }

        int IVncServerSettings.VncTcpPort
        {
            get { return VncTcpPort; }
            set { VncTcpPort = value; }
        }

        int IVncServerSettings.VncHttpTcpPort
        {
            get { return VncHttpTcpPort; }
            set { VncHttpTcpPort = value; }
        }

        string IVncServerSettings.VncViewOnlyPassword
        {
            get { return VncViewOnlyPassword; }
            set { VncViewOnlyPassword = value; }
        }

        string IVncServerSettings.VncFullAccessPassword
        {
            get { return VncFullAccessPassword; }
            set { VncFullAccessPassword = value; }
        }

        bool IVncServerSettings.VncActiveConnectionNotification
        {
            // DebuggerStepThrough makes the debugger step over these forwarding accessors.
            [System.Diagnostics.DebuggerStepThrough]
            get { return VncActiveConnectionNotification; }
            [System.Diagnostics.DebuggerStepThrough]
            set { VncActiveConnectionNotification = value; }
        }

        #endregion IVncServerSettings Members

        #region INotifyPropertyChanged Members

        /// <summary>
        /// The class event is protected, so outside code can subscribe only through an
        /// INotifyPropertyChanged reference.
        /// </summary>
        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
        {
            add { PropertyChanged += value; }
            remove { PropertyChanged -= value; }
        }

        #endregion INotifyPropertyChanged Members
    }
}
