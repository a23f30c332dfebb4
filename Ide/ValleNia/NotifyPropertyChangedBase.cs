/*
 * Base class for view models that raise INotifyPropertyChanged notifications. It adds a static
 * shortcut to the shared ServiceContainer for resolving services, and a DEBUG-only check that each
 * notified name is a real property.
 */
using System.Diagnostics;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using ValleNia.Services;

namespace ValleNia
{
    public abstract class NotifyPropertyChangedBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected static TServiceContract GetService<TServiceContract>() where TServiceContract : class
        {
            return ServiceContainer.Instance.GetService<TServiceContract>();
        }

        /// <summary>
        /// Because of Conditional("DEBUG"), calls to this method are removed from non-DEBUG builds,
        /// so release builds raise the event without checking the name.
        /// </summary>
        [Conditional("DEBUG"), DebuggerStepThrough]
        private void VerifyPropertyName(string propertyName)
        {
            // Verify that the property name matches a real,  
            // public, instance property on this object.
            if (TypeDescriptor.GetProperties(this)[propertyName] == null)
                Debug.Fail(string.Format("Invalid property name: {0}", propertyName));
        }

        /// <summary>
        /// CallerMemberName fills in the calling member's name, so a property setter can call
        /// OnPropertyChanged() with no argument.
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            VerifyPropertyName(propertyName);

            // Copying the delegate to a local before the null check means a handler removed on
            // another thread between the check and the call cannot cause a null invocation.
            var handler = PropertyChanged;
            if (handler != null)
            {
                var e = new PropertyChangedEventArgs(propertyName);
                handler(this, e);
            }
        }
    }
}
