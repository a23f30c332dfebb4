/*
 * A WPF window that lists the alarm items of an AlarmItemsViewModel and lets the user filter,
 * sort, select, enable and disable them, writing each enable toggle to an audit trail. The
 * constructor takes the viewer template from the view model, subscribes to the view model's
 * changes, sets up a debounce timer for the filter box, applies a style, then sizes and centres
 * the window on the screen that holds the template viewer. Column widths are measured from text in
 * the summary label's font and exposed as properties, and PropertyChanged is raised for
 * TextColumnWidth and ToggleEnabledButtonCaption when their inputs change. Closing the window
 * detaches the handlers and disposes the view model.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Threading;
using Core.Api.Service;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Common.Converters;
using Peldevio.ApplicationFramework.Common.Graphics;
using Peldevio.ApplicationFramework.Common.Graphics.Controls;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;
using Rectangle = System.Drawing.Rectangle;
using Size = System.Drawing.Size;

namespace Peldevio.ApplicationFramework.Controls.Alarm
{
    public partial class AlarmItemViewerPopupFx : Window, INotifyPropertyChanged
    {
        #region private fields

        /// <summary>
        /// Debounce timer for the filter box: it is restarted on each keystroke and stops itself on
        /// its first tick, so it works as a one-shot 100 ms delay.
        /// </summary>
        private readonly DispatcherTimer _timer;
        /// <summary>
        /// Both services are lazy, so they are only resolved when .Value is first read.
        /// </summary>
        private readonly ILazy<IAuditTrailService> _auditTrailService;
        private readonly ILazy<INativeAPI> _nativeApi;

        private AlarmItemsViewModel _viewModel;
        private AlarmViewerFX _templateViewer;

        #endregion

        /// <summary>
        /// Resolves both services lazily from ServiceContainerCF and passes them to the main
        /// constructor.
        /// </summary>
        public AlarmItemViewerPopupFx(AlarmItemsViewModel viewModel) : this(viewModel, ServiceContainerCF.GetServiceLazy<IAuditTrailService>(), ServiceContainerCF.GetServiceLazy<INativeAPI>())
        {
        }

        /// <summary>
        /// The order matters: TemplateViewer must be set before PositionWindow, and PositionWindow
        /// also needs m_ButtonStackPanel and m_SummaryTextLabel, which exist only after
        /// InitializeComponent. The cast throws if ViewerTemplate is not an AlarmViewerFX.
        /// </summary>
        public AlarmItemViewerPopupFx(AlarmItemsViewModel viewModel, ILazy<IAuditTrailService> auditTrailService, ILazy<INativeAPI> nativeApi)
        {
            _nativeApi = nativeApi;

            _auditTrailService = auditTrailService;

            ViewModel = viewModel;
            TemplateViewer = (AlarmViewerFX)ViewModel.ViewerTemplate;

            ViewModel.PropertyChanged += ViewModelOnPropertyChanged;

            _timer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(100), IsEnabled = false };
            _timer.Tick += TimerTick;

            InitializeComponent();

            SetStyle();

            PositionWindow();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public AlarmItemsViewModel ViewModel
        {
            get => _viewModel;
            private set => _viewModel = value;
        }

        public AlarmViewerFX TemplateViewer
        {
            get => _templateViewer;
            private set => _templateViewer = value;
        }

        /// <summary>
        /// The caption names the action the button will perform. If every selected item is
        /// disabled, it offers enabling; otherwise it offers disabling. Because All is true on an
        /// empty selection, having nothing selected also shows the enable caption.
        /// </summary>
        public string ToggleEnabledButtonCaption => AreAllSelectedItemsDisabled() ? TextsCF.AlarmItemViewer_ToggleSelectedAlarmToEnabled : TextsCF.AlarmItemViewer_ToggleSelectedAlarmToDisabled;

        /// <summary>
        /// Applies the filter once, 100 ms after the last keystroke; stopping first keeps the tick
        /// from repeating.
        /// </summary>
        private void TimerTick(object sender, EventArgs e)
        {
            _timer.Stop();
            ViewModel.FilterString = m_FilterTextBox.Text;
        }

        private void ViewModelOnPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            // Only TextColumnWidth is re-announced when the filter changes; the other width
            // properties are not refreshed here.
            if (propertyChangedEventArgs.PropertyName == "AlarmFilter")
            {
                PropertyChanged.Fire(this, new PropertyChangedEventArgs("TextColumnWidth"));
            }
        }

        /// <summary>
        /// The caption depends on the selection, so it is re-announced on every selection change.
        /// </summary>
        private void ListView_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            PropertyChanged.Fire(this, new PropertyChangedEventArgs("ToggleEnabledButtonCaption"));
        }

        private void FilterString_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Stop followed by Start restarts the interval, so typing "abc" quickly gives one
            // filter update, 100 ms after the "c".
            _timer.Stop();
            _timer.Start();
        }

        private void m_FilterTextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            ShowOnScreenKeyboard(keyboard => keyboard.ShowFullKeyboard(KeyboardScreenPosition, false));
        }

        /// <summary>
        /// The window's top-left corner in screen coordinates, paired with Width and Height
        /// truncated to whole numbers.
        /// </summary>
        private Rectangle KeyboardScreenPosition
        {
            get
            {
                var windowLocation = PointToScreen(new Point(0.0d, 0.0d));
                var windowSize = new Size((int)Width, (int)Height);
                return new Rectangle((int)windowLocation.X, (int)windowLocation.Y, windowSize.Width, windowSize.Height);
            }
        }

        private void m_FilterTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            ShowOnScreenKeyboard(keyboard => keyboard.HideKeyboard());
        }

        /// <summary>
        /// Does nothing when KeyboardHelperFactory provides no helper, so focus changes work
        /// without an on-screen keyboard.
        /// </summary>
        private static void ShowOnScreenKeyboard(Action<IKeyboardHelper> action)
        {
            var keyboardHelper = KeyboardHelperFactory.KeyboardHelper;

            if (keyboardHelper != null)
            {
                action(keyboardHelper);
            }
        }

        /// <summary>
        /// Uses the screen that contains the template viewer's top-left corner. If the viewer is
        /// not attached to a presentation source, it falls back to (0,0), which selects the screen
        /// at the origin. The row height passed on is the measured height of "XXX" plus 33.
        /// </summary>
        private void PositionWindow()
        {
            var templateViewerLocation = new Point(0.0d, 0.0d);
            // PointToScreen throws on a visual that has no PresentationSource, so the check must
            // come before the call.
            if (PresentationSource.FromVisual(TemplateViewer) != null)
            {
                templateViewerLocation = TemplateViewer.PointToScreen(templateViewerLocation);
            }

            var positionScreen = System.Windows.Forms.Screen.FromPoint(new System.Drawing.Point((int)templateViewerLocation.X, (int)templateViewerLocation.Y));

            var windowSize = AlarmItemViewerPopup.CalculateInitialWindowSize(
                    new Size((int)TemplateViewer.Width, (int)TemplateViewer.Height),
                    ((IAlarmViewerGUI)TemplateViewer).ButtonPosition,
                    new Size((int)TemplateViewer.ButtonWidth, (int)TemplateViewer.ButtonHeight),
                    TemplateViewer.ButtonMargin,
                    2 * TemplateViewer.ButtonMargin,
                    m_ButtonStackPanel.Children.Count,
                    ((int)MeasureTextSize("XXX").Height) + 33,
                    (int)EnabledTimeColumnWidth,
                    positionScreen.Bounds.Size);

            // The computed size is the client area, so the resize frame on both sides and the
            // caption bar height are added.
            Width = windowSize.Width + 2 * SystemParameters.ResizeFrameVerticalBorderWidth;
            Height = windowSize.Height + SystemParameters.ResizeFrameHorizontalBorderHeight + SystemParameters.CaptionHeight;

            // Centres the window within the screen bounds. For example, a screen at left 0 that is
            // 1920 wide and a window 800 wide give Left = 560.
            Left = positionScreen.Bounds.Left + (positionScreen.Bounds.Width - Width) / 2f;
            Top = positionScreen.Bounds.Top + (positionScreen.Bounds.Height - Height) / 2f;
        }

        private void SetStyle()
        {
            StyleHelper.SetStyleOnElement(this, StyleHelper.LoadStyleFromResourceBasedOnTerminalGroup(this, "AlarmItemViewer"));
        }

        /// <summary>
        /// Runs on Loaded because the native window handle that RemoveMinimizeButton changes is
        /// needed here.
        /// </summary>
        private void AlarmItemViewer_OnLoaded(object sender, RoutedEventArgs e)
        {
            RemoveMinimizeButton();
        }

        private void RemoveMinimizeButton()
        {
            var windowHandle = new WindowInteropHelper(this).Handle;
            // Reads the current window style, clears the WS_MINIMIZEBOX and WS_POPUP bits, and
            // writes the style back, leaving all other bits unchanged.
            _nativeApi.Value.SetWindowLong(windowHandle, Peldevio.ApplicationFramework.Interfaces.GWL_STYLE.GWL_STYLE, new IntPtr(_nativeApi.Value.GetWindowLong(windowHandle, Peldevio.ApplicationFramework.Interfaces.GWL_STYLE.GWL_STYLE).ToInt64() & ~(long)GwlStylesValues.WS_MINIMIZEBOX & ~(long)GwlStylesValues.WS_POPUP));
        }

        /// <summary>
        /// Detaching the handlers drops the window's links to the view model and timer. The window
        /// disposes the view model, so that instance cannot be reused after close.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            _timer.Tick -= TimerTick;

            ViewModel.PropertyChanged -= ViewModelOnPropertyChanged;
            ViewModel.Dispose();
        }

        /// <summary>
        /// Returns true for an empty selection, because All holds on no elements.
        /// </summary>
        private bool AreAllSelectedItemsDisabled()
        {
            return m_ListView.SelectedItems != null 
                && m_ListView.SelectedItems.Cast<AlarmItemWrapper>().All(x => !x.IsEnabledItem);
        }

        /// <summary>
        /// isEnabled is the target state. If every selected item is disabled, all are enabled; a
        /// mixed or all-enabled selection is disabled. The state is applied before the action is
        /// logged.
        /// </summary>
        private void BtnToggleEnabled_OnClick(object sender, RoutedEventArgs e)
        {
            var selectedAlarmItems = m_ListView.SelectedItems.Cast<AlarmItemWrapper>().ToList();
            var isEnabled = AreAllSelectedItemsDisabled();

            ViewModel.SetAlarmItemsEnableState(selectedAlarmItems, isEnabled);

            LogAction(BtnToggleEnabled.Name, e.RoutedEvent.Name, GenerateLogCaption(selectedAlarmItems, isEnabled));
        }

        /// <summary>
        /// Examples: 0 items gives "No Alarm Items". One enabled item named Pump1 gives "Set Items
        /// Mode to Enabled [Pump1]". Three items being disabled give "Set Items Mode to Disabled [3
        /// Alarms]".
        /// </summary>
        private static string GenerateLogCaption(IList<AlarmItemWrapper> selectedAlarmItems, bool isEnabled)
        {
            var setToValue = isEnabled ? "Enabled" : "Disabled";

            switch (selectedAlarmItems.Count)
            {
                case 0:
                    return "No Alarm Items";
                case 1:
                    return string.Format("Set Items Mode to {0} [{1}]", setToValue, selectedAlarmItems[0].Name);
                default:
                    return string.Format("Set Items Mode to {0} [{1} Alarms]", setToValue, selectedAlarmItems.Count);
            }
        }

        private void BtnSelectAll_OnClick(object sender, RoutedEventArgs e)
        {
            // Selects only the items that pass the current filter, not every alarm item.
            SetSelectedAlarmItem(ViewModel.FilteredAlarmItems);
        }

        private void BtnSelectCurrentGroups_OnClick(object sender, RoutedEventArgs e)
        {
            // The group set is built before SetSelectedAlarmItem clears the selection. The Where
            // below runs lazily after that clear, so reading SelectedItems inside it would see an
            // empty selection.
            var selectedAlarmGroups = new HashSet<IAlarmGroup>(m_ListView.SelectedItems.Cast<AlarmItemWrapper>().Select(x => x.AlarmGroup).Distinct());

            SetSelectedAlarmItem(ViewModel.FilteredAlarmItems.Where(x => selectedAlarmGroups.Contains(x.AlarmGroup)));
        }

        private void SetSelectedAlarmItem(IEnumerable<AlarmItemWrapper> itemsToSelect)
        {
            // Clearing first makes the selection equal exactly the given items; each Add raises
            // SelectionChanged, which refreshes the toggle caption.
            m_ListView.SelectedItems.Clear();
            foreach (var selected in itemsToSelect)
            {
                m_ListView.SelectedItems.Add(selected);
            }
        }

        private void BtnClose_OnClick(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void ChkIsEnabled_Click(object sender, RoutedEventArgs e)
        {
            // Ignores clicks whose DataContext is not an AlarmItemWrapper. Otherwise it logs the
            // item's IsEnabledItem value as the state set.
            var alarmItem = ((System.Windows.Controls.CheckBox)sender).DataContext as AlarmItemWrapper;
            if (alarmItem == null)
            {
                return;
            }

            LogAction("LstAlarms_Chk_IsEnabled", e.RoutedEvent.Name, GenerateLogCaption(new[] { alarmItem }, alarmItem.IsEnabledItem));
        }

        /// <summary>
        /// Logs the action.
        /// </summary>
        /// <param name="objectName">Name of the object.</param>
        /// <param name="actionName">Name of the action.</param>
        /// <param name="description">The description.</param>
        private void LogAction(string objectName, string actionName, string description)
        {
            // The description is what is checked to decide whether this action is logged at all.
            if (!_auditTrailService.Value.IsLogActionEnabled(description))
            {
                return;
            }
            // The description is passed both as the description and as the last argument, with
            // "Alarm Viewer" as the fixed argument between them.
            _auditTrailService.Value.LogAction(objectName, actionName, description, "Alarm Viewer", description);
        }

        /// <summary>
        /// Measures in the summary label's font at the window's current DPI and truncates both
        /// dimensions to whole numbers.
        /// </summary>
        private Size MeasureTextSize(string textToMeasure)
        {
            var formattedText = new FormattedText(
                textToMeasure,
                System.Globalization.CultureInfo.CurrentUICulture,
                FlowDirection.LeftToRight,
                new Typeface(m_SummaryTextLabel.FontFamily, m_SummaryTextLabel.FontStyle, m_SummaryTextLabel.FontWeight, m_SummaryTextLabel.FontStretch),
                m_SummaryTextLabel.FontSize,
                Brushes.Black,
                VisualTreeHelper.GetDpi(this).PixelsPerDip);

            return new Size((int)formattedText.Width, (int)formattedText.Height);
        }

        /// <summary>
        /// Gets cell column header view width required for the given cell text value. We use the given cell text value for width calculation because
        /// column width calculations by WPF make use of the widest cell value and not the longest e.g. "255 Aaaa" is wider than "Aaaa Aaaa" hence the
        /// width of "255 Aaaa" is used. This method helps with calculation of accurate width for columns.
        /// </summary>
        private int MeasureDesiredCellViewWidth(string cellTextToCalculateDesiredWidth)
        {
            // The trailing space and the template's ButtonMargin add padding, so the widest cell
            // text does not touch the column edge.
            var cellWidth = (int)MeasureTextSize(cellTextToCalculateDesiredWidth + " ").Width;

            return cellWidth + TemplateViewer.ButtonMargin;
        }

        /// <summary>
        /// Calculates the width to be used by the general column.
        /// </summary>
        private double CalculateGeneralColumnWidth(string columnHeaderPrefix, Func<AlarmItemWrapper, string> cellTextSelector)
        {
            // Delegates to the shared AlarmItemViewerPopup calculation and measures over
            // AllAlarmItems, so widths do not shrink when the filter hides rows.
            return AlarmItemViewerPopup.CalculateGeneralColumnWidth(MeasureDesiredCellViewWidth, columnHeaderPrefix, ViewModel.AllAlarmItems, cellTextSelector);
        }

        private double CalculateDateColumnWidth(string columnHeaderPrefix)
        {
            // Dates are formatted with the template viewer's DateTimePattern and the current
            // culture before they are measured.
            Func<DateTime, string> dateTimeFormatter = timestamp => (string)new DateTimeToStringWithDateTimePatternConverter().Convert(new object[] { timestamp, TemplateViewer.DateTimePattern }, typeof(string), null, System.Globalization.CultureInfo.CurrentCulture);

            return AlarmItemViewerPopup.CalculateDateColumnWidth(MeasureDesiredCellViewWidth, columnHeaderPrefix, dateTimeFormatter);
        }

        /// <summary>
        /// Every cell contributes empty text, so only the header text and padding decide this
        /// width.
        /// </summary>
        public double EnabledColumnWidth => CalculateGeneralColumnWidth(TextsCF.AlarmItemViewer_AlarmEnabledColumn, x => "");

        public double TextColumnWidth => CalculateGeneralColumnWidth(TextsCF.AlarmItemViewer_AlarmTextColumn, x => x.Text);

        public double NameColumnWidth => CalculateGeneralColumnWidth(TextsCF.AlarmItemViewer_AlarmNameColumn, x => x.DisplayName);

        public double GroupColumnWidth => CalculateGeneralColumnWidth(TextsCF.AlarmItemViewer_AlarmGroupColumn, x => x.GroupName);

        /// <summary>
        /// Also used by PositionWindow when computing the window's initial size.
        /// </summary>
        public double EnabledTimeColumnWidth => CalculateDateColumnWidth(TextsCF.AlarmItemViewer_AlarmEnabledTimeColumn);

        public double DisabledTimeColumnWidth => CalculateDateColumnWidth(TextsCF.AlarmItemViewer_AlarmDisabledTimeColumn);

        public System.Drawing.Brush CalculatedTextBoxBackground
        {
            get
            {
                // Takes the template viewer's foreground colour, falling back to ControlText, and
                // picks a contrasting background. A white foreground (255,255,255) gives
                // brightness 255, which is above 127, so the background is Black. A black
                // foreground gives 0, so the background is White.
                Color textBackgroundBrush = AlarmItemViewerPopup.BrushCfToColor(BrushConverterHelper.ConvertToBrushCF(TemplateViewer.Foreground), System.Drawing.SystemColors.ControlText).ConvertToFXColor();

                //Check if Black/White or White/Black terminal
                return IsNotWhite(textBackgroundBrush) ? System.Drawing.Brushes.Black : System.Drawing.Brushes.White;
            }
        }

        private static bool IsNotWhite(Color brushColor)
        {
            // Weighted perceived brightness. The weights sum to 1.0, so the result ranges from 0
            // to 255, and anything above 127 counts as bright.
            return (int)Math.Sqrt((double)brushColor.R * (double)brushColor.R * 0.241 + (double)brushColor.G * (double)brushColor.G * 0.691 + (double)brushColor.B * (double)brushColor.B * 0.068) > 127;
        }

        #region Data Grid Sorting Helpers

        /// <summary>
        /// Ignores clicks that do not come from a header and clicks on the padding header that
        /// fills the space after the last column.
        /// </summary>
        private void ListView_GridViewColumnHeader_OnClick(object sender, RoutedEventArgs e)
        {
            var column = e.OriginalSource as GridViewColumnHeader;
            if (column == null || column.Role == GridViewColumnHeaderRole.Padding)
            {
                return;
            }

            OnSort(column.Column);
        }

        private void OnSort(GridViewColumn column)
        {
            // Only columns with a DisplayMemberBinding can be sorted; template columns yield null,
            // and the click is then ignored.
            var columnBinding = column.DisplayMemberBinding as Binding;
            var sortBy = columnBinding == null ? null : GetSortPropertyName(columnBinding);

            OnSort(sortBy);
        }

        private static string GetSortPropertyName(Binding columnBinding)
        {
            // For an indexed path such as "(0)", the sort name is taken from the PropertyInfo
            // parameter; a non-PropertyInfo parameter gives null, and no sort happens.
            if (columnBinding.Path.PathParameters.Count > 0)
            {
                var propertyInfo = columnBinding.Path.PathParameters[0] as PropertyInfo;
                return propertyInfo == null ? null : propertyInfo.Name;
            }

            return columnBinding.Path.Path;
        }

        private void OnSort(string sortBy)
        {
            if (string.IsNullOrEmpty(sortBy))
            {
                return;
            }

            // Clicking the current sort column flips the direction. Clicking another column
            // changes only the property and keeps the existing direction.
            if (sortBy == ViewModel.SortPropertyName)
            {
                ViewModel.SortDirection = ViewModel.SortDirection == ListSortDirection.Ascending ? ListSortDirection.Descending : ListSortDirection.Ascending;
            }
            else
            {
                ViewModel.SortPropertyName = sortBy;
            }
        }

        #endregion
    }
}
