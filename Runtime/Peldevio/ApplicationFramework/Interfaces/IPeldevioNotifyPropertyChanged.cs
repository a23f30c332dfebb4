using System;
using Peldevio.ApplicationFramework.Interfaces.Events;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Interface to be implemented by controls that want to support the PropertyChanged.
    /// This interface is implemented by the PropertyChanged-Manager to control the execution of JavaScripts defined by the developer.
    /// </summary>
    public interface IPeldevioNotifyPropertyChanged
    {
        /// <summary>
        /// Event raised whenever the property(s) of the IPropertyChangeAware instance is / are changed.
        /// </summary>
        event EventHandler<ExtendedPropertyChangedEventArgs> ExtendedPropertyChanged;
    }
}
