/*
 * Relays PropertyChanged notifications from an information object to its own subscribers, on the
 * thread that owns a given Windows Forms control. The constructor hooks the object's event when
 * the object implements INotifyPropertyChanged. Each notification is marshalled with
 * Control.Invoke when needed and raised again through a private helper, which also holds the
 * proxy's subscribers. ClearBinding removes the hook.
 */
using System.ComponentModel;
using System.Windows.Forms;
using Peldevio.ApplicationFramework.PropertyChangeHelpers;

namespace Peldevio.ApplicationFramework.Common
{
    public class NotifyPropertyChangedInvokeProxy : INotifyPropertyChanged
    {
        private readonly Control m_Control;
        protected object m_InformationObject;
        private readonly NotifyPropertyChangedHelperCF m_NotifyPropertyChangedHelper;

        public NotifyPropertyChangedInvokeProxy(Control control, object informationObject)
        {
            m_Control = control;
            m_InformationObject = informationObject;
            m_NotifyPropertyChangedHelper = new NotifyPropertyChangedHelperCF(this);

            INotifyPropertyChanged notifyPropertyChangedObject = m_InformationObject as INotifyPropertyChanged;

            // An object without change notification is still wrapped, but the proxy then never
            // raises anything.
            if (notifyPropertyChangedObject == null)
                return;

            notifyPropertyChangedObject.PropertyChanged += OnNotifyPropertyChangedObjectPropertyChanged;
        }

        public void ClearBinding()
        {
            INotifyPropertyChanged notifyPropertyChangedObject = m_InformationObject as INotifyPropertyChanged;
            if (notifyPropertyChangedObject == null)
                return;

            // Until this runs, the object's event holds a delegate to the proxy, so the proxy and
            // its control stay reachable for as long as the object is.
            notifyPropertyChangedObject.PropertyChanged -= OnNotifyPropertyChangedObjectPropertyChanged;
            
        }

        private delegate void OnNotifyPropertyChangedObjectPropertyChangedDelegate(object sender, PropertyChangedEventArgs e);

        private void OnNotifyPropertyChangedObjectPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (m_Control.InvokeRequired)
            {
                // Invoke blocks the raising thread until the handler runs again on the control's
                // thread, where InvokeRequired is false and the event is fired below.
                m_Control.Invoke(new OnNotifyPropertyChangedObjectPropertyChangedDelegate(OnNotifyPropertyChangedObjectPropertyChanged), new [] { sender, e });
                return;
            }

            m_NotifyPropertyChangedHelper.FirePropertyChanged(e.PropertyName);
        }

        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
        {
            add { m_NotifyPropertyChangedHelper.PropertyChanged += value; }
            remove { m_NotifyPropertyChangedHelper.PropertyChanged -= value; }
        }
    }
}
