/*
 * Property page for a data logger's general settings: the trigger (a fixed interval, or an event
 * on a chosen data source), the interval, whether only changes are logged, and the maximum row
 * count. Show copies the logger's values into the controls and builds a data source selector view
 * model for the event trigger. Apply writes the values back through the logger and expression-name
 * objects that Show stored, so Show must run first. Digit-only typing and an Int32 conversion
 * check in Validate guard the row count text. The selector view model is disposed with the page.
 */
using Core.Api.Service;
using System;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Peldevio.ApplicationFramework.Controls.DataItemBrowseControl;
using Peldevio.ApplicationFramework.Controls.DataItemBrowseControl.DataSourcesObservers;
using Peldevio.ApplicationFramework.Controls.PropertySheet;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;
using Core.Api.Utilities;

namespace Peldevio.ApplicationFramework.Tools.DataLogger.PropertyPages
{
    public partial class DataLoggerGeneralPropertyPage : PropertyPage
    {
        /// <summary>
        /// A dependency property, so it can serve as a binding target; Show loads it from the
        /// logger and Apply copies it back.
        /// </summary>
        public static readonly DependencyProperty LogIntervalProperty =
            DependencyProperty.Register("LogInterval", typeof(TimeSpan), typeof(DataLoggerGeneralPropertyPage));

        /// <summary>
        /// Has a private setter and is replaced with a fresh view model on every Show.
        /// </summary>
        public static readonly DependencyProperty LogOnEventDataSourceSelectorViewModelProperty =
            DependencyProperty.Register(
                "LogOnEventDataSourceSelectorViewModel",
                typeof(NonCommittingDataSourceSelectorViewModel),
                typeof(DataLoggerGeneralPropertyPage));

        /// <summary>
        /// Lazy, so the fast logging service is resolved only when MinLogInterval is first read.
        /// </summary>
        private readonly ILazy<IFastLoggingFeatureLogicService> _fastLoggingFeatureLogicService;

        private IDataLogger _dataLogger;
        private IExpressionName _expressionName;

        public DataLoggerGeneralPropertyPage()
            : this(ServiceContainerCF.GetServiceLazy<IFastLoggingFeatureLogicService>())
        {
        }

        public DataLoggerGeneralPropertyPage(ILazy<IFastLoggingFeatureLogicService> fastLoggingFeatureLogicService)
        {
            InitializeComponent();

            _fastLoggingFeatureLogicService = fastLoggingFeatureLogicService;
        }

        public double MinLogInterval
        {
            get { return _fastLoggingFeatureLogicService.Value.GetMinLogInterval(null); }
        }

        public TimeSpan LogInterval
        {
            get { return (TimeSpan) GetValue(LogIntervalProperty); }
            set { SetValue(LogIntervalProperty, value); }
        }

        public NonCommittingDataSourceSelectorViewModel LogOnEventDataSourceSelectorViewModel
        {
            get { return (NonCommittingDataSourceSelectorViewModel)GetValue(LogOnEventDataSourceSelectorViewModelProperty); }
            private set { SetValue(LogOnEventDataSourceSelectorViewModelProperty, value); }
        }

        public override void Show(object propertyObject)
        {
            base.Show(propertyObject);

            // The interval option is checked first as the default. Any trigger value other than
            // LogWithInterval then switches the page to the event option.
            m_LogWithInterval.IsChecked = true;
            _dataLogger = propertyObject as IDataLogger;
            LogInterval = _dataLogger.LogInterval;

            if (_dataLogger.LogTrigger != LogTriggerType.LogWithInterval)
            {
                m_LogOnEvent.IsChecked = true;
            }

            var sourceObserver = new ActiveDesignerDataSourcesObserver();
            // The prompt text is passed as a delegate, so the view model reads it when it needs it
            // rather than receiving a fixed string.
            LogOnEventDataSourceSelectorViewModel = new NonCommittingDataSourceSelectorViewModel(sourceObserver, () => TextsIde.DataLoggerLogOnChangeOfValue);

            // The logger is both the only target and the primary target. The expression name is
            // set before the final call to
            // UpdateSelectedBindingSourceDescriptionFromPrimaryTarget, which runs last, once
            // targets and expression name are in place.
            IDataLogger[] dataLoggers = new IDataLogger[] { _dataLogger };
            _expressionName = _dataLogger.TriggerExpressionName;
            m_LogChangesOnly.IsChecked = _dataLogger.LogChangesOnly;
            object primaryTarget = _dataLogger;
            LogOnEventDataSourceSelectorViewModel.UpdateTargets(dataLoggers, primaryTarget);
            LogOnEventDataSourceSelectorViewModel.ExpressionName = _expressionName.ExpressionName;

            // The row limit is edited as text; Validate and Apply convert it back to Int32.
            m_NumberOfRows.Text = _dataLogger.MaxNumberOfLogItems.ToString();

            LogOnEventDataSourceSelectorViewModel.UpdateSelectedBindingSourceDescriptionFromPrimaryTarget();
        }

        public override void Apply()
        {
            base.Apply();
            // The interval is written in both trigger modes, so an event-triggered logger keeps
            // the last interval entered.
            _dataLogger.LogInterval = LogInterval;

            if (m_LogWithInterval.IsChecked == true)
            {
                // Interval mode clears the trigger object and trigger expression name, so no event
                // source is kept on the logger.
                _dataLogger.LogTrigger = LogTriggerType.LogWithInterval;
                _dataLogger.TriggerObject = null;
                _dataLogger.TriggerExpressionName = null;
            }
            else
            {
                _dataLogger.LogTrigger = LogTriggerType.LogOnEvent;
                // With no binding source selected the trigger object is cleared.
                _dataLogger.TriggerObject = LogOnEventDataSourceSelectorViewModel.SelectedIBindingSourceDescription?.FullName;
                // The expression name object loaded in Show is changed in place and then assigned
                // back to the logger.
                _expressionName.ExpressionName = LogOnEventDataSourceSelectorViewModel.ExpressionName;
                _dataLogger.TriggerExpressionName = _expressionName;
            }

            _dataLogger.LogChangesOnly = m_LogChangesOnly.IsChecked.Value;
            // Digit filtering still lets through empty text or values beyond Int32, such as
            // "3000000000", and Convert.ToInt32 throws on both; Validate tests the same text
            // first.
            _dataLogger.MaxNumberOfLogItems = Convert.ToInt32(m_NumberOfRows.Text);
        }

        public override bool Validate()
        {
            return ValidateTextBox(m_NumberOfRows);
        }

        private bool ValidateTextBox(TextBox control)
        {
            // On failure the text is selected and focused so the user can retype it at once.
            if (!CanConvertString<Int32>(control.Text))
            {
                control.SelectAll();
                control.Focus();

                return false;
            }

            return true;
        }

        private void OnTextBoxGotFocus(object sender, RoutedEventArgs e)
        {
            SelectAllText(sender);
        }

        private void OnTextBoxPreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Marking the event handled discards the typed text, so a minus sign, decimal point or
            // space is blocked and only the digits 0-9 reach the box.
            e.Handled = !IsNumeric(e.Text);
        }

        private static bool IsNumeric(string expression)
        {
            // The star quantifier means an empty string also matches.
            const string decimalValidationRegularExpression = @"^[0-9]*$";

            return Regex.IsMatch(expression, decimalValidationRegularExpression);
        }

        protected override void Dispose(bool disposing)
        {
            // The base page is disposed first, then the selector view model created in Show, if
            // there is one.
            base.Dispose(disposing);
            if (disposing)
            {
                if (LogOnEventDataSourceSelectorViewModel != null)
                {
                    LogOnEventDataSourceSelectorViewModel.Dispose();
                }
            }
        }
    }
}
