using System.ComponentModel;

namespace Peldevio.ApplicationFramework.PropertyChangeHelpers
{
  /// <summary>
  /// Base class that encapsulates the firing of the <see cref="PropertyChanged"/> event on behalf of an owner.
  /// </summary>
  public abstract class NotifyPropertyChangedHelperBase
  {
    private readonly object owner;
    private PropertyChangedEventHandler propertyChanged;
    private static bool suspendFirePropertyChangedEvents;

    /// <summary>
    /// Intializes a new instance of the <see cref="NotifyPropertyChangedHelperBase"/> class.
    /// </summary>
    /// <param name="owner">The owning object.</param>
    protected NotifyPropertyChangedHelperBase(object owner)
    {
      this.owner = owner;
    }

    /// <summary>
    /// Gets the owning object, used as sender when firing events.
    /// </summary>
    protected object Owner
    {
      get
      {
        return owner;
      }
    }

    /// <summary>
    /// Gets or sets whether firing of property changed events is suspended.
    /// </summary>
    public static bool SuspendFirePropertyChangedEvents
    {
      get
      {
        return suspendFirePropertyChangedEvents;
      }
      set
      {
        suspendFirePropertyChangedEvents = value;
      }
    }

    /// <summary>
    /// Fires the <see cref="PropertyChanged"/> event with the owner as sender.
    /// </summary>
    /// <param name="propertyName">The name of the property that changed.</param>
    public void FirePropertyChanged(string propertyName)
    {
      FirePropertyChanged(Owner, propertyName);
    }

    /// <summary>
    /// Fires the <see cref="PropertyChanged"/> event with the specified sender.
    /// </summary>
    /// <param name="sender">The sender of the event.</param>
    /// <param name="propertyName">The name of the property that changed.</param>
    public void FirePropertyChanged(object sender, string propertyName)
    {
      FirePropertyChanged(sender, new PropertyChangedEventArgs(propertyName));
    }

    /// <summary>
    /// Fires the <see cref="PropertyChanged"/> event with the owner as sender.
    /// </summary>
    /// <param name="e">The event arguments.</param>
    public void FirePropertyChanged(PropertyChangedEventArgs e)
    {
      FirePropertyChanged(Owner, e);
    }

    /// <summary>
    /// Fires the <see cref="PropertyChanged"/> event unless firing is suspended.
    /// </summary>
    /// <param name="sender">The sender of the event.</param>
    /// <param name="e">The event arguments.</param>
    public void FirePropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      if (!SuspendFirePropertyChangedEvents)
        propertyChanged.Fire(sender, e);
    }

    /// <summary>
    /// Gets whether any listener is attached to the <see cref="PropertyChanged"/> event.
    /// </summary>
    public bool IsAnyListening
    {
      get
      {
        return propertyChanged != null;
      }
    }

    /// <summary>
    /// Occurs when a property value changes.
    /// </summary>
    public event PropertyChangedEventHandler PropertyChanged
    {
      add
      {
        propertyChanged += value;
      }
      remove
      {
        propertyChanged -= value;
      }
    }
  }
}
