using System;
using System.ComponentModel;
using Peldevio.ApplicationFramework.PropertyChangeHelpers;

namespace Peldevio.ApplicationFramework.Common.Data
{
    /// <summary>
    /// Prvoides a base class for classes that want to support the INotifyPropertyChanged 
    /// interface.
    /// </summary>
    [Serializable]
    public abstract class NotifyPropertyChangedBase : INotifyPropertyChanged
    {
        /// <summary>
        /// Provides a NotifyPropertyChangedBase instance to use.
        /// </summary>
        protected NotifyPropertyChangedBase()
        {
            
        }

        /// <summary>
        /// Creates the NotifyPropertyChangedHelperBase instance that handles the
        /// notifications of this object.
        /// </summary>
        /// <returns>A fully configured NotifyPropertyChangedHelperBase instance.</returns>
        protected abstract NotifyPropertyChangedHelperBase CreatePropertyChangedHelper();

        /// <summary>
        /// Holds the NotifyPropertyChangedHelper instance.  The
        /// helper is created on first use.
        /// </summary>
        [NonSerialized]
        private NotifyPropertyChangedHelperBase m_NotifyPropertyChangedHelper;
        
        /// <summary>
        /// Gets the NotifyPropertyChangedHelper instance that handles notifications
        /// on behalf of this object.
        /// </summary>
        protected NotifyPropertyChangedHelperBase NotifyPropertyChangedHelper
        {
            [System.Diagnostics.DebuggerStepThrough()]
            get
            {
                if (m_NotifyPropertyChangedHelper == null)
                    m_NotifyPropertyChangedHelper =
                        this.CreatePropertyChangedHelper();

                return m_NotifyPropertyChangedHelper;
            }
        }

        /// <summary>
        /// Subscribes and unsubscribes through the NotifyPropertyChangedHelper instance.
        /// </summary>
        protected virtual event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                this.NotifyPropertyChangedHelper.PropertyChanged += value;
            }
            remove
            {
                this.NotifyPropertyChangedHelper.PropertyChanged -= value;
            }
        }

        protected bool IsAnyListening
        {
            get { return this.NotifyPropertyChangedHelper.IsAnyListening; }
        }

        #region INotifyPropertyChanged Members

        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
        {
            add { this.PropertyChanged += value; }
            remove { this.PropertyChanged -= value; }
        }

        #endregion
    }
}
