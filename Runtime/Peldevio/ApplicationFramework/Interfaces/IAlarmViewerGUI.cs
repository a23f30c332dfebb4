using System;
using System.ComponentModel;
using Peldevio.ApplicationFramework.Interfaces.Events;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Sets which buttons the viewer shows and which columns it lists, and takes the same commands
    /// as the adapter.
    /// </summary>
    public interface IAlarmViewerGUI
    {
        Position ButtonPosition { get; set; }

        bool AcknowledgeSelectedButtonIsVisible { get; set; }

        bool AcknowledgeAllButtonIsVisible { get; set; }

        bool AcknowledgeVisibleButtonIsVisible { get; set; }

        bool ClearButtonIsVisible { get; set; }

        bool ClearVisibleButtonIsVisible { get; set; }

        bool SearchButtonIsVisible { get; set; }

        bool FilterButtonIsVisible { get; set; }

        bool InfoButtonIsVisible { get; set; }

        bool PauseButtonIsVisible { get; set; }

        bool ToggleIsEnabledButtonIsVisible { get; set; }

        bool ManageButtonIsVisible { get; set; }

        bool ColumnHeadersVisible { get; set; }

        bool SummaryRowVisible { get; set; }

        /// <summary>
        /// Returns a array with all of the possible columns of the AlarmViewer and if every column isVisible
        /// </summary>
        IColumnInfo[] AvailableColumns { get; set; }

        /// <summary>
        /// Returns a array with all the visible columns in the AlarmViewer
        /// </summary>
        IColumnInfo[] VisibleColumns { get; set; }

        string SortColumn { get; set; }

        ListSortDirection SortDirection { get; set; }

        IAlarmEventFilter AlarmEventFilter { get; set; }

        bool ContextMenusEnabled { get; set; }

        string ServerAddress { get; set; }

        /// <summary>
        /// MaximumAlarmViewerRows caps how many rows the viewer lists.
        /// </summary>
        int MaximumAlarmViewerRows { get; set; }

        void AcknowledgeAll();

        /// <summary>
        /// Acknowledges the alarms shown in the viewer's rows.
        /// </summary>
        void AcknowledgeVisible();

        void AcknowledgeSelected();

        void ClearNormalAlarms();

        /// <summary>
        /// Clears the normal alarms shown in the viewer's rows.
        /// </summary>
        void ClearVisibleNormalAlarms();

        /// <summary>
        /// Shows the search window
        /// </summary>
        void Search();

        /// <summary>
        /// Shows the filter dialog
        /// </summary>
        void Filter();

        void Info();

        void Pause();

        void ToggleIsEnabledOnSelected();

        void ManageAlarms();

        void Update();

        void RefreshGridIfRequiredByTarget();

        /// <summary>
        /// Schedules a delegate to run later without blocking, for use when the caller may not be
        /// on the UI thread.
        /// </summary>
        void BeginInvokeMethod(Delegate method);

        /// <summary>
        /// IsLoaded and ShowMilliseconds are read-only.
        /// </summary>
        bool IsLoaded { get; }

        bool ShowMilliseconds { get; }

        event EventHandler<AlarmEventEventArgs> AlarmEventInfoRequested;

        void ScrollToTop();
    }
}
