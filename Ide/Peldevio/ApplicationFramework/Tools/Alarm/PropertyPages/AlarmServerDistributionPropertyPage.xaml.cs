/*
 * Binds a property page to an alarm server object. On show it copies the server's sending flag
 * into a checkbox, computes the visibility of the distributor-server settings, and only then
 * subscribes to the checkbox's events. Checking or unchecking the box re-evaluates that
 * visibility, which is read from the server object rather than from the checkbox. Validation
 * writes the checkbox back, sets internal distribution on and external distribution off, and then
 * runs the base validation.
 */
namespace Peldevio.ApplicationFramework.Tools.Alarm.PropertyPages
{
    using System.Windows;
    using Peldevio.ApplicationFramework.Controls.PropertySheet;
    using Peldevio.ApplicationFramework.Interfaces;
    using Peldevio.ApplicationFramework.Tools.PropertySheet;
    using Peldevio.ApplicationFramework.Resources.Texts;
    using Peldevio.ApplicationFramework.Common.Extensions;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;
    using Core.Api.Feature;

    public partial class AlarmServerDistributionPropertyPage : PropertyPage, INotifyPropertyChanged
    {
        /// <summary>
        /// Resolves the feature security service from the service container and chains to the other
        /// constructor.
        /// </summary>
        public AlarmServerDistributionPropertyPage()
            : this(Core.Api.Service.ServiceContainerCF.GetService<IFeatureSecurityService>()) { }

        public AlarmServerDistributionPropertyPage(IFeatureSecurityService featureSecurityService)
        {
            this.InitializeComponent();
            HelpId = HelpIdTextIdRepository.AlarmServerDistributionPropertyPage;
        }

        public string ExternalRadioButtonText
        {
            get
            {
                // Joins two resource texts: the external option text followed by the not-supported
                // text in parentheses.
                return TextsIde.AlarmServerDistribution_ExternalRadioButton + " (" + TextsIde.NotSupported + ")";
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        
        /// <summary>
        /// The auto-property raises no change notification itself, so
        /// SetOnAlarmDistributorServerSettingsVisibilityChanged raises PropertyChanged after each
        /// assignment.
        /// </summary>
        public Visibility AlarmDistributorServerSettingsVisibility { get; private set; }

        public override void Show(object propertyObject)
        {
            base.Show(propertyObject);

            // The checkbox is filled before its events are attached, so setting IsChecked here
            // does not fire the handler. The visibility is instead computed once on the next line.
            this.InitializeControls();
            this.SetOnAlarmDistributorServerSettingsVisibilityChanged();
            this.SetOnControlsEvents();
        }

        public override bool Validate()
        {
            // Copies control state into the object first, so the base validation sees the edited
            // values.
            this.UpdateAlarmServerObjectFromControls();

            return base.Validate();
        }

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private IAlarmServer AlarmServer
        {
            get
            {
                // Null when the shown object does not implement IAlarmServer.
                return this.PropertyObject as IAlarmServer;
            }
        }

        private bool CanChangeAlarmDistributorServerSettings
        {
            get
            {
                // True only when the object exists and both its sending flag and its external
                // distribution flag are set. Because validation sets external distribution to
                // false, this is false after any Validate call.
                return this.AlarmServer != null &&
                       this.AlarmServer.EnableSendingToAlarmDistributorServer &&
                       this.AlarmServer.ExternalAlarmDistribution;
            }
        }

        private void SetOnControlsEvents()
        {
            this.m_EnableSendingToAlarmDistributorServerCheckBox.Checked += this.OnEnableSendingAlarmDistributorServerCheckBoxCheckedChanged;
            this.m_EnableSendingToAlarmDistributorServerCheckBox.Unchecked += this.OnEnableSendingAlarmDistributorServerCheckBoxCheckedChanged;
        }
        
        private void InitializeControls()
        {
            this.m_EnableSendingToAlarmDistributorServerCheckBox.IsChecked = this.AlarmServer.EnableSendingToAlarmDistributorServer;
        }
        
        private void UpdateAlarmServerObjectFromControls()
        {
            // These two flags are written as fixed values, regardless of what the object held
            // before.
            this.AlarmServer.InternalAlarmDistribution = true;
            this.AlarmServer.ExternalAlarmDistribution = false;
            // An indeterminate checkbox (null) is stored as false.
            this.AlarmServer.EnableSendingToAlarmDistributorServer = this.m_EnableSendingToAlarmDistributorServerCheckBox.IsChecked ?? false;
        }

        private void SetOnAlarmDistributorServerSettingsVisibilityChanged()
        {
            this.AlarmDistributorServerSettingsVisibility = this.CanChangeAlarmDistributorServerSettings ? Visibility.Visible : Visibility.Collapsed;
            // The property name is passed explicitly, because CallerMemberName would otherwise
            // supply this method's name.
            this.OnPropertyChanged(nameof(this.AlarmDistributorServerSettingsVisibility));
        }

        private void OnEnableSendingAlarmDistributorServerCheckBoxCheckedChanged(object __unused__sender, RoutedEventArgs __unused__e)
        {
            // Recomputes the visibility from the alarm server object's current flags, not from the
            // checkbox state.
            this.SetOnAlarmDistributorServerSettingsVisibilityChanged();
        }
    }
}
