namespace Peldevio.ApplicationFramework.Controls.Script
{
    #region Using Directives

    using Peldevio.ApplicationFramework.Interfaces;

    #endregion

    /// <summary>
    /// Script-facing adapter for the alarm viewer. Public members serve scripts, and the explicit
    /// interface members route to them, so overrides of the virtual members apply to both.
    /// </summary>
    public class AlarmViewerAdapter : ElementAdapter, IAlarmViewerAdapter, IPublicAccessibleAdapter
    {
        #region Fields

        /// <summary>
        /// The AlarmViewerFX represented by this adapter.
        /// </summary>
        private Peldevio.ApplicationFramework.Controls.Alarm.AlarmViewerFX alarmViewerFX = 
            null;

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the AlarmViewerAdapter class.
        /// </summary>
        public AlarmViewerAdapter()
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the AlarmViewerFX represented by this adapter.
        /// </summary>
        public override object AdaptedObject
        {
            get
            {
                return this.alarmViewerFX;
            }

            set
            {
                // A direct cast, so a value that is not an AlarmViewerFX throws before the base
                // value is stored.
                this.alarmViewerFX = (Peldevio.ApplicationFramework.Controls.Alarm.AlarmViewerFX)value;
                base.AdaptedObject = value;
            }
        }

        /// <summary>
        /// Gets the underlying alarm viewer instance.
        /// </summary>
        private IAlarmViewerGUI AlarmViewer
        {
            get 
            {
                // Every command goes through the IAlarmViewerGUI interface of the adapted viewer;
                // this fails if no viewer has been set.
                return (IAlarmViewerGUI)this.AdaptedObject;
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// Occurs when alarm event info is requested by an external party.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Always)]
        public virtual event System.EventHandler<Interfaces.Events.AlarmEventEventArgs> 
            AlarmEventInfoRequested
        {
            // necesary for script events
            add 
            { 
                // Handlers are attached to the viewer itself, so they only take effect after
                // AdaptedObject has been set.
                this.AlarmViewer.AlarmEventInfoRequested += value; 
            }

            // necesary for script events
            remove 
            {
                // Removal must target the same viewer that the handler was added to.
                this.AlarmViewer.AlarmEventInfoRequested -= value;
            }
        }

        #endregion
        #region Methods

        /// <summary>
        /// The acknowledge all method.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Always)]
        public void AcknowledgeAll()
        {
            this.AlarmViewer.AcknowledgeAll();
        }

        /// <summary>
        /// Acknowledges all alarms that are currently visible. For the definition of
        /// Visibility see <see cref="AlarmEventFilter"/> and <see cref="AlarmQueryFilter"/>
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Always)]
        public void AcknowledgeVisible()
        {
            this.AlarmViewer.AcknowledgeVisible();
        }

        /// <summary>
        /// The acknowledge selected method.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Always)]
        public void AcknowledgeSelected()
        {
            this.AlarmViewer.AcknowledgeSelected();
        }

        /// <summary>
        /// The clear normal alarms method.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Always)]
        public void ClearNormalAlarms()
        {
            this.AlarmViewer.ClearNormalAlarms();
        }

        /// <summary>
        /// Clears all alarms that are in the state normal and visible. For the definition of
        /// Visibility see <see cref="AlarmEventFilter"/> and <see cref="AlarmQueryFilter"/>
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Always)]
        public void ClearVisibleNormalAlarms()
        {
            this.AlarmViewer.ClearVisibleNormalAlarms();
        }

        /// <summary>
        /// The show filter dialog method.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Always)]
        public void ShowFilterDialog()
        {
            // The script name ShowFilterDialog maps onto the viewer's Filter command.
            this.AlarmViewer.Filter();
        }

        /// <summary>
        /// The show info.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Always)]
        public void ShowInfo()
        {
            this.AlarmViewer.Info();
        }

        /// <summary>
        /// The toggle pause method.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Always)]
        public virtual void TogglePause()
        {
            // The same call pauses or resumes the viewer, depending on its current state.
            this.AlarmViewer.Pause();
        }

        #endregion

      /// <summary>
        /// The filter alarm view method.
        /// </summary>
        /// <param name="showActiveAlarms">
        /// The show active alarms.
        /// </param>
        /// <param name="showInctiveAlarms">
        /// The show inctive alarms.
        /// </param>
        /// <param name="showNormalAlarms">
        /// The show normal alarms.
        /// </param>
        /// <param name="showAcknowledgedAlarms">
        /// The show acknowledged alarms.
        /// </param>
        /// <param name="alarmGroupsToShow">
        /// The alarm groups to show.
        /// </param>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Always)]
        public void FilterAlarmView(
            bool showActiveAlarms, 
            bool showInctiveAlarms, 
            bool showNormalAlarms, 
            bool showAcknowledgedAlarms,
            System.Collections.Generic.List<string> alarmGroupsToShow)
        {
            // Uses the typed field rather than the interface, because the filter lives on
            // AlarmViewerFX.
            var filter = this.alarmViewerFX.AlarmEventFilter;

            // When the viewer has no filter, the call returns without doing anything.
            if (filter == null)
            {
                return;
            }

            // The group list may be null; the four-argument interface overload passes null.
            filter.SetAlarmFilter(
                showActiveAlarms,
                showInctiveAlarms,
                showNormalAlarms,
                showAcknowledgedAlarms,
                alarmGroupsToShow);

            // The filter is assigned back to the viewer after being changed in place, so the
            // viewer receives the filter through its setter.
            this.alarmViewerFX.AlarmEventFilter = filter;
        }

        /// <summary>
        /// The toggle is enabled on selected.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Always)]
        public void ToggleIsEnabledOnSelected()
        {
            this.AlarmViewer.ToggleIsEnabledOnSelected();
        }

        #region Explicit Interface implementations

        /// <summary>
        /// Occurs when alarm event info is requested by an external party.
        /// </summary>
        event System.EventHandler<Interfaces.Events.AlarmEventEventArgs>
            Interfaces.IAlarmViewerAdapter.AlarmEventInfoRequested
        {
            // necesary for script events
            add
            {
                // Routes to the public virtual event, so an override in a subclass also applies to
                // interface callers.
                this.AlarmEventInfoRequested += value;
            }

            // necesary for script events
            remove
            {
                this.AlarmEventInfoRequested -= value;
            }
        }

        /// <summary>
        /// The acknowledge all method.
        /// </summary>
        void IAlarmViewerAdapter.AcknowledgeAll()
        {
            this.AcknowledgeAll();
        }

        /// <summary>
        /// The acknowledge selected method.
        /// </summary>
        void IAlarmViewerAdapter.AcknowledgeSelected()
        {
            this.AcknowledgeSelected();
        }

        /// <summary>
        /// The clear normal alarms method.
        /// </summary>
        void IAlarmViewerAdapter.ClearNormalAlarms()
        {
            this.ClearNormalAlarms();
        }

        /// <summary>
        /// The show filter dialog method.
        /// </summary>
        void IAlarmViewerAdapter.ShowFilterDialog()
        {
            this.ShowFilterDialog();
        }

        /// <summary>
        /// The show info.
        /// </summary>
        void IAlarmViewerAdapter.ShowInfo()
        {
            this.ShowInfo();
        }

        /// <summary>
        /// The filter alarm view method.
        /// </summary>
        /// <param name="showActiveAlarms">
        /// The show active alarms.
        /// </param>
        /// <param name="showInctiveAlarms">
        /// The show inctive alarms.
        /// </param>
        /// <param name="showNormalAlarms">
        /// The show normal alarms.
        /// </param>
        /// <param name="showAcknowledgedAlarms">
        /// The show acknowledged alarms.
        /// </param>
        void IAlarmViewerAdapter.FilterAlarmView(
            bool showActiveAlarms, 
            bool showInctiveAlarms, 
            bool showNormalAlarms, 
            bool showAcknowledgedAlarms)
        {
            // This overload has no group list and passes null for the groups.
            this.FilterAlarmView(
                showActiveAlarms, 
                showInctiveAlarms, 
                showNormalAlarms, 
                showAcknowledgedAlarms,
                null);
        }

        /// <summary>
        /// The filter alarm view method.
        /// </summary>
        /// <param name="showActiveAlarms">
        /// The show active alarms.
        /// </param>
        /// <param name="showInctiveAlarms">
        /// The show inctive alarms.
        /// </param>
        /// <param name="showNormalAlarms">
        /// The show normal alarms.
        /// </param>
        /// <param name="showAcknowledgedAlarms">
        /// The show acknowledged alarms.
        /// </param>
        /// <param name="alarmGroupsToShow">
        /// The alarm groups to show.
        /// </param>
        void IAlarmViewerAdapter.FilterAlarmView(
            bool showActiveAlarms, 
            bool showInctiveAlarms, 
            bool showNormalAlarms, 
            bool showAcknowledgedAlarms,
            System.Collections.Generic.List<string> alarmGroupsToShow)
        {
            this.FilterAlarmView(
                showActiveAlarms, 
                showInctiveAlarms, 
                showNormalAlarms, 
                showAcknowledgedAlarms,
                alarmGroupsToShow);
        }

        /// <summary>
        /// The toggle pause method.
        /// </summary>
        void IAlarmViewerAdapter.TogglePause()
        {
            this.TogglePause();
        }

        /// <summary>
        /// The toggle is enabled on selected.
        /// </summary>
        void IAlarmViewerAdapter.ToggleIsEnabledOnSelected()
        {
            this.ToggleIsEnabledOnSelected();
        }

        /// <summary>
        /// The manage alarms.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Always)]
        public virtual void ManageAlarms()
        {
            this.AlarmViewer.ManageAlarms();
        }

        /// <summary>
        /// Manage alarms instances
        /// </summary>
        void IAlarmViewerAdapter.ManageAlarms()
        {
            this.ManageAlarms();
        }

        /// <summary>
        /// The scroll to top method.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Always)]
        public void ScrollToTop()
        {
            this.AlarmViewer.ScrollToTop();
        }

        /// <summary>
        /// Call the ScrollToTop command.
        /// </summary>
        void IAlarmViewerAdapter.ScrollToTop()
        {
            this.ScrollToTop();
        }

        /// <summary>
        /// Get if this adapter is a public accessible
        /// </summary>
        /// <returns>True if the specific adapter is public otherwise false.</returns>
        public bool IsPublicAccessible
        {
            // Always true for this adapter, so the alarm viewer is always exposed as publicly
            // accessible.
            get { return true; }
        }
        #endregion
    }
}
