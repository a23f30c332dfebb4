/*
 * A WPF property page that edits an alarm server's general settings: the maximum number of alarms,
 * which alarm event states go into the summary, whether the first or the last alarms are stored,
 * and three data sources for remote acknowledge, clearing and enabling or disabling alarms. Show
 * must run before Apply. Show caches the shown object, builds one selector view model per data
 * source, loads the server's current expression names into them and sets the check boxes and radio
 * buttons. Apply writes the text, bindings, expression names and flags back to the server. Dispose
 * releases the selectors that Show created.
 */
#region Using directives

using System;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using Peldevio.ApplicationFramework.Controls.DataItemBrowseControl;
using Peldevio.ApplicationFramework.Controls.DataItemBrowseControl.DataSourcesObservers;
using Peldevio.ApplicationFramework.Controls.PropertySheet;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Tools.Alarm;
using Core.Api.Service;
using Core.Api.Utilities;

#endregion

namespace Peldevio.ApplicationFramework.Tools.Alarm.PropertyPages
{
    /// <summary>
    /// Interaction logic for AlarmServerGeneralPropertyPage.xaml
    /// </summary>
    public partial class AlarmServerGeneralPropertyPage : PropertyPage
    {
        // Using a DependencyProperty as the backing store for RemoteAcknowledgeDataSourceSelectorViewModel.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty RemoteAcknowledgeDataSourceSelectorViewModelProperty = DependencyProperty.Register("RemoteAcknowledgeDataSourceSelectorViewModel",
                                                                                              typeof(NonCommittingDataSourceSelectorViewModel),
                                                                                              typeof(AlarmServerGeneralPropertyPage));
        // Using a DependencyProperty as the backing store for DataSourceSelectorViewModel.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty ClearAlarmsDataSourceSelectorViewModelProperty = DependencyProperty.Register("ClearAlarmsDataSourceSelectorViewModel",
                                                                                              typeof(NonCommittingDataSourceSelectorViewModel),
                                                                                              typeof(AlarmServerGeneralPropertyPage));
        // Using a DependencyProperty as the backing store for DataSourceSelectorViewModel.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty EnableDisableAlarmsDataSourceSelectorViewModelProperty = DependencyProperty.Register("EnableDisableAlarmsDataSourceSelectorViewModel",
                                                                                              typeof(NonCommittingDataSourceSelectorViewModel),
                                                                                              typeof(AlarmServerGeneralPropertyPage));

        /// <summary>
        /// Lazy service handles are taken in the constructor, and their values are read only when
        /// used, by HasDisplay and UpdateExpressionConverter.
        /// </summary>
        private readonly ILazy<IPropertyBinderFactory> _lazyPropertyBinderFactory;
        private readonly ILazy<IProjectManager> _lazyProjectManager;
        /// <summary>
        /// Show sets this with an 'as' cast and reads from it at once, so the object passed to Show
        /// must be an IAlarmServer.
        /// </summary>
        private IAlarmServer _alarmServer;
        /// <summary>
        /// The raw shown object. Apply rebinds expressions and stores the store type only when this
        /// is non-null.
        /// </summary>
        private object _objectToShow;
        /// <summary>
        /// These are taken from the server in Show. Apply assigns the same instances back to the
        /// server and sets their ExpressionName from the matching selector.
        /// </summary>
        private IExpressionName _isAcknowledgedExpressionName;
        private IExpressionName _isClearedExpressionName;
        private IExpressionName _isEnabledExpressionName;

        /// <summary>
        /// Service lookups are lazy, so building the page resolves no service. InitializeComponent
        /// loads the XAML controls that Show and Apply use.
        /// </summary>
        public AlarmServerGeneralPropertyPage()
        {
            HelpId = "MDH-5T7JSJ";
            _lazyProjectManager = ServiceContainerCF.GetServiceLazy<IProjectManager>();
            _lazyPropertyBinderFactory = ServiceContainerCF.GetServiceLazy<IPropertyBinderFactory>();
            InitializeComponent();
        }

        /// <summary>
        /// The selectors are dependency properties so the XAML can bind to them. Only Show assigns
        /// them, so they stay null until Show runs, which is why Dispose checks each one for null.
        /// </summary>
        public NonCommittingDataSourceSelectorViewModel RemoteAcknowledgeDataSourceSelectorViewModel
        {
            get { return (NonCommittingDataSourceSelectorViewModel)GetValue(RemoteAcknowledgeDataSourceSelectorViewModelProperty); }
            private set { SetValue(RemoteAcknowledgeDataSourceSelectorViewModelProperty, value); }
        }

        public NonCommittingDataSourceSelectorViewModel ClearAlarmsDataSourceSelectorViewModel
        {
            get { return (NonCommittingDataSourceSelectorViewModel)GetValue(ClearAlarmsDataSourceSelectorViewModelProperty); }
            private set { SetValue(ClearAlarmsDataSourceSelectorViewModelProperty, value); }
        }

        public NonCommittingDataSourceSelectorViewModel EnableDisableAlarmsDataSourceSelectorViewModel
        {
            get { return (NonCommittingDataSourceSelectorViewModel)GetValue(EnableDisableAlarmsDataSourceSelectorViewModelProperty); }
            private set { SetValue(EnableDisableAlarmsDataSourceSelectorViewModelProperty, value); }
        }

        /// <summary>
        /// Returns false when no project is open; otherwise it returns true only when the project
        /// is not headless.
        /// </summary>
        public bool HasDisplay
        {
            get
            {
                var project = _lazyProjectManager.Value.Project;

                if (project == null)
                {
                    return false;
                }

                return project.IsHeadless == false;
            }
        }

        public override void Show(object propertyObject)
        {
            _objectToShow = propertyObject;
            base.Show(propertyObject);

            _alarmServer = propertyObject as IAlarmServer;

            // The text box shows the limit as decimal text, which Apply parses back with
            // Convert.ToInt32.
            m_NumberOfRows.Text = _alarmServer.MaxNumberOfAlarms.ToString();

            // Each selector gets its own ActiveDesignerDataSourcesObserver, plus a delegate that
            // returns the name from the matching LocalizationTool call.
            RemoteAcknowledgeDataSourceSelectorViewModel = new NonCommittingDataSourceSelectorViewModel(new ActiveDesignerDataSourcesObserver(), () => LocalizationTool.QueryRemoteName());
            ClearAlarmsDataSourceSelectorViewModel = new NonCommittingDataSourceSelectorViewModel(new ActiveDesignerDataSourcesObserver(), () => LocalizationTool.ClearAlarmsName());
            EnableDisableAlarmsDataSourceSelectorViewModel = new NonCommittingDataSourceSelectorViewModel(new ActiveDesignerDataSourcesObserver(), () => LocalizationTool.EnableDisableName());

            _isAcknowledgedExpressionName = _alarmServer.IsAcknowledgedExpressionName;
            _isClearedExpressionName = _alarmServer.IsClearedExpressionName;
            _isEnabledExpressionName = _alarmServer.IsEnabledExpressionName;

            // The shown object serves both as the single target and as the object the data sources
            // are taken from.
            var propertyObjects = new object[] { propertyObject };
            var gotDataSources = propertyObject;

            RemoteAcknowledgeDataSourceSelectorViewModel.UpdateTargets(propertyObjects, gotDataSources);
            ClearAlarmsDataSourceSelectorViewModel.UpdateTargets(propertyObjects, gotDataSources);
            EnableDisableAlarmsDataSourceSelectorViewModel.UpdateTargets(propertyObjects, gotDataSources);

            // Expression names are set after UpdateTargets and before the selected descriptions
            // are refreshed from the primary target.
            ClearAlarmsDataSourceSelectorViewModel.ExpressionName = _isClearedExpressionName.ExpressionName;
            EnableDisableAlarmsDataSourceSelectorViewModel.ExpressionName = _isEnabledExpressionName.ExpressionName;
            RemoteAcknowledgeDataSourceSelectorViewModel.ExpressionName = _isAcknowledgedExpressionName.ExpressionName;

            ClearAlarmsDataSourceSelectorViewModel.UpdateSelectedBindingSourceDescriptionFromPrimaryTarget();
            RemoteAcknowledgeDataSourceSelectorViewModel.UpdateSelectedBindingSourceDescriptionFromPrimaryTarget();
            EnableDisableAlarmsDataSourceSelectorViewModel.UpdateSelectedBindingSourceDescriptionFromPrimaryTarget();

            AlarmServerAlarmEventsState summaryAlarmComponentMode = _alarmServer.SummaryAlarmComponentMode;
            // Each flag is tested by masking. For example, if the mode is Active|Acknowledged,
            // then mode & Active equals Active, so m_ChkActive is checked, while mode & Inactive
            // is 0, so m_ChkInactive is unchecked.
            m_ChkActive.IsChecked = ((int)AlarmServerAlarmEventsState.Active == ((int)summaryAlarmComponentMode & (int)AlarmServerAlarmEventsState.Active));
            m_ChkInactive.IsChecked = ((int)AlarmServerAlarmEventsState.Inactive == ((int)summaryAlarmComponentMode & (int)AlarmServerAlarmEventsState.Inactive));
            m_ChkAcknowledged.IsChecked = ((int)AlarmServerAlarmEventsState.Acknowledged == ((int)summaryAlarmComponentMode & (int)AlarmServerAlarmEventsState.Acknowledged));
            // If StoreType is neither value, both radio buttons stay unchecked.
            m_RadioButtonShowFirst.IsChecked = (_alarmServer.StoreType == StoreTypes.StoreFirst);
            m_RadioButtonShowLast.IsChecked = (_alarmServer.StoreType == StoreTypes.StoreLast);
        }

        public override void Apply()
        {
            base.Apply();

            // Convert.ToInt32 throws on text that is empty, not numeric, or outside the int range.
            // Validate rejects text that CanConvertString<int> reports as not convertible.
            _alarmServer.MaxNumberOfAlarms = Convert.ToInt32(m_NumberOfRows.Text);

            if (_objectToShow != null)
            {
                // These three calls bind each selected tag to its server expression through the
                // property binder. A selector with no source selected passes null, which clears
                // that binding.
                UpdateExpressionConverter(LocalizationTool.QueryRemoteExpression, RemoteAcknowledgeDataSourceSelectorViewModel.SelectedIBindingSourceDescription?.FullName);
                UpdateExpressionConverter(LocalizationTool.EnableDisableExpression, EnableDisableAlarmsDataSourceSelectorViewModel.SelectedIBindingSourceDescription?.FullName);
                UpdateExpressionConverter(LocalizationTool.ClearAlarmsExpression, ClearAlarmsDataSourceSelectorViewModel.SelectedIBindingSourceDescription?.FullName);

                // The server is given back the same expression name objects that Show read. Their
                // names are then overwritten with the ones the selectors hold.
                _alarmServer.IsEnabledExpressionName = _isEnabledExpressionName;
                _isEnabledExpressionName.ExpressionName = EnableDisableAlarmsDataSourceSelectorViewModel.ExpressionName;

                _alarmServer.IsAcknowledgedExpressionName = _isAcknowledgedExpressionName;
                _isAcknowledgedExpressionName.ExpressionName = RemoteAcknowledgeDataSourceSelectorViewModel.ExpressionName;

                _alarmServer.IsClearedExpressionName = _isClearedExpressionName;
                _isClearedExpressionName.ExpressionName = ClearAlarmsDataSourceSelectorViewModel.ExpressionName;

                // The store type is StoreLast only when the "last" radio button is explicitly
                // checked. Unchecked or null gives StoreFirst.
                _alarmServer.StoreType = m_RadioButtonShowLast.IsChecked == true ? StoreTypes.StoreLast : StoreTypes.StoreFirst;
            }

            // This runs even when _objectToShow is null, so the summary flags are always written
            // back.
            UpdateSummaryAlarmComponentMode();
        }

        /// <summary>
        /// On failure, the text is selected and focused so the user can type a new value over it.
        /// </summary>
        public override bool Validate()
        {
            if (CanConvertString<int>(m_NumberOfRows.Text) == false)
            {
                m_NumberOfRows.SelectAll();
                m_NumberOfRows.Focus();

                return false;
            }

            return true;
        }

        /// <summary>
        /// Looks up the property binder for the shown object. If there is none, nothing changes.
        /// Otherwise it reads the converter currently registered for the expression name and
        /// rebinds that expression to the given data item with the same converter.
        /// </summary>
        private void UpdateExpressionConverter(string expressionName, string dataSourceExpression)
        {
            var binder = _lazyPropertyBinderFactory.Value.GetPropertyBinder(_objectToShow);
            if (binder == null)
            {
                return;
            }
            var expressionConverter = binder.GetExpressionConverter(_objectToShow, expressionName);
            binder.BindToRealtimeDataItem(_objectToShow, dataSourceExpression, expressionName, expressionConverter);
        }

        /// <summary>
        /// Selecting all the text on focus means that typing replaces the whole number.
        /// </summary>
        private void m_NumberOfRows_GotFocus(object sender, RoutedEventArgs e)
        {
            SelectAllText(sender);
        }

        /// <summary>
        /// Rejects any text composition that is not a single digit. For example, "7" passes, while
        /// "-" and "a" are blocked. A long run of digits can still exceed the int range, so
        /// Validate still checks the value.
        /// </summary>
        private void m_NumberOfRows_PreviewTextInput(object sender, System.Windows.Input.TextCompositionEventArgs e)
        {
            e.Handled = IsTextNumeric(e.Text) == false;
        }

        /// <summary>
        /// The anchored pattern matches exactly one ASCII digit, so any input longer than one
        /// character fails.
        /// </summary>
        private bool IsTextNumeric(string text)
        {
            return Regex.IsMatch(text, @"^[0-9]$");
        }

        /// <summary>
        /// Starts from the server's current flags, so bits other than these three are kept. Each
        /// check box then sets or clears its own bit. For example, starting from Active|Inactive,
        /// with Active checked, Inactive unchecked and Acknowledged checked, the result is
        /// Active|Acknowledged.
        /// </summary>
        private void UpdateSummaryAlarmComponentMode()
        {
            var mode = _alarmServer.SummaryAlarmComponentMode;
            mode = m_ChkActive.IsChecked.Value ? (mode | AlarmServerAlarmEventsState.Active) : mode & (~AlarmServerAlarmEventsState.Active);
            mode = m_ChkInactive.IsChecked.Value ? (mode | AlarmServerAlarmEventsState.Inactive) : mode & (~AlarmServerAlarmEventsState.Inactive);
            mode = m_ChkAcknowledged.IsChecked.Value ? (mode | AlarmServerAlarmEventsState.Acknowledged) : mode & (~AlarmServerAlarmEventsState.Acknowledged);

            _alarmServer.SummaryAlarmComponentMode = mode;
        }

        #region Dispose

        /// <summary>
        /// The base class is disposed first. The selector view models are released only on an
        /// explicit dispose, and only those that Show created.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            if (!disposing)
            {
                return;
            }

            if (RemoteAcknowledgeDataSourceSelectorViewModel != null)
            {
                RemoteAcknowledgeDataSourceSelectorViewModel.Dispose();
            }

            if (ClearAlarmsDataSourceSelectorViewModel != null)
            {
                ClearAlarmsDataSourceSelectorViewModel.Dispose();
            }

            if (EnableDisableAlarmsDataSourceSelectorViewModel != null)
            {
                EnableDisableAlarmsDataSourceSelectorViewModel.Dispose();
            }
        }

        #endregion
    }
}
