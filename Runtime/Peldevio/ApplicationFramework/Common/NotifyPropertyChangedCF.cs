/*
 * Gives subclasses typed SetAndFirePropertyChanged and FirePropertyChanged calls by passing them
 * to a NotifyPropertyChangedHelperCF, which the base class obtains through the
 * CreatePropertyChangedHelper override.
 */
using System;
using System.ComponentModel;
using Peldevio.ApplicationFramework.Common.Data;
using Peldevio.ApplicationFramework.PropertyChangeHelpers;

namespace Peldevio.ApplicationFramework.Common
{
    [Serializable]
    public class NotifyPropertyChangedCF : NotifyPropertyChangedBase
    {
        protected bool SetAndFirePropertyChanged<T>(string propertyName, ref T oldValue, T newValue)
        {
            return PropertyChangedHelper.SetAndFirePropertyChanged(propertyName, ref oldValue, newValue);
        }

        /// <summary>
        /// The constraint limits this overload to values that raise PropertyChanged themselves, and
        /// the extra handler goes to the helper along with them.
        /// </summary>
        protected bool SetAndFirePropertyChanged<T>(string propertyName, ref T oldValue, T newValue, PropertyChangedEventHandler valueChangedEventHandler) where T : INotifyPropertyChanged
        {
            return PropertyChangedHelper.SetAndFirePropertyChanged(propertyName, ref oldValue, newValue, valueChangedEventHandler);
        }

        protected virtual void FirePropertyChanged(string propertyName)
        {
            NotifyPropertyChangedHelper.FirePropertyChanged(propertyName);
        }

        protected override NotifyPropertyChangedHelperBase CreatePropertyChangedHelper()
        {
            return new NotifyPropertyChangedHelperCF(this);
        }

        private NotifyPropertyChangedHelperCF PropertyChangedHelper
        {
            // The cast holds only because CreatePropertyChangedHelper here returns a
            // NotifyPropertyChangedHelperCF; a subclass that overrides it with another helper type
            // would make this throw InvalidCastException.
            get { return (NotifyPropertyChangedHelperCF)NotifyPropertyChangedHelper; }
        }
    }
}
