/*
 * Exposes an alarm viewer control to scripts through an adapter. The adapted object is held both
 * as the concrete AlarmViewer and, through a cast, as IAlarmViewerGUI, and nearly every public
 * method forwards one call to it. The explicit IAlarmViewerAdapter members route to the public
 * methods, so a subclass override of a virtual one also changes calls made through the interface.
 * Toggling an alarm's enabled state and opening alarm management first check the device settings.
 * On a key panel they show a not-supported warning instead of acting. Filtering reads the viewer's
 * current filter object, changes it and writes it back.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Controls.Alarm;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Events;
using Peldevio.ApplicationFramework.Common.Runtime;
using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Controls.Script
{
    /// <summary>
    /// The base class also stores the adapted object, while this class keeps its own typed
    /// reference for the font and filter members.
    /// </summary>
    public class AlarmViewerCFAdapter : WindowsControlCFAdapter, IAlarmViewerAdapter, IPublicAccessibleAdapter
    {
        /// <summary>
        /// Same reference the base class stores, kept typed so FontFamily, FontSizePixels and
        /// AlarmEventFilter can be reached without a cast.
        /// </summary>
        AlarmViewer m_alarmViewCF;
        public override object AdaptedObject
        {
            get 
            {
                return m_alarmViewCF;
            }
            set 
            {
                // The cast runs before the base is updated, so an object that is not an
                // AlarmViewer throws InvalidCastException and leaves the base's adapted object
                // unchanged; null passes the cast and clears both.
                m_alarmViewCF = (AlarmViewer)value;
                base.AdaptedObject = value;
            }
        }

        /// <summary>
        /// Gets or sets the name of the font used to display the text.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public virtual string FontFamily
        {
            get { return m_alarmViewCF.FontFamily; }
            set { m_alarmViewCF.FontFamily = value; }
        }

        /// <summary>
        /// Gets or sets the font size, in pixels.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public virtual int FontSizePixels
        {
            get { return m_alarmViewCF.FontSizePixels; }
            set { m_alarmViewCF.FontSizePixels = value; }
        }

        /// <summary>
        /// Casts on each access, so the adapted AlarmViewer must also implement IAlarmViewerGUI or
        /// every forwarding method that uses this property throws InvalidCastException.
        /// </summary>
        private IAlarmViewerGUI AlarmViewer
        {
            get { return (IAlarmViewerGUI)AdaptedObject; }
        }

        private bool IsCurrentDeviceAKeyPanel
        {
            // Read from the global settings on every access rather than cached, so a change to the
            // key panel flag takes effect at the next guarded call.
            get { return ((ISettings)GlobalsBase.Instance).SystemSettings.IsKeyPanel; }
        }

        /// <summary>
        /// This event is raised when the UI needs info about an alarm.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public virtual event EventHandler<AlarmEventEventArgs> AlarmEventInfoRequested
        {
            // Handlers are stored on the viewer adapted at the moment of subscribing, not on the
            // adapter, so replacing AdaptedObject later leaves them attached to the old viewer.
            add { AlarmViewer.AlarmEventInfoRequested += value; }
            remove { AlarmViewer.AlarmEventInfoRequested -= value; }
        }

        /// <summary>
        /// Acknowledge all alarms.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void AcknowledgeAll()
        {
            AlarmViewer.AcknowledgeAll();
        }

        /// <summary>
        /// Acknowledge the selected alarm.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void AcknowledgeSelected()
        {
            AlarmViewer.AcknowledgeSelected();
        }

        /// <summary>
        /// Acknowledge all filtered visible alarms.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void AcknowledgeVisible()
        {
            AlarmViewer.AcknowledgeVisible();
        }

        /// <summary>
        /// Clear all of the normal alarms.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void ClearNormalAlarms()
        {
            AlarmViewer.ClearNormalAlarms();
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public void ClearVisibleNormalAlarms()
        {
            AlarmViewer.ClearVisibleNormalAlarms();
        }

        /// <summary>
        /// Open the filter options in a dialog.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void ShowFilterDialog()
        {
            AlarmViewer.Filter();
        }

        /// <summary>
        /// Opens the AlarmViewer's informational dialog.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void ShowInfo()
        {
            AlarmViewer.Info();
        }

        /// <summary>
        /// Sets the filters for the alarm view.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void FilterAlarmView(bool showActiveAlarms, bool showInctiveAlarms, bool showNormalAlarms, bool showAcknowledgedAlarms, List<string> alarmGroupsToShow)
        {
            // When the viewer has no filter object the call does nothing, so the requested
            // settings are dropped rather than a new filter being made.
            IAlarmEventFilter alarmEventFilter = m_alarmViewCF.AlarmEventFilter;
            if (alarmEventFilter != null)
            {
                alarmEventFilter.SetAlarmFilter(showActiveAlarms, showInctiveAlarms, showNormalAlarms, showAcknowledgedAlarms, alarmGroupsToShow);
                // The changed filter is written back through the property setter instead of
                // relying only on the in-place change to the returned object.
                m_alarmViewCF.AlarmEventFilter = alarmEventFilter;
            }
        }

        /// <summary>
        /// Toggles the alarm view between pause and run.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public virtual void TogglePause()
        {
            AlarmViewer.Pause();
        }

        /// <summary>
        /// Toggles the onhold state of the selected alarm.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public virtual void ToggleIsEnabledOnSelected()
        {
            // True means the device is a key panel and the warning has already been shown, so the
            // toggle is skipped.
            bool result = ShowUnsupportedTargetPanel();
            if (!result)
            {
                AlarmViewer.ToggleIsEnabledOnSelected();
            }
        }

        /// <summary>
        /// Opens the alarm management dialog.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public virtual void ManageAlarms()
        {
            // Same key panel guard as ToggleIsEnabledOnSelected: on a key panel only the warning
            // appears.
            bool result = ShowUnsupportedTargetPanel();
            if (!result)
            {
                AlarmViewer.ManageAlarms();
            }
        }

        /// <summary>
        /// Scrolls to the top of the alarm view.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void ScrollToTop()
        {
            AlarmViewer.ScrollToTop();
        }

        private void ShowFunctionNotSupported()
        {
            IMessageBoxServiceCF messageBox = ServiceContainerCF.GetService<IMessageBoxServiceCF>();
            // Looks the message box service up from the container on each call and shows the
            // not-supported text with the warning caption.
            messageBox.Show(TextsCF.AlarmViewerCFAdapterFunctionNotSupported, TextsCF.Warning, true, null);
        }

        /// <summary>
        /// Returns true, after showing the warning, only when the current device is a key panel;
        /// callers use the result to decide whether to skip their action.
        /// </summary>
        private bool ShowUnsupportedTargetPanel()
        {
            bool result = IsCurrentDeviceAKeyPanel;
            if (result)
            {
                ShowFunctionNotSupported();
                return true;
            }
            return false;
        }

        #region IAlarmViewerAdapter Members
        /// <summary>
        /// Forwards to the public virtual event, so subscribing through the interface also ends up
        /// on the viewer.
        /// </summary>
        event EventHandler<AlarmEventEventArgs> IAlarmViewerAdapter.AlarmEventInfoRequested
        {
            add { AlarmEventInfoRequested += value; }
            remove { AlarmEventInfoRequested -= value; }
        }

        void IAlarmViewerAdapter.AcknowledgeAll()
        {
            AcknowledgeAll();
        }

        void IAlarmViewerAdapter.AcknowledgeSelected()
        {
            AcknowledgeSelected();
        }

        void IAlarmViewerAdapter.ClearNormalAlarms()
        {
            ClearNormalAlarms();
        }

        void IAlarmViewerAdapter.AcknowledgeVisible()
        {
            AcknowledgeVisible();
        }

        void IAlarmViewerAdapter.ClearVisibleNormalAlarms()
        {
            ClearVisibleNormalAlarms();
        }

        void IAlarmViewerAdapter.ShowFilterDialog()
        {
            ShowFilterDialog();
        }

        void IAlarmViewerAdapter.ShowInfo()
        {
            ShowInfo();
        }

        void IAlarmViewerAdapter.FilterAlarmView(bool showActiveAlarms, bool showInctiveAlarms, bool showNormalAlarms, bool showAcknowledgedAlarms)
        {
            // The four-flag interface overload passes null for the group list, leaving the meaning
            // of a missing list to the filter's SetAlarmFilter.
            FilterAlarmView(showActiveAlarms, showInctiveAlarms, showNormalAlarms, showAcknowledgedAlarms, null);
        }

        void IAlarmViewerAdapter.FilterAlarmView(bool showActiveAlarms, bool showInctiveAlarms, bool showNormalAlarms, bool showAcknowledgedAlarms, List<string> alarmGroupsToShow)
        {
            FilterAlarmView(showActiveAlarms, showInctiveAlarms, showNormalAlarms, showAcknowledgedAlarms, alarmGroupsToShow);
        }

        void IAlarmViewerAdapter.TogglePause()
        {
            TogglePause();
        }

        void IAlarmViewerAdapter.ToggleIsEnabledOnSelected()
        {
            ToggleIsEnabledOnSelected();
        }

        void IAlarmViewerAdapter.ManageAlarms()
        {
            ManageAlarms();
        }

        void IAlarmViewerAdapter.ScrollToTop()
        {
            ScrollToTop();
        }
        #endregion

        /// <summary>
        /// Fixed at true; nothing in this adapter changes it.
        /// </summary>
        bool IPublicAccessibleAdapter.IsPublicAccessible
        {
            get { return true; }
        }
    }
}
