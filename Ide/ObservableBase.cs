/*
 * Base for view models that tell bindings when a property changes; a derived setter calls
 * RaisePropertyChanged, and the compiler fills in the calling member's name.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

internal abstract class ObservableBase : ContentViewModel, INotifyPropertyChanged
{
    public event PropertyChangedEventHandler PropertyChanged;

    protected virtual void RaisePropertyChanged([CallerMemberName] string propertyName = null)
    {
        // Copying the event to a local means a handler removed between the null check and the call
        // cannot cause a null reference.
        PropertyChangedEventHandler handler = PropertyChanged;
        if (handler == null)
        {
            return;
        }
        handler.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    protected ObservableBase()
    {
    }
}
