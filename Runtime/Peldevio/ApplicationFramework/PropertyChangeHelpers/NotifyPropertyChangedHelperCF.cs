using System.Diagnostics.CodeAnalysis;
using System.ComponentModel;

namespace Peldevio.ApplicationFramework.PropertyChangeHelpers
{
  /// <summary>
  /// Helper class that encapsulates the functionality of the INotifyPropertyChanged interface.
  /// </summary>
  public class NotifyPropertyChangedHelperCF : NotifyPropertyChangedHelperBase
  {
    /// <summary>
    /// Intializes a new instance of the <see cref="NotifyPropertyChangedHelperCF"/> class.
    /// </summary>
    /// <param name="owner">The owning object.</param>
    public NotifyPropertyChangedHelperCF(object owner)
      : base(owner)
    {
    }

    /// <summary>
    /// Sets the value of the specified field to a new value and fires the <see cref="NotifyPropertyChangedHelperBase.PropertyChanged"/> event.
    /// </summary>
    /// <typeparam name="T">The data type of the field whose value to set.</typeparam>
    /// <param name="propertyName">The name of the property that changed.</param>
    /// <param name="oldValue">The old value of the field.</param>
    /// <param name="newValue">The new value to set the field to.</param>
    /// <returns>True if the value was changed, otherwise false.</returns>
    [SuppressMessage("Microsoft.Design", "CA1045:DoNotPassTypesByReference", MessageId = "1#")]
    public bool SetAndFirePropertyChanged<T>(string propertyName, ref T oldValue, T newValue)
    {
      if (object.Equals(oldValue, newValue))
        return false;
      oldValue = newValue;
      FirePropertyChanged(propertyName);
      return true;
    }

    /// <summary>
    /// Sets the value of the specified field to a new value and fires the <see cref="NotifyPropertyChangedHelperBase.PropertyChanged"/> event.
    /// </summary>
    /// <typeparam name="T">The data type of the field whose value to set.</typeparam>
    /// <param name="propertyName">The name of the property that changed.</param>
    /// <param name="oldValue">The old value of the field.</param>
    /// <param name="newValue">The new value to set the field to.</param>
    /// <param name="valueChangedEventHandler">
    /// The event handler that listens to changes to the value of the specified field.
    /// </param>
    /// <returns>True if the value was changed, otherwise false.</returns>
    [SuppressMessage("Microsoft.Design", "CA1045:DoNotPassTypesByReference", MessageId = "1#")]
    public bool SetAndFirePropertyChanged<T>(string propertyName, ref T oldValue, T newValue, PropertyChangedEventHandler valueChangedEventHandler)
      where T : INotifyPropertyChanged
    {
      if (object.Equals(oldValue, newValue))
        return false;

      if (oldValue != null)
      {
        if (valueChangedEventHandler != null)
          oldValue.PropertyChanged -= valueChangedEventHandler;
      }

      oldValue = newValue;

      if (newValue != null)
      {
        if (valueChangedEventHandler != null)
          newValue.PropertyChanged += valueChangedEventHandler;
      }

      FirePropertyChanged(propertyName);
      return true;
    }
  }
}
