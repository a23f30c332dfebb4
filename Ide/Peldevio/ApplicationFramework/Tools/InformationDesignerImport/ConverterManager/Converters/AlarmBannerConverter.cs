/*
 * Turns an imported GrAlarmBanner element into an AlarmViewerFX set up as a one-row banner with no
 * headers or buttons. The size comes from a font node in the element's XML, and the screen-wide
 * default is used whenever that node is missing or cannot be parsed. SetAdditionalProperties reads
 * the filter, sorting, column, button and script-association options from the XML and applies them
 * to the viewer. It then subscribes to the viewer's SizeChanged event so that row height and
 * column widths are worked out again once real layout sizes exist. Each subscribed viewer is kept
 * in a list so that Dispose can unsubscribe it. AdjustScaling is shared by both passes: the import
 * pass measures text with the font read from the XML, and the resize pass measures it with the
 * viewer's own font.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Xml;
using Core.Api.Service;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Controls.Alarm;
using Peldevio.ApplicationFramework.Controls.Logic;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.Alarm;
using Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters.Helpers;
using BevelStyle = Peldevio.ApplicationFramework.Interfaces.BevelStyle;
using FontStyle = System.Windows.FontStyle;

namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters
{
    /// <summary>
    /// Registered for the GrAlarmBanner element name; ConvertedControl is always the AlarmViewerFX
    /// built by CreateControl, which the AlarmViewer property relies on when it casts.
    /// </summary>
    [ElementConverter("GrAlarmBanner")]
    public class AlarmBannerConverter : GraphicsControlConverter
    {
        private const int ColumnHeaderHeightXml = 5;
        private const int GroupsPerPageDestination = 1;
        private const int GroupsPerPageSource = 1;
        private const string DisplayStateMappingName = "DisplayState";
        private const string ActiveTimeMappingName = "ActiveTime";
        /// <summary>
        /// Resolved only when the pass-variables option is on, to find the screen whose script text
        /// receives the association handler.
        /// </summary>
        private readonly ILazy<IProjectItemFinder> projectItemFinder;

        /// <summary>
        /// Resolves the project item finder lazily from the service container, so nothing is looked
        /// up until SetDefaultAssociations needs it.
        /// </summary>
        public AlarmBannerConverter()
            : this(ServiceContainerCF.GetServiceLazy<IProjectItemFinder>())
        {
        }

        /// <summary>
        /// Viewers whose SizeChanged handler is still attached; each viewer is stored at most once,
        /// and Dispose walks this list to detach the handler.
        /// </summary>
        private readonly List<AlarmViewerFX> queuedAlarmViewers = new List<AlarmViewerFX>();

        public AlarmBannerConverter(ILazy<IProjectItemFinder> projectItemFinder)
        {
            this.projectItemFinder = projectItemFinder;
        }

        /// <summary>
        /// A direct cast, so it throws if ConvertedControl is not an AlarmViewerFX.
        /// </summary>
        protected virtual AlarmViewerFX AlarmViewer
        {
            get { return (AlarmViewerFX)ConvertedControl; }
        }

        /// <summary>
        /// Looked up again by its global reference name on every access; only GroupNames uses it,
        /// when no single group is configured.
        /// </summary>
        private IAlarmServer AlarmServer
        {
            get { return GlobalReferenceService.GetObject<IAlarmServer>(AlarmBannerXML.AlarmBannerStrScroll); }
        }

        /// <summary>
        /// Spans the screen width less one default height, and is one default height tall; for
        /// example, a screen width of 800 and a DefaultYSize of 30 give (770, 30).
        /// </summary>
        private Point defaultSize
        {
            get { return new Point(ConverterApiService.CurrentScreenEditor.ScreenWidth - AlarmBannerConstants.DefaultYSize, AlarmBannerConstants.DefaultYSize); }
        }

        /// <summary>
        /// Returns either the one configured group, translated to its project name, or every group
        /// the alarm server defines; this list feeds the alarm filter.
        /// </summary>
        private IEnumerable<string> GroupNames
        {
            get
            {
                if (hasAlarmGroups)
                {
                    return new[] { this.GetGroupNameXML(AlarmBannerXML.AlarmBannerGrpFieldcboGroup) };
                }
                return AlarmServer.AlarmGroups.Select(ag => ag.Name);
            }
        }

        private bool hasAlarmGroups
        {
            // Counts as set only when the default-language text of the group combo is non-blank,
            // so whitespace alone means all groups.
            get { return !String.IsNullOrWhiteSpace(GetDefaultStringFromMultiLanguage(AlarmBannerXML.AlarmBannerGrpFieldcboGroup)); }
        }

        protected override UIElement CreateControl()
        {
            // Builds a bare viewer; every banner-specific setting is applied later by
            // SetAdditionalProperties.
            return new AlarmViewerFX(null, new AlarmViewerViewModel(50), null);
        }

        protected override System.Windows.Media.Color GetColorFX(string colorXmlTag)
        {
            // Every color tag maps to black, whatever the XML holds.
            return Colors.Black;
        }

        protected override void Dispose(bool disposing)
        {
            // There may be alarmviewer(s) which are still waiting to be configured because the alarmview hasn't been rendered yet. Since we're
            // going to be disposed anyways, unsubscribe from the SizeChanged event of these alarmviewers to avoid a memory leak.
            foreach (var alarmViewer in this.queuedAlarmViewers)
            {
                if (alarmViewer != null)
                {
                    alarmViewer.SizeChanged -= this.HandleAlarmViewerSizeChanged;
                }
            }

            this.queuedAlarmViewers.Clear();

            base.Dispose(disposing);
        }

        /// <summary>
        /// Returns the width and height saved in the font node, plus the bevel width on both axes
        /// when a bevel is set; for example, 300 and 40 with a bevel become 300+DefaultBevelWidth
        /// and 40+DefaultBevelWidth.
        /// </summary>
        protected override Point GetSize(UIElement control)
        {
            var size = new Point();

            XmlNode xmlFontNode = XmlNode.SelectSingleNode(AlarmBannerXML.AlarmBannerGridGroupItemName);

            try
            {
                if (xmlFontNode != null)
                {
                    // The saved value is expected to hold a font part and a size part split by
                    // FontDelimiter, with width and height split by FontColorDelimiter. A missing
                    // part or a bad number throws and falls into the default size below.
                    var settings = xmlFontNode.LastChild.Value.Split(FontDelimiter)[1].Split(FontColorDelimiter);
                    // Turned off before parsing, so it stays off even when the numbers fail to
                    // parse and the default size is used.
                    this.AlarmViewer.RowHeightAutosize = false;
                    size.X = double.Parse(settings[0]);
                    size.Y = double.Parse(settings[1]);
                }
                else
                {
                    this.LogDefaultSizeWarning();
                    // This early return skips the bevel adjustment, so the default size never
                    // includes a bevel.
                    return this.defaultSize;
                }

                // The bevel check sits inside the try block, so a failure while reading the bevel
                // style also falls back to the default size.
                if (ConversionHelper.GetBevelStyle(this.GetValue(AlarmBannerXML.AlarmBannerGridFieldBevelStyle, true)) !=
                    BevelStyle.None)
                {
                    size.X += AlarmBannerConstants.DefaultBevelWidth;
                    size.Y += AlarmBannerConstants.DefaultBevelWidth;
                }
            }
            catch (Exception)
            {
                this.LogDefaultSizeWarning();
                size = this.defaultSize;
            }

            return size;
        }

        protected override void SetAdditionalProperties(UIElement control)
        {
            // The font is set first so that column measuring in SetColumns and the later resize
            // pass work with the imported font.
            this.SetFont(control);
            this.AlarmViewer.MaximumAlarmViewerRows = 1;

            this.SetAlarmFilter();
            this.SetSorting();

            this.SetColumns();

            // Together with MaximumAlarmViewerRows above, this limits the banner to a single alarm
            // row.
            this.AlarmViewer.AlarmEventFilter.MaximumAlarmRows = 1;
            this.SetViewerButtons();
            this.AlarmViewer.HorizontalScrollbarVisibility = ScrollBarVisibility.Disabled;
            this.SetDefaultAssociations();
            // Subscribes last, after the columns are in place, so the first layout pass rescales
            // the configured columns.
            this.QueueAlarmViewerForFontSizeChanges(this.AlarmViewer);

            base.SetAdditionalProperties(control);
        }

        /// <summary>
        /// Maps the imported group name to its project name; when the name has no mapping,
        /// TryGetValue leaves pvxName null and the imported name is returned unchanged.
        /// </summary>
        private string GetGroupNameXML(string xml)
        {
            var groupName = GetDefaultStringFromMultiLanguage(xml);

            string pvxName;
            this.ConverterManager.ConverterRepository.ValidAlarmGroupNames.TryGetValue(groupName, out pvxName);
            return pvxName ?? groupName;
        }

        private void SetDefaultAssociations()
        {
            // Runs only when the pass-variables option is on; otherwise the viewer gets no
            // association handler.
            if (this.GetValueAsBool(AlarmBannerXML.AlarmBannerPassVariablesPassVariables))
            {
                var scriptEventService = this.ConverterApiService.CurrentDesignerHost.GetService<IScriptEventService>();

                string handlerName = this.AlarmViewer.Name + AlarmBannerXML.AlarmBannerDefaultAssociationHandlerName;
                string eventName = this.AlarmViewer.Name +
                                   AlarmBannerXML.AlarmBannerHandlerAlarmAssociatedEventAlarmAssociated;
                // First throws if no screen designer document has the viewer's owner screen name,
                // which stops the conversion of this element.
                var screenGroup =
                    this.projectItemFinder.Value.GetProjectItems(
                        Type.GetType(Peldevio.ApplicationFramework.Common.TagConstants.ScreenDesignerTypeName)).First(
                        screengroup => screengroup.DesignerDocument !=
                                       null &&
                                       screengroup.DesignerDocument.Name ==
                                       this.AlarmViewer.ScreenOwnerName);
                var scriptHelper =
                    new ScriptHelper(this.AlarmViewer.ScreenOwnerName,
                        screenGroup.DesignerDocument.ScriptText);

                // The handler is added to a copy of the script text held by ScriptHelper; the
                // screen's script only changes when ScriptText is written back at the end of this
                // block.
                scriptHelper.AddEventHandler(
                    scriptEventService.GetEventDescriptor(this.AlarmViewer,
                        AlarmBannerXML.AlarmBannerHandlerAlarmAssociatedEventType),
                    eventName, handlerName);
                scriptEventService.HookupEvent(this.AlarmViewer,
                    AlarmBannerXML.AlarmBannerHandlerAlarmAssociatedEventType, eventName);
                screenGroup.DesignerDocument.ScriptText = scriptHelper.ScriptText;
            }
        }

        private void QueueAlarmViewerForFontSizeChanges(AlarmViewerFX alarmViewer)
        {
            // Attaches the handler on every call, while the list below still holds each viewer
            // only once.
            alarmViewer.SizeChanged += this.HandleAlarmViewerSizeChanged;

            if (!this.queuedAlarmViewers.Contains(alarmViewer))
            {
                this.queuedAlarmViewers.Add(alarmViewer);
            }
        }

        /// <summary>
        /// Runs on every size change, not only the first, so row height and column widths follow
        /// the current actual size; columns are measured with the viewer's own font.
        /// </summary>
        private void HandleAlarmViewerSizeChanged(object sender, SizeChangedEventArgs e)
        {
            var alarmViewer = (AlarmViewerFX)sender;

            var visibleColumns = alarmViewer.VisibleColumns.ToList();

            // Note:    The value needs to be decreased because otherwise a vertical scrollbar is shown and makes the alarmviewer too wide.
            alarmViewer.RowHeight = (int)alarmViewer.ActualHeight - 3;
            alarmViewer.VisibleColumns = visibleColumns.ToArray();
            this.AdjustScaling(alarmViewer, visibleColumns, this.GetFormattedText);
        }

        /// <summary>
        /// If possible, adjusts the width of the columns based on columnsizes available, and that sum up to a value smaller than
        /// the width of the AlarmViewer
        /// </summary>
        /// <param name="alarmViewer">AlarmViewer to be scaled</param>
        /// <param name="visibleColumns">Columns that are currently visible</param>
        /// <param name="getSize">Method to use for calculating what size a column should have.</param>
        private void AdjustScaling(AlarmViewerFX alarmViewer, List<IColumnInfo> visibleColumns, Func<string, UIElement, Size> getSize)
        {
            // Collects the date and time columns that receive measured widths; every other visible
            // column shares whatever width is left.
            var configuredColumns = new List<IColumnInfo>();

            // Get the column to display the Date with, and the colum to display the time with; make them fit the text in the current font
            IColumnInfo colDate;
            if ((colDate = FindColumn(visibleColumns, AlarmBannerXML.AlarmBannerPreviewDateColumn)) != null)
            {
                // Measures the pattern strings themselves, for example "M/d/yyyy h:mm tt" in
                // en-US, not a formatted date, so the width depends on the pattern length in the
                // current culture.
                var widthMaxDate = getSize((CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern + AlarmBannerXML.AlarmBannerSpace) + CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern, alarmViewer);
                colDate.ColumnWidth = (int)widthMaxDate.Width;
                configuredColumns.Add(colDate);
            }
            
            IColumnInfo colTime;
            if ((colTime = FindColumn(visibleColumns, AlarmBannerXML.AlarmBannerPreviewTimeColumn)) != null)
            {
                // The time column is sized to fit the longest alarm state text, measured in the
                // given font.
                var widthMaxTime = getSize(this.GetMaxStateText(), alarmViewer);
                colTime.ColumnWidth = (int)widthMaxTime.Width;
                configuredColumns.Add(colTime);
            }

            // Get the width of the AlarmViewer, minus a few pixels for scrollbar and border
            var totalWidthRequiredForConfiguredColumns = alarmViewer.Width - 25;

            // Starts from one default column width as a reserve before adding the measured widths;
            // that reserve later goes to the last column through extraSpace.
            double totalWidthRequiredByConfiguredColumns = AlarmBannerConstants.DefaultColumnWidth;
            configuredColumns.ForEach(ch => totalWidthRequiredByConfiguredColumns += ch.ColumnWidth);
            // Worked example with a viewer Width of 625, a date width of 120, a time width of 80,
            // a DefaultColumnWidth of 100 and 5 visible columns: 600 available minus 300 required,
            // split over 3 columns, gives 100 each.
            var columnWidthForRemainingColumns = (int)((totalWidthRequiredForConfiguredColumns - totalWidthRequiredByConfiguredColumns) / (visibleColumns.Count - configuredColumns.Count));

            // When no width is left over, the other columns keep their current widths.
            if (columnWidthForRemainingColumns > 0)
            {
                foreach (var column in visibleColumns)
                {
                    if (FindColumn(configuredColumns, column.MappingName) == null)
                    {
                        column.ColumnWidth = columnWidthForRemainingColumns;
                    }
                }
            }

            if (visibleColumns.Count > 0)
            {
                var totalWidthOfVisibleColumns = 0;
                visibleColumns.ForEach(ch => totalWidthOfVisibleColumns += (int)ch.ColumnWidth);
                var lastColumn = visibleColumns[visibleColumns.Count - 1];

                // Continuing the example: the columns sum to 500, so the last column gains 100 and
                // the total matches the 600 available; with oversized columns, extraSpace is
                // negative and shrinks the last column instead.
                var extraSpace = totalWidthRequiredForConfiguredColumns - totalWidthOfVisibleColumns;
                lastColumn.ColumnWidth += extraSpace;

                // Set a minimum value of AlarmBannerDefaultColumnWidth to the last column (Alarm Text)
                if (lastColumn.ColumnWidth < AlarmBannerConstants.DefaultColumnWidth)
                {
                    // This minimum can push the total past the viewer's width when the other
                    // columns already fill it.
                    lastColumn.ColumnWidth = AlarmBannerConstants.DefaultColumnWidth;
                }
            }
        }

        /// <summary>
        /// Works on a copy of the visible columns and assigns the copy back only after the widths
        /// are scaled with the XML font.
        /// </summary>
        private void SetColumns()
        {
            var visibleColumns = new List<IColumnInfo>(this.AlarmViewer.VisibleColumns);
            var removeStateColumn = (GetValueAsBool(AlarmBannerXML.AlarmBannerOtherOptionsCheckBoxShowState) == false);
            var removeActiveTimeColumn = (GetValueAsBool(AlarmBannerXML.AlarmBannerOtherOptionsCheckBoxShowActiveTime) == false);

            // The state column is dropped only when both the state and active-time options are
            // off; if either is on, it stays.
            if (removeStateColumn == true && removeActiveTimeColumn == true)
            {
                this.RemoveStateColumn(visibleColumns);
            }

            this.AdjustScaling(this.AlarmViewer, visibleColumns, this.GetFormattedTextFX);

            this.AlarmViewer.VisibleColumns = visibleColumns.ToArray();
        }

        private void RemoveStateColumn(List<IColumnInfo> visibleColumns)
        {
            // SingleOrDefault throws if two columns share the display-state mapping name; if none
            // matches, Remove gets null and the list is left unchanged.
            visibleColumns.Remove(visibleColumns.SingleOrDefault(c => c.MappingName.Equals(AlarmBannerXML.AlarmBannerPreviewDisplayStateColumn)));
        }

        /* Moving on from the old code, now will loop through the emums and get the longest for its length. */
        private string GetMaxStateText()
        {
            // Compares length in characters, not rendered width; on a tie, the state listed first
            // in AlarmState is kept.
            var largestString = string.Empty;
            var states = (AlarmState[])Enum.GetValues(typeof(AlarmState));

            for (int index = 0; index < states.Length; index++)
            {
                var text = Peldevio.ApplicationFramework.Tools.Alarm.AlarmEventLight.GetStateDisplayText(states[index]);
                if (text.Length > largestString.Length)
                {
                    largestString = text;
                }
            }

            return largestString;
        }

        private void LogDefaultSizeWarning()
        {
            // The warning names the element by its display name and its designer name, so the user
            // can find the banner that got the default size.
            this.ConverterManager.ImportLogger.LogWarning(String.Format(TextsIde.InformationDesignerImportCouldNotResolveAlarmBannerSize, ElementHelper.GetDisplayName(this.ConvertedObject), ElementHelper.GetDesignerName(this.ConvertedObject)));
        }

        /// <summary>
        /// Measures with the viewer's current font; the height returned is the font size rather
        /// than the measured text height, and a control that is not an AlarmViewerFX gives a zero
        /// size.
        /// </summary>
        private Size GetFormattedText(string text, UIElement control)
        {
            var size = new Size();
            var alarmViewer = control as AlarmViewerFX;

            if (alarmViewer != null)
            {
                var ft = new FormattedText(text, CultureInfo.CurrentCulture, FlowDirection.LeftToRight,
                    new Typeface(alarmViewer.FontFamily, alarmViewer.FontStyle, alarmViewer.FontWeight,
                        FontStretches.Normal), alarmViewer.FontSize, Brushes.Black, new NumberSubstitution(), 1.0);
                size = new Size(ft.Width, alarmViewer.FontSize);
            }

            return size;
        }

        private Size GetFormattedTextFX(string text, UIElement control)
        {
            // Uses the font found for the control rather than the viewer's properties; if no font
            // is found, the size is zero and the measured columns get zero width.
            var font = this.FindFont(control);
            var size = new Size();
            if (font != null)
            {
                var ft = new FormattedText(text, CultureInfo.CurrentCulture, FlowDirection.LeftToRight, new Typeface(font.Font, (font.Italic ? FontStyles.Italic : FontStyles.Normal), (font.Bold ? FontWeights.Bold : FontWeights.Normal), FontStretches.Normal), font.FontSize, Brushes.Black, new NumberSubstitution(), 1.0);
                size = new Size(ft.Width, font.FontSize);
            }
            return size;
        }
        
        private void SetAlarmFilter()
        {
            // When the XML option is set, both acknowledged and inactive alarms are hidden, while
            // active and normal alarms always show.
            bool showAcknowledgedAlarms = !this.GetValueAsBool(AlarmBannerXML.AlarmBannerFilteringShowRtn);
            this.AlarmViewer.AlarmEventFilter.SetAlarmFilter(
                showActiveAlarms: true,
                showAcknowledgedAlarms: showAcknowledgedAlarms,
                showInctiveAlarms: showAcknowledgedAlarms,
                showNormalAlarms: true,
                alarmGroupsToShow: this.GroupNames.ToList());
        }

        private void SetSorting()
        {
            // With sorting on, the dynamic option picks descending and otherwise ascending; with
            // sorting off, the order is descending.
            if (this.GetValueAsBool(AlarmBannerXML.AlarmBannerSortingChkSortList))
            {
                this.AlarmViewer.SortDirection = this.GetValueAsBool(AlarmBannerXML.AlarmBannerSortingCboSortingSortingDynamically)
                    ? ListSortDirection.Descending
                    : ListSortDirection.Ascending;
            }
            else
            {
                this.AlarmViewer.SortDirection = ListSortDirection.Descending;
            }
        }

        /// <summary>
        /// Hides every button, the summary row, the column headers and the context menus, so only
        /// the single alarm row is shown.
        /// </summary>
        private void SetViewerButtons()
        {
            this.AlarmViewer.AcknowledgeAllButtonIsVisible = false;
            this.AlarmViewer.PauseButtonIsVisible = false;
            this.AlarmViewer.ClearButtonIsVisible = false;
            this.AlarmViewer.SummaryRowVisible = false;
            this.AlarmViewer.AcknowledgeVisibleButtonIsVisible = false;
            this.AlarmViewer.ColumnHeadersVisible = false;
            this.AlarmViewer.AcknowledgeSelectedButtonIsVisible = false;
            this.AlarmViewer.ClearVisibleButtonIsVisible = false;
            this.AlarmViewer.ContextMenusEnabled = false;
            this.AlarmViewer.FilterButtonIsVisible = false;
            this.AlarmViewer.InfoButtonIsVisible = false;
        }

        private IColumnInfo FindColumn(List<IColumnInfo> columnInfos, string mappingName)
        {
            // Added ToLower to match a mapping name that has different caracters types. (i.e alarm Group vs AlarmGroup)
            string lowerMappingName = mappingName.ToLower();
            // Compares case-insensitively through ToLower, which uses the current culture, and
            // returns the first column that matches, or null.
            return columnInfos.FirstOrDefault(ch => ch.MappingName.ToLower() == lowerMappingName);
        }
    }
}
