/*
 * Loads an alarm server's indicator settings (icon, start position, draggability) into bindable
 * properties when the page is shown, lets the bound controls edit them, and writes them back to
 * the indicator on Apply. The page also hosts a PropertyActionControl for the indicator, whose
 * edits are committed only when Apply calls it. Show must run before Apply, because Apply uses the
 * server and the action control that Show stores.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Controls;
using Peldevio.ApplicationFramework.Controls.PropertyGrid.Controls;
using Peldevio.ApplicationFramework.Controls.PropertySheet;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.Alarm.PropertyPages
{
    /// <summary>
    /// Interaction logic for AlarmServerIndicatorPropertyPage.xaml
    /// </summary>
    public partial class AlarmServerIndicatorPropertyPage : PropertyPage, INotifyPropertyChanged
    {
        PropertyActionControl m_PropertyActionControl;
        IAlarmServer m_AlarmServer;
        object m_PropertyObject;
        AlarmIconType m_AlarmIcon;
        AlarmIconPosition m_StartPosition;
        bool m_IsDraggable;

        public AlarmIconType AlarmIcon
        {
            get
            {
                return m_AlarmIcon;
            }

            set
            {
                m_AlarmIcon = value;
                NotifyPropertyChanged("AlarmIcon");
            }
        }

        public AlarmIconPosition StartPosition
        {
            get
            {
                return m_StartPosition;
            }

            set
            {
                m_StartPosition = value;
                NotifyPropertyChanged("StartPosition");
            }
        }

        public bool IsDraggable
        {
            get 
            {
                return m_IsDraggable;
            }

            set
            {
                m_IsDraggable = value;
                NotifyPropertyChanged("IsDraggable");
            }
        }

        public AlarmServerIndicatorPropertyPage()
        {
            InitializeComponent();
            // The XAML bindings resolve against this page, and each setter raises PropertyChanged
            // so the controls refresh when Show loads the indicator's values.
            DataContext = this;
        }
   
        public override void Show(object propertyObject)
        {
            m_PropertyObject = propertyObject;
            m_AlarmServer = propertyObject as IAlarmServer;
            AlarmIcon = m_AlarmServer.AlarmIndicator.AlarmIcon;
            StartPosition = m_AlarmServer.AlarmIndicator.StartPosition;
            IsDraggable = m_AlarmServer.AlarmIndicator.IsIconDraggable;
            m_PropertyActionControl = new PropertyActionControl();
            // With automatic applying off, edits in the action control reach the indicator only
            // through the Apply call at the end of this page's Apply.
            m_PropertyActionControl.IsAppliedAutomatically = false;
            m_PropertyActionControl.Component = m_AlarmServer.AlarmIndicator;
            // Each Show builds a new action control and replaces the scroll viewer's content.
            m_ScrollViewer.Content = m_PropertyActionControl;
            base.Show(propertyObject);
        }

        public override void Apply()
        {
            // The base page applies first, and then the page's edited values are written to the
            // indicator.
            base.Apply();
            m_AlarmServer.AlarmIndicator.StartPosition = StartPosition;
            m_AlarmServer.AlarmIndicator.AlarmIcon = AlarmIcon;
            m_AlarmServer.AlarmIndicator.IsIconDraggable = IsDraggable;
            m_PropertyActionControl.Apply();
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void NotifyPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // Copying the handler to a local keeps it from becoming null between the check and the
            // call if the last subscriber detaches.
            var handler = this.PropertyChanged;
            if(null == handler)
            {
                return;
            }

            handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
