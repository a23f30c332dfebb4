/*
 * Holds the FTP server options of a project and raises a change notification whenever one of them
 * takes a new value. Each public virtual property stores into its own field and calls
 * FirePropertyChanged with its own name, skipping unchanged values. The explicit
 * IFtpServerSettings and INotifyPropertyChanged members only forward to those public properties
 * and to the protected event. That event's subscribers are kept by a NotifyPropertyChangedHelperCF
 * built in the constructor.
 */
using System.ComponentModel;
using Peldevio.ApplicationFramework.Attributes;
using Peldevio.ApplicationFramework.Common;
using Peldevio.ApplicationFramework.PropertyChangeHelpers;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Tools.FtpServer
{
    /// <summary>
    /// Binds the settings to its property page through an assembly-qualified type name string, so
    /// renaming or moving that page class needs this string changed too; Title holds a key name,
    /// and the page is marked as the first one.
    /// </summary>
    [PropertyPage("Peldevio.ApplicationFramework.Tools.FtpServer.PropertyPages.FtpServerPropertyPage, ToolsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null", Title = "FtpServerPropertyPageTitle", IsFirstPage = true)]
    public class FtpServerSettings :
        IFtpServerSettings
        , INotifyPropertyChanged
    {
        /// <summary>
        /// Owns the subscriber list; both event declarations below add and remove handlers here.
        /// </summary>
        private readonly NotifyPropertyChangedHelperCF m_NotityPropertyChangedHelper;


        public FtpServerSettings()
        {
            m_NotityPropertyChangedHelper = new NotifyPropertyChangedHelperCF(this);
        }

        private bool m_FtpFtpServerEnabled;
        private bool m_FtpServerAllowAnonymous;
        private bool m_FtpServerSdCardAccess;
        private bool m_FtpServerUsbAccess;
        /// <summary>
        /// String fields start empty, so getters return "" rather than null until a caller assigns
        /// null.
        /// </summary>
        private string m_FtpServerDefaultDir = "";
        private string m_NTLMUser = "";
        private string m_NTLMPassword = "";

        public virtual bool FtpServerEnabled
        {
            get { return m_FtpFtpServerEnabled; }
            set
            {
                // Assigning the current value returns early, so no PropertyChanged event fires for
                // a set that changes nothing.
                if (m_FtpFtpServerEnabled == value)
                    return;

                m_FtpFtpServerEnabled = value;
                // The name passed must match the property name literally for listeners that check
                // it; it is not derived from the member.
                FirePropertyChanged("FtpServerEnabled");
            }
        }

        public virtual bool FtpServerAllowAnonymous
        {
            get { return m_FtpServerAllowAnonymous; }
            set
            {
                if (m_FtpServerAllowAnonymous == value)
                    return;

                m_FtpServerAllowAnonymous = value;
                FirePropertyChanged("FtpServerAllowAnonymous");
            }
        }

        public virtual bool FtpServerSdCardAccess
        {
            get { return m_FtpServerSdCardAccess; }
            set
            {
                if (m_FtpServerSdCardAccess == value)
                    return;

                m_FtpServerSdCardAccess = value;
                FirePropertyChanged("FtpServerSdCardAccess");
            }
        }

        public virtual bool FtpServerUsbAccess
        {
            get { return m_FtpServerUsbAccess; }
            set
            {
                if (m_FtpServerUsbAccess == value)
                    return;

                m_FtpServerUsbAccess = value;
                FirePropertyChanged("FtpServerUsbAccess");
            }
        }

        public virtual string FtpServerDefaultDir
        {
            get { return m_FtpServerDefaultDir; }
            set
            {
                // String comparison here is by value, so assigning an equal but distinct string
                // instance raises no event.
                if (m_FtpServerDefaultDir == value)
                    return;

                m_FtpServerDefaultDir = value;
                FirePropertyChanged("FtpServerDefaultDir");
            }
        }
        #region IFtpServerSettings

        public virtual string NTLMUser
        {
            get { return m_NTLMUser; }
            set
            {
                if (m_NTLMUser == value)
                    return;

                m_NTLMUser = value;
                FirePropertyChanged("NTLMUser");
            }
        }

        public virtual string NTLMPassword
        {
            get { return m_NTLMPassword; }
            set
            {
                if (m_NTLMPassword == value)
                    return;

                m_NTLMPassword = value;
                FirePropertyChanged("NTLMPassword");
            }
        }

        #endregion IFtpServerSettings

        #region INotifyPropertyChanged Members

        /// <summary>
        /// Kept protected so derived classes can subscribe; outside code reaches it only through
        /// the INotifyPropertyChanged cast.
        /// </summary>
        protected event PropertyChangedEventHandler PropertyChanged
        {
            add { m_NotityPropertyChangedHelper.PropertyChanged += value; }
            remove { m_NotityPropertyChangedHelper.PropertyChanged -= value; }
        }

        /// <summary>
        /// Returns without notifying while the helper field is null; the constructor assigns it, so
        /// after construction every changed set is reported.
        /// </summary>
        protected void FirePropertyChanged(string propertyName)
        {
            if (m_NotityPropertyChangedHelper == null)
                return;

            m_NotityPropertyChangedHelper.FirePropertyChanged(propertyName);
        }

        #endregion

        #region IFtpServerSettings Members

        /// <summary>
        /// Explicit members route interface callers through the virtual properties, so overrides in
        /// derived classes and change notification apply to them as well.
        /// </summary>
        bool IFtpServerSettings.FtpServerEnabled
        {
            get
            {
                return FtpServerEnabled;
            }
            set
            {
                FtpServerEnabled = value;
            }
        }

        bool IFtpServerSettings.FtpServerAllowAnonymous
        {
            get
            {
                return FtpServerAllowAnonymous;
            }
            set
            {
                FtpServerAllowAnonymous = value;
            }
        }

        bool IFtpServerSettings.FtpServerSdCardAccess
        {
            get
            {
                return FtpServerSdCardAccess;
            }
            set
            {
                FtpServerSdCardAccess = value;
            }
        }

        bool IFtpServerSettings.FtpServerUsbAccess
        {
            get
            {
                return FtpServerUsbAccess;
            }
            set
            {
                FtpServerUsbAccess = value;
            }
        }

        string IFtpServerSettings.FtpServerDefaultDir
        {
            get
            {
                return FtpServerDefaultDir;
            }
            set
            {
                FtpServerDefaultDir = value;
            }
        }

        string IFtpServerSettings.NTLMUser
        {
            get { return NTLMUser; }
            set { NTLMUser = value; }
        }

        string IFtpServerSettings.NTLMPassword
        {
            get { return NTLMPassword; }
            set { NTLMPassword = value; }
        }
        

        #endregion

        #region INotifyPropertyChanged Members

        /// <summary>
        /// Exposes the protected event as INotifyPropertyChanged.PropertyChanged; handlers added
        /// here pass through to the helper created in the constructor.
        /// </summary>
        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
        {
            add { PropertyChanged += value; }
            remove { PropertyChanged -= value; }
        }

        #endregion
    }
}
