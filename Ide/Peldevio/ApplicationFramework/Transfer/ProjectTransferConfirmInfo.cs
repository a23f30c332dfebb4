/*
 * Holds one file's transfer confirmation data: a file name, a description and whether to keep the
 * file on the terminal. The public auto-properties and the explicit IProjectTransferConfirmInfo
 * properties share the same storage. Only writes made through the interface raise PropertyChanged;
 * writes through the public setters change the value without any notification.
 */
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using Peldevio.ApplicationFramework.Transfer.Interfaces;

namespace Peldevio.ApplicationFramework.Transfer
{
    public class ProjectTransferConfirmInfo : IProjectTransferConfirmInfo, INotifyPropertyChanged
    {
        public string FileName { get; set; }
        public string Description { get; set; }
        public bool KeepOnTerminal { get; set; }

        /// <summary>
        /// Leaves both strings null and KeepOnTerminal false.
        /// </summary>
        public ProjectTransferConfirmInfo()
        {
            
        }

        public ProjectTransferConfirmInfo(string fileName, string description, bool keepOnTerminal)
        {
            FileName = fileName;
            KeepOnTerminal = keepOnTerminal;
            Description = description;
        }

        #region PropertyChanged

        /// <summary>
        /// The event is raised after the value is stored, so handlers that read FileName see the
        /// new value. There is no equality check, so assigning the same value still notifies.
        /// </summary>
        string IProjectTransferConfirmInfo.FileName
        {
            get { return FileName; }
            set
            {
                FileName = value;
                FirePropertyChanged("FileName");
            }
        }

        bool IProjectTransferConfirmInfo.KeepOnTerminal
        {
            get { return KeepOnTerminal; }
            set
            {
                KeepOnTerminal = value;
                FirePropertyChanged("KeepOnTerminal");
            }
        }

        string IProjectTransferConfirmInfo.Description
        {
            get { return Description; }
            set
            {
                Description = value;
                FirePropertyChanged("Description");
            }
        }

        /// <summary>
        /// Backs the explicitly implemented event. It stays null while nobody is subscribed, which
        /// FirePropertyChanged tests before raising.
        /// </summary>
        private PropertyChangedEventHandler m_PropertyChanged;
        [SuppressMessage("Microsoft.Security", "CA2123:OverrideLinkDemandsShouldBeIdenticalToBase")]
        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
        {
            add { m_PropertyChanged += value; }
            remove { m_PropertyChanged -= value; }
        }

        private void FirePropertyChanged(string propertyName)
        {
            if (m_PropertyChanged != null)
            {
                m_PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion
    }
}
