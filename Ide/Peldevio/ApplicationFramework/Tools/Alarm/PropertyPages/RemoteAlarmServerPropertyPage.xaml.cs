using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Controls;
using Peldevio.ApplicationFramework.PropertyChangeHelpers;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Common.Converters;
using Peldevio.ApplicationFramework.Controls.PropertySheet;

namespace Peldevio.ApplicationFramework.Tools.Alarm.PropertyPages
{
    /// <summary>
    /// Interaction logic for RemoteAlarmServerPropertyPage.xaml
    /// </summary>
    public partial class RemoteAlarmServerPropertyPage : PropertyPage, INotifyPropertyChanged
    {
        #region private/framework members

        AlarmServerMode m_ServerMode;

        /// <summary>
        /// help utility for notify property Change
        /// </summary>
        readonly NotifyPropertyChangedHelperCF m_NotifyPropertyChangedHelper;

        #endregion private/framework members

        #region public members. Constructors, properties, methods, etc.

        /// <summary>
        /// default c'tor
        /// </summary>
        public RemoteAlarmServerPropertyPage()
        {
            m_NotifyPropertyChangedHelper = new NotifyPropertyChangedHelperCF(this);
            this.HelpId = "ALARM_SERVER_REMOTE_PAGE";
            InitializeComponent();
        }
        
        /// <summary>
        /// the AlarmServer property page is associated with. This is a convenience wrapper around CommonPropertyPage.PropertyObject
        /// </summary>
        public IAlarmServer AlarmServer
        {
            get { return PropertyObject as IAlarmServer; }
        }

        /// <summary>
        /// the server mode. It's bindable with ServerModeComboBox.
        /// </summary>
        public AlarmServerMode ServerMode
        {
            get { return m_ServerMode; }
            set
            {
                m_ServerMode = value;
                m_NotifyPropertyChangedHelper.FirePropertyChanged("ServerMode");
            }
        }

        /// <summary>
        /// notifies the property page that ActsAsLocal has changed
        /// </summary>
        public void AlarmSeverModeActAsLocal()
        {
            UpdateContent();
        }

        /// <summary>
        /// shows the page using the specified propertyObject as the element to display properties of
        /// </summary>
        /// <param name="propertyObject">the object with properties.</param>
        public override void Show(object propertyObject)
        {
            // The base call comes first because AlarmServer reads PropertyObject, which is null
            // before the page has been shown.
            base.Show(propertyObject);
            InitializeView();
        }

        void InitializeView()
        {
            // The mode is read before the list is filtered and checked, so a stored mode outside
            // Local and Mirror is swapped for Mirror in the step after.
            ServerMode = AlarmServer.ServerMode;

            // This does the same work as a change of the act-as-local setting: refill the list and
            // correct the mode.
            AlarmSeverModeActAsLocal();
        }

        List<EnumDisplayEntry> GetValidAlarmServerModes()
        {
            // The items are read from the combo box itself, so this needs its item list filled
            // with EnumDisplayEntry values before the page is shown; an item of another type makes
            // Cast throw.
            var list = from x in m_ServerModeComboBox.Items.Cast<EnumDisplayEntry>()
                       where (AlarmServerMode)x.EnumValue == AlarmServerMode.Local ||
                           (AlarmServerMode)x.EnumValue == AlarmServerMode.Mirror
                       select x;
            return list.ToList();
        }

        void PopulateServerModeComboBox()
        {
            // Setting ItemsSource on each update replaces the items with the filtered list, so a
            // second pass filters the list already left by the first.
            m_ServerModeComboBox.ItemsSource = this.GetValidAlarmServerModes();
        }

        void SetDefaultAlarmServerModeOption()
        {
            // Any mode other than Local or Mirror is not in the filtered list, so it is replaced
            // with Mirror to keep the combo box showing a valid entry.
            bool isLocalOrMirror = ServerMode == AlarmServerMode.Local || ServerMode == AlarmServerMode.Mirror;
            if (!isLocalOrMirror)
            {
                // Index 1 is Mirror only because the list holds Local and Mirror in that order; if
                // the filter or the item order changes, this index and the mode set below can
                // disagree.
                m_ServerModeComboBox.SelectedIndex = 1; //mirror selected
                ServerMode = AlarmServerMode.Mirror;
            }
        }

        void UpdateContent()
        {
            PopulateServerModeComboBox();
            SetDefaultAlarmServerModeOption();
        }
             
        /// <summary>
        /// called to validate the page. The selected server mode is written to the property object first.
        /// </summary>
        public override bool Validate()
        {
            // The chosen mode is written to the server before the base check runs, so validating
            // also commits the mode, even if validation then fails.
            ApplyToPropertyObject();
            return base.Validate();
        }

        void ApplyToPropertyObject()
        {
            AlarmServer.ServerMode = ServerMode;
        }

        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
        {
            add { m_NotifyPropertyChangedHelper.PropertyChanged += value; }
            remove { m_NotifyPropertyChangedHelper.PropertyChanged -= value; }
        }
        #endregion public members
    }
}
