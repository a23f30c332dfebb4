using System;
using System.Collections.Generic;
using Peldevio.ApplicationFramework.Interfaces.Events;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Viewer commands; the second FilterAlarmView overload adds a list of group names to show.
    /// </summary>
    public interface IAlarmViewerAdapter
    {
        void AcknowledgeAll();

        void AcknowledgeSelected();

        void ClearNormalAlarms();

        /// <summary>
        /// Acknowledges the alarms the viewer shows now.
        /// </summary>
        void AcknowledgeVisible();

        /// <summary>
        /// Clears the normal alarms among those the viewer shows now.
        /// </summary>
        void ClearVisibleNormalAlarms();

        void ShowFilterDialog();

        /// <summary>
        /// The four flags select which states stay visible.
        /// </summary>
        void FilterAlarmView(bool showActiveAlarms, bool showInctiveAlarms, bool showNormalAlarms, bool showAcknowledgedAlarms);
        void FilterAlarmView(bool showActiveAlarms, bool showInctiveAlarms, bool showNormalAlarms, bool showAcknowledgedAlarms, List<String> alarmGroupsToShow);

        void ShowInfo();
        void TogglePause();
        void ToggleIsEnabledOnSelected();
        void ManageAlarms();

        event EventHandler<AlarmEventEventArgs> AlarmEventInfoRequested;

        void ScrollToTop();
    }
}
