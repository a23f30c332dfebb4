/*
 * Holds a symbol name and a transparency flag, and raises a property-changed notification naming
 * the property after every assignment, even when the new value equals the old one. Listeners
 * subscribe through the explicit INotifyPropertyChanged event, which forwards to a protected event
 * that subclasses can also reach. The explicit IMultiSymbolItem properties delegate to the public
 * ones, so both routes raise the same notification.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Common
{
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Classes are object data transfer. Low coupling is not relevant.")]
    public class MultiSymbolItem : IMultiSymbolItem
    {
        private string m_symbolName;
        private bool m_transparent;

        public MultiSymbolItem()
        {
        }

        /// <summary>
        /// Copies the two fields directly instead of going through the setters, so no notification
        /// is raised, and the new instance starts with no subscribers.
        /// </summary>
        public MultiSymbolItem(MultiSymbolItem multiSymbolItem)
        {
            if (multiSymbolItem == null)
            {
                throw new ArgumentNullException("multiSymbolItem");
            }
            m_symbolName = multiSymbolItem.m_symbolName;
            m_transparent = multiSymbolItem.m_transparent;
        }

        #region IMultiSymbolItem Properties

        public string SymbolName
        {
            get
            {
                return m_symbolName;
            }
            set
            {
                m_symbolName = value;
                this.RaiseNotifyPropertyChanged("SymbolName");
            }
        }

        public bool Transparent
        {
            get
            {
                return m_transparent;
            }
            set
            {
                m_transparent = value;
                this.RaiseNotifyPropertyChanged("Transparent");
            }
        }

        #endregion IMultiSymbolItem Properties

        #region INotifyPropertyChanged Members.

        protected event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The null check skips raising when nobody has subscribed; the property name passed in
        /// becomes the name listeners receive.
        /// </summary>
        private void RaiseNotifyPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        event PropertyChangedEventHandler System.ComponentModel.INotifyPropertyChanged.PropertyChanged
        {
            add
            {
                this.PropertyChanged += value;
            }

            remove
            {
                this.PropertyChanged -= value;
            }
        }

        #endregion INotifyPropertyChanged Members.

        string IMultiSymbolItem.SymbolName
        {
            // DebuggerStepThrough makes the debugger skip these forwarding accessors and land in
            // the public property.
            [DebuggerStepThrough]
            get
            {
                return this.SymbolName;
            }
            [DebuggerStepThrough]
            set
            {
                this.SymbolName = value;
            }
        }

        bool IMultiSymbolItem.Transparent
        {
            [DebuggerStepThrough]
            get
            {
                return this.Transparent;
            }
            [DebuggerStepThrough]
            set
            {
                this.Transparent = value;
            }
        }
    }
}
