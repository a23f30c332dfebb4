/*
 * Base for alias entities that raise property-change notifications through a helper object.
 * Handlers added through INotifyPropertyChanged pass through the protected virtual event into the
 * helper, and FirePropertyChanged asks the helper to raise the event.
 */
using System.ComponentModel;
using Peldevio.ApplicationFramework.PropertyChangeHelpers;

namespace Peldevio.ApplicationFramework.Common.Alias.Entities
{
  public class AliasBaseCF : INotifyPropertyChanged
  {
    protected NotifyPropertyChangedHelperCF m_NotifyPropertyChangedHelper;

    public AliasBaseCF()
    {
      m_NotifyPropertyChangedHelper = new NotifyPropertyChangedHelperCF(this);
    }

    protected void FirePropertyChanged(string propertyName)
    {
      m_NotifyPropertyChangedHelper.FirePropertyChanged(propertyName);
    }

    /// <summary>
    /// Virtual, so a subclass can redirect handler registration, and the explicit interface event
    /// then follows that override.
    /// </summary>
    protected virtual event PropertyChangedEventHandler PropertyChanged
    {
      add { m_NotifyPropertyChangedHelper.PropertyChanged += value; }
      remove { m_NotifyPropertyChangedHelper.PropertyChanged -= value; }
    }

    event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
    {
      add { PropertyChanged += value; }
      remove { PropertyChanged -= value; }
    }
  }
}
