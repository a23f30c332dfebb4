/*
 * Edits the alarm distribution routes of the server component that is the designer's root. The
 * left grid lists the routes, and three tabs hold the focused route's receivers, general settings
 * and scheduler jobs. InitializeView attaches the handlers in Configure, subscribes to route
 * manager swaps, binds the route grid through RefreshRouteManager, fills the period and day
 * combos, and binds the detail controls. After that, focus changes in the route grid drive
 * EnableControls, RefreshControls and UpdateGridSchedulerJobs, so SelectedRoute is the shared
 * state that every detail control reads. Checkbox and text edits are written back to the route
 * through data bindings that update on each property change.
 */
namespace Peldevio.ApplicationFramework.Tools.AlarmDistributorServer
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Forms;
    using Common.AlarmDistributorServer;
    using Core.Api.Feature;
    using Core.Api.Service;
    using Core.Api.Utilities;
    using Core.Controls.Api.Attributes;
    using Design;
    using DevExpress.XtraEditors.Repository;
    using DevExpress.XtraGrid.Views.Base;
    using DevExpress.XtraGrid.Views.BandedGrid;
    using DevExpress.XtraGrid.Views.Grid;
    using Interfaces;
    using Peldevio.ApplicationFramework.Controls.Designer;
    using Peldevio.ApplicationFramework.Controls.Grid;
    using Interfaces.WindowManagement;
    using log4net;
    using Resources.Texts;
    using Scheduler;

    [HelpIDAttribute("alarms.html#alarm-distribution")]
    public partial class AlarmDistributorDesignerView :
        CaptionDesignerViewBase
    {
        /// <summary>
        /// Lazy service handles. Each one is read through .Value at the point of use, not at
        /// construction.
        /// </summary>
        private readonly ILazy<IProjectManager> projectManager;
        private readonly ILazy<IProtectableItemServiceIde> protectableItemServiceIde;
        private readonly ILazy<IFeatureSecurityServiceIde> featureSecurityServiceIde;
        /// <summary>
        /// Only CreateForm writes to this logger.
        /// </summary>
        private static readonly ILog logger = LogManager.GetLogger(typeof(AlarmDistributorDesignerView));

        /// <summary>
        /// Cache filled on first read by the AlarmDistributorServer getter.
        /// </summary>
        private IAlarmDistributorServer alarmDistributorServer;
        /// <summary>
        /// Cache filled by MessageBoxLazy.
        /// </summary>
        private IMessageBoxServiceIde messageBoxServiceIde;
        /// <summary>
        /// Only AddSchedulerJob_Clicked reads and writes this field, and it is replaced on every
        /// add.
        /// </summary>
        private ISchedulerJob schedulerJob;
        /// <summary>
        /// Owns the two grid controls created with it; Dispose releases it.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Panel panel;
        /// <summary>
        /// Its visibility follows a feature check in InitializeView.
        /// </summary>
        private Button buttonPropertySettings;
        private System.Windows.Forms.Button buttonEdit;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage generalSettingsTabPage;
        private System.Windows.Forms.GroupBox groupBoxRoute;
        private System.Windows.Forms.TextBox textBoxName;
        private System.Windows.Forms.Label labelName;
        private System.Windows.Forms.TextBox textBoxReceiver;
        private System.Windows.Forms.Label labelReceiver;
        private System.Windows.Forms.Label labelPriority;
        private System.Windows.Forms.TextBox textBoxRetrySeconds;
        private System.Windows.Forms.GroupBox notificationGroupBox;
        private System.Windows.Forms.CheckBox checkBoxOnlySendValuesForBitAlm;
        private System.Windows.Forms.CheckBox checkBoxAlarm;
        private System.Windows.Forms.CheckBox checkBoxReturn;
        private System.Windows.Forms.CheckBox checkBoxAccept;
        private System.Windows.Forms.TabPage receiverTabPage;
        /// <summary>
        /// Opens the receivers dialog for the focused route.
        /// </summary>
        private System.Windows.Forms.Button butReceivers;
        /// <summary>
        /// Shows only the EmailReceiver entries of the focused route, as built by ItemsWithAddress.
        /// </summary>
        private System.Windows.Forms.ListBox listBoxGroups;
        private System.Windows.Forms.Label labelGroups;
        private System.Windows.Forms.Label label3;
        /// <summary>
        /// Shows the root project item when clicked.
        /// </summary>
        private System.Windows.Forms.Button buttonProjectItem;
        /// <summary>
        /// Its DataSource is RouteManager.Routes, and its selected object is what SelectedRoute
        /// returns.
        /// </summary>
        private PeldevioGridControl gridControlRoutes;
        private PeldevioGridRowSelectionView gridViewRoutes;
        private PeldevioGridColumn columnName;
        private RepositoryItemTextEdit repositoryItemTextEditName;
        private RepositoryItemComboBox repositoryItemComboBoxReceiver;
        private RepositoryItemTextEdit repositoryItemTextEditRetrySeconds;
        private DevExpress.XtraEditors.LabelControl labelControl1;
        private System.Windows.Forms.TabPage tabPageSchedunerJob;
        private System.Windows.Forms.Button deleteSchedulerJobButton;
        private System.Windows.Forms.Button addSchedulerJobButton;
        /// <summary>
        /// Its DataSource is the focused route's SchedulerJobs list, which UpdateGridSchedulerJobs
        /// assigns.
        /// </summary>
        private PeldevioGridControl gridControlScheduleJobList;
        /// <summary>
        /// Built with a ProtectableItemIgnoreServiceIde, while the route view uses the
        /// parameterless constructor.
        /// </summary>
        private PeldevioGridRowSelectionView bandedGridView;
        private PeldevioGridColumn bandedGridColumnName;
        private RepositoryItemTextEdit repositoryItemTextEdit;
        /// <summary>
        /// IsJobPeriodicalForThisRow reads this column to decide whether the day editor may open.
        /// </summary>
        private PeldevioGridColumn columnPeriod;
        /// <summary>
        /// ControlScheduleJobList_ShowingEditor compares the focused column against this one.
        /// </summary>
        private PeldevioGridColumn dayofweek;
        private PeldevioGridColumn gridBandStartTime;
        private PeldevioGridColumn gridBandStartDate;
        private PeldevioGridColumn gridBandStoptime;
        private System.Windows.Forms.Panel panel1;
        private RepositoryItemDateEdit repositoryItemDateEditStop;
        private RepositoryItemDateEdit repositoryItemDateEditStart;
        private RepositoryItemTimeEdit repositoryItemTimeEditStartTime;
        private RepositoryItemTimeEdit repositoryItemTimeEditStopTime;
        /// <summary>
        /// Filled with the two period values in InitializeImageComboForPeriodSelectionOnGrid.
        /// </summary>
        private RepositoryItemImageComboBox repositoryItemImageComboBoxPeriod;
        /// <summary>
        /// Filled with the seven weekdays in InitializeImageComboForDaySelectionOnGrid.
        /// </summary>
        private RepositoryItemImageComboBox repositoryItemImageComboBoxDay;
        private PeldevioGridColumn gridBandRetries;
        /// <summary>
        /// Read-only, so retries are shown in the job grid but cannot be edited there.
        /// </summary>
        private RepositoryItemTextEdit repositoryItemTextEditRetries;
        
        /// <summary>
        /// Resolves the three services from ServiceContainerCF. The other constructor lets callers
        /// supply them directly.
        /// </summary>
        public AlarmDistributorDesignerView()
            : this(ServiceContainerCF.GetServiceLazy<IProjectManager>(), ServiceContainerCF.GetServiceLazy<IProtectableItemServiceIde>(), ServiceContainerCF.GetServiceLazy<IFeatureSecurityServiceIde>())
        {
        }

        /// <summary>
        /// Only projectManager is asserted non-null. The other two are stored as given and
        /// dereferenced later, in InitializeView and RouteIsEnabled.
        /// </summary>
        public AlarmDistributorDesignerView(ILazy<IProjectManager> projectManager, ILazy<IProtectableItemServiceIde> protectableItemServiceIde, ILazy<IFeatureSecurityServiceIde> featureSecurityServiceIde)
        {
            global::Core.Utilities.Assertion.Assert.IsNotNull(projectManager, nameof(projectManager));
            this.projectManager = projectManager;
            this.protectableItemServiceIde = protectableItemServiceIde;
            this.featureSecurityServiceIde = featureSecurityServiceIde;

            // No event handlers are attached here; Configure attaches them later, from
            // InitializeView.
            InitializeComponent();
        }
        
        protected override void InitializeView()
        {
            base.InitializeView();

            // The tabs start disabled and are only enabled later by EnableControls, once a route
            // can be edited.
            this.tabControl1.Enabled = false;
            // Configure runs before the grid is bound, so FocusedRowChanged and the other handlers
            // are already attached when RefreshRouteManager assigns the route list.
            Configure();
            // The handler is subscribed before the first refresh, so a route manager swapped after
            // this point still rebinds the grid and the detail controls.
            this.AlarmDistributorServer.RouteManagerChanged += this.AlarmDistributorDesignerView_OnRouteManagerChanged;
            // Passing null skips the unsubscribe step, because no previous route manager has a
            // handler attached yet.
            this.RefreshRouteManager(null);
            // Both combo lists are filled only here, so a second run of InitializeView would
            // append the items again.
            InitializeImageComboForPeriodSelectionOnGrid();
            InitializeImageComboForDaySelectionOnGrid();
            // Binds the details to whatever route is focused after the first bind, or leaves them
            // unbound if none is.
            this.RefreshControls();

            // The property settings button is only shown when that feature is activated; the click
            // handler is wired up either way.
            this.buttonPropertySettings.Visible = this.featureSecurityServiceIde.Value.IsActivated<AlarmDistributerShowConfigureDevicesFeature>();
        }

        /// <summary>
        /// Only adds handlers and sets options, with no unsubscribe, so a second call would attach
        /// every handler twice.
        /// </summary>
        private void Configure()
        {
            // buttonCancel adds a route and buttonEdit deletes one; the handlers go by what the
            // buttons do, not by their field names.
            buttonCancel.Click += this.ButtonAddRoute_Click;
            buttonEdit.Click += this.ButtonDeleteRoute_Click;
            // The Delete key on the route grid takes the same confirmation path as the delete
            // button.
            gridControlRoutes.KeyUp += this.GridRoutes_KeyUp;
            // Any cell edit in the route grid runs the empty-name check.
            gridViewRoutes.CellValueChanged += this.GridViewRoutes_CellValueChanged;
            butReceivers.Click += this.ButtonReceivers_Click;
            buttonPropertySettings.Click += this.ButtonAbout_Click;
            buttonProjectItem.Click += this.HelpLinkLabel_Click;
            // The main trigger for refreshing the detail tabs and the job grid.
            gridViewRoutes.FocusedRowChanged += this.GridViewRoutesSelectedRoutes_FocusedRowChanged;
            // The designer file turns MultiSelect on; it is turned off here so that SelectedRoute
            // always refers to the single focused route.
            gridViewRoutes.OptionsSelection.MultiSelect = false;
            addSchedulerJobButton.Click += this.ButtonAddSchedulerJob_Click;
            deleteSchedulerJobButton.Click += this.ButtonDeleteSchedulerJob_Click;
            // The Delete key on the job grid takes the same path as the delete-job button.
            gridControlScheduleJobList.KeyUp += this.GridSchedulerJob_KeyUp;
            // A new row started in the scheduler grid adds a job through the same path as the add
            // button, so jobs only enter the route through SelectedRoute.AddSchedulerJob.
            this.DesignerBindingSource.AddingNew += this.ButtonAddSchedulerJob_Click;
            // Cleans up an unfinished new row when focus leaves the job grid.
            gridControlScheduleJobList.Leave += this.GridControlScheduleJobList_Leave;
            // The day editor is blocked for periodic jobs, because a day only applies to daily
            // jobs.
            gridControlScheduleJobList.GridView.ShowingEditor += this.ControlScheduleJobList_ShowingEditor;
            // Rebinds the receiver list whenever the list box's visibility changes, for example
            // when its tab page is shown.
            listBoxGroups.VisibleChanged += this.ListBoxGroups_VisibleChanged;
            // The job name is filled in from the route and its editor is read-only, so the column
            // stays hidden.
            bandedGridColumnName.Visible = false;
        }

        /// <summary>
        /// This is null when the root designer is of another type.
        /// </summary>
        private AlarmDistributorRootDesigner AlarmRootDesigner => base.RootDesigner as AlarmDistributorRootDesigner;

        /// <summary>
        /// Resolved lazily from the designer host root component and cached. It stays null if the
        /// root is not an IAlarmDistributorServer, and then the first RouteManager use in
        /// InitializeView throws.
        /// </summary>
        private IAlarmDistributorServer AlarmDistributorServer
        {
            get
            {
                if (this.alarmDistributorServer == null)
                {
                    this.alarmDistributorServer = this.DesignerHost.RootComponent as IAlarmDistributorServer;
                }
                return this.alarmDistributorServer;
            }
        }

        /// <summary>
        /// Null while AlarmDistributorServer is null. RefreshRouteManager, AddRoute_Clicked and
        /// DeleteRoute_Clicked dereference it without a check.
        /// </summary>
        public IRouteManager RouteManager => this.AlarmDistributorServer?.RouteManager;

        private IMessageBoxServiceIde MessageBoxLazy
        {
            get
            {
                if (this.messageBoxServiceIde == null)
                {
                    // While the lookup returns null, it is repeated on every access, because the
                    // cache stays null.
                    this.messageBoxServiceIde = ServiceContainerCF.GetServiceSafe<IMessageBoxServiceIde>();
                }
                return this.messageBoxServiceIde;
            }
        }

        /// <summary>
        /// Null when no row is focused or the row object is not an IRoute. Because MultiSelect is
        /// off, this is the single focused route.
        /// </summary>
        public IRoute SelectedRoute => this.gridControlRoutes.GetSelectedObject() as IRoute;

        /// <summary>
        /// Null when the job grid has no selected row or the row is not an ISchedulerJob.
        /// </summary>
        public ISchedulerJob SelectedSchedulerJob => this.gridControlScheduleJobList.GetSelectedObject() as ISchedulerJob;

        /// <summary>
        /// Only EmailReceiver entries are listed. This throws when no route is selected, so callers
        /// check SelectedRoute first.
        /// </summary>
        private IList<IReceiver> ItemsWithAddress => this.SelectedRoute.Receivers.Where(receiver => receiver is EmailReceiver).ToList();

        /// <summary>
        /// Example: with three routes, AddRoute makes four, and SelectRow(3) focuses the fourth
        /// row. That fires FocusedRowChanged, which enables the tabs and rebinds the details to the
        /// new route.
        /// </summary>
        private void AddRoute_Clicked(object sender, EventArgs e)
        {
            // The project manager can be null here; that case falls through to the route without a
            // project Guid.
            var project = this.projectManager.Value;
            if (project != null && project.IsProjectOpen)
            {
                // With an open project, the new route is tied to the project Guid.
                this.RouteManager.AddRoute(project.Project.Guid);
            }
            else
            {
                // Without an open project, the route is created with no project Guid.
                this.RouteManager.AddRoute();
            }
            
            // This assumes AddRoute appends, so the new route is the last row and gets the focus.
            gridControlRoutes.SelectRow(this.RouteManager.Routes.Count - 1);
        }

        private void DeleteRoute_Clicked(object sender, EventArgs e)
        {
            // Deletion needs a selected route, an open project and an enabled protectable item,
            // and then user confirmation. The confirm dialog is shown last, so no prompt appears
            // for a route that cannot be deleted.
            if (this.SelectedRoute != null && this.RouteIsEnabled && this.UserWantsToContinueWithDeleting(this.SelectedRoute.Name))
            {
                // Removes the route from RouteManager.Routes. If that list raises ListChanged,
                // ListChanged_ControlItemsChanged re-enables and rebinds the detail controls.
                this.RouteManager.DeleteRoute(this.SelectedRoute);
            }
        }

        /// <summary>
        /// Example: with no project loaded, Project is null and this is false, so
        /// DeleteRoute_Clicked shows no prompt.
        /// </summary>
        private bool RouteIsEnabled
        {
            get
            {
                // The && chain short-circuits, so IsEnabled is only asked about a non-null route.
                return this.projectManager.Value.Project != null
                       && this.SelectedRoute != null
                       && this.protectableItemServiceIde.Value.IsEnabled(this.SelectedRoute);
            }
        }

        /// <summary>
        /// The job is built with Periodically as its period and the route's next job name; only its
        /// values are passed on, so the route creates its own job instance from them.
        /// </summary>
        private void AddSchedulerJob_Clicked(object sender, EventArgs e)
        {
            // The add button sits inside tabControl1, which EnableControls disables while no route
            // is focused, so a click only arrives with a route selected.
            this.schedulerJob = new SchedulerJob();
            // The name comes from the route because the job grid's name column is hidden and
            // read-only.
            this.schedulerJob.Name = this.SelectedRoute.GetSchedulerJobName();
            this.schedulerJob.Period = SchedulerJobPeriods.Periodically;
            // Day, StartTime and StopTime are whatever the new SchedulerJob holds by default.
            this.SelectedRoute.AddSchedulerJob(this.schedulerJob.Name, this.schedulerJob.Period,
                this.schedulerJob.Day, this.schedulerJob.StartTime, this.schedulerJob.StopTime);
            // Rebinds the grid and focuses the last job, which is the new one if the route appends
            // it.
            UpdateGridSchedulerJobs();
        }
        
        private void DeleteSchedulerJob_Clicked(object sender, EventArgs e)
        {
            // Nothing happens when either selection is empty, so the Delete key on an empty grid
            // does nothing.
            if (this.SelectedRoute == null || this.SelectedSchedulerJob == null)
            {
                return;
            }
            
            // The job's DescriptiveName is shown in the confirmation caption.
            if (!this.UserWantsToContinueWithDeleting(this.SelectedSchedulerJob.DescriptiveName))
            {
                return;
            }
            
            // The grid is only rebound when the route reports the job as removed.
            if (this.SelectedRoute.DeleteSchedulerJobFromList(this.SelectedSchedulerJob))
            {
                // Rebinding also moves the focus to the last remaining job, or to index -1 when
                // none remain.
                UpdateGridSchedulerJobs();
            }
        }

        /// <summary>
        /// Adds exactly two entries, Periodically and Daily, which matches the designer's
        /// DropDownRows of 2.
        /// </summary>
        private void InitializeImageComboForPeriodSelectionOnGrid()
        {
            this.repositoryItemImageComboBoxPeriod.Items.Add(new DevExpress.XtraEditors.Controls.ImageComboBoxItem(SchedulerJobPeriods.Periodically));
            this.repositoryItemImageComboBoxPeriod.Items.Add(new DevExpress.XtraEditors.Controls.ImageComboBoxItem(SchedulerJobPeriods.Daily));
            // With the text editor disabled, a value can only be picked from the list, not typed.
            this.repositoryItemImageComboBoxPeriod.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
        }

        private void InitializeImageComboForDaySelectionOnGrid()
        {
            // This adds seven consecutive days starting from today, so every DayOfWeek value
            // appears once. The order depends on the current day; for example, on a Wednesday the
            // list runs from Wednesday to Tuesday.
            for (int days = 0; days < 7; ++days)
            {
                // DateTime.Now is read on each pass, so the seven items run on from the current
                // day.
                this.repositoryItemImageComboBoxDay.Items.Add(new DevExpress.XtraEditors.Controls.ImageComboBoxItem(DateTime.Now.AddDays(days).DayOfWeek));
            }

            this.repositoryItemImageComboBoxDay.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
        }

        /// <summary>
        /// Called after a job is added or deleted and after a route focus change. With no route
        /// focused it returns early and leaves the grid's current binding in place.
        /// </summary>
        private void UpdateGridSchedulerJobs()
        {
            if (this.SelectedRoute == null)
            {
                return;
            }
            // Setting DataSource to null first makes the grid rebind, even when the same list
            // instance is assigned again.
            this.gridControlScheduleJobList.DataSource = null;
            this.gridControlScheduleJobList.DataSource = this.SelectedRoute.SchedulerJobs;
            // The last job gets the focus. With an empty list the index is -1.
            this.gridControlScheduleJobList.SelectRow(this.SelectedRoute.SchedulerJobs.Count - 1);
        }

        /// <summary>
        /// Used by CreateForm only after the checking pass has found missing contacts.
        /// </summary>
        private bool UserWantsToContinueWithContactsMissingInAddressBook()
        {
            // Button2 (No) is the default button, so pressing Enter does not confirm by accident.
            return this.MessageBoxLazy.Show(TextsIde.TheRouteContainsSomeContactsMissingInAddressBook, string.Empty, Interfaces.PeldevioMessageBoxButtons.YesNo, Interfaces.PeldevioMessageBoxIcon.Question, Interfaces.PeldevioMessageBoxDefaultButton.Button2, Interfaces.PeldevioDialogResult.Yes) == Interfaces.PeldevioDialogResult.Yes;
        }

        /// <summary>
        /// The caption is DeletingHeader, a space, then the given name.
        /// </summary>
        private bool UserWantsToContinueWithDeleting(string name)
        {
            // Returns true only for Yes. No, or any other result, keeps the item.
            return this.MessageBoxLazy.Show(TextsIde.DeleteItemQuery, TextsIde.DeletingHeader + " " + name, Interfaces.PeldevioMessageBoxButtons.YesNo, Interfaces.PeldevioMessageBoxIcon.Question, Interfaces.PeldevioMessageBoxDefaultButton.Button2, Interfaces.PeldevioDialogResult.Yes) == Interfaces.PeldevioDialogResult.Yes;
        }

        private void RefreshControls()
        {
            // Old bindings are cleared first so the controls do not stay bound to the previously
            // selected route. With no selection they are left unbound.
            this.checkBoxAccept.DataBindings.Clear();
            this.checkBoxReturn.DataBindings.Clear();
            this.checkBoxAlarm.DataBindings.Clear();
            this.checkBoxOnlySendValuesForBitAlm.DataBindings.Clear();
            this.listBoxGroups.DataBindings.Clear();
            this.textBoxRetrySeconds.DataBindings.Clear();
            this.textBoxName.DataBindings.Clear();
            this.textBoxReceiver.DataBindings.Clear();
            if (this.SelectedRoute != null)
            {
                // ItemsWithAddress builds a new list on each call, so the list box holds a
                // snapshot. Later receiver changes only show after a rebind, as done in
                // ButtonReceivers_Click and ListBoxGroups_VisibleChanged.
                this.listBoxGroups.DataSource = this.ItemsWithAddress;
                this.listBoxGroups.DisplayMember = "ItemsDisplayMember";
                // Bindings find the route properties by name at run time, so the strings here must
                // match the route's property names exactly. A renamed property fails when binding,
                // not when compiling.
                this.checkBoxAccept.DataBindings.Add("Checked", this.SelectedRoute, "AlarmActionAccnowledge", false, DataSourceUpdateMode.OnPropertyChanged);
                this.checkBoxReturn.DataBindings.Add("Checked", this.SelectedRoute, "AlarmActionOut", false, DataSourceUpdateMode.OnPropertyChanged);
                this.checkBoxAlarm.DataBindings.Add("Checked", this.SelectedRoute, "AlarmActionIn", false, DataSourceUpdateMode.OnPropertyChanged);
                this.checkBoxOnlySendValuesForBitAlm.DataBindings.Add("Checked", this.SelectedRoute, "SendOnlyBitAlarmActions", false, DataSourceUpdateMode.OnPropertyChanged);
                // The false argument turns off formatting for this binding between the text and
                // the Interval value.
                this.textBoxRetrySeconds.DataBindings.Add("Text", this.SelectedRoute, "Interval", false, DataSourceUpdateMode.OnPropertyChanged);
                this.textBoxName.DataBindings.Add("Text", this.SelectedRoute, "Name", false, DataSourceUpdateMode.OnPropertyChanged);
                // The Retries property is bound to textBoxReceiver, and the retry-seconds box
                // shows Interval.
                this.textBoxReceiver.DataBindings.Add("Text", this.SelectedRoute, "Retries", false, DataSourceUpdateMode.OnPropertyChanged);
            }
        }

        /// <summary>
        /// Moves the ListChanged subscription from the old route manager's list to the current one,
        /// then rebinds the route grid.
        /// </summary>
        private void RefreshRouteManager(IRouteManager oldRouteManager)
        {
            if (oldRouteManager != null)
            {
                // The handler is detached from the old route list so a replaced manager no longer
                // triggers refreshes here.
                oldRouteManager.Routes.ListChanged -= this.ListChanged_ControlItemsChanged;
            }
            // Setting DataSource to null first forces a rebind, even when the same list is
            // assigned again.
            this.gridControlRoutes.DataSource = null;

            // RouteManager is read again here, so after a swap this is the new manager's list.
            this.gridControlRoutes.DataSource = this.RouteManager.Routes;
            gridControlRoutes.ShowOnlyPredefinedDetails = true;
            columnName.FieldName = "Name";

            // Paired with the detach above: each call attaches once to the current list and
            // detaches only from the old manager's list.
            this.RouteManager.Routes.ListChanged += this.ListChanged_ControlItemsChanged;
            // Enables the tabs again, based on whether the rebound grid has a focused route.
            this.EnableControls();
        }

        /// <summary>
        /// Virtual, so a derived view can replace how the receivers dialog is opened.
        /// </summary>
        protected virtual void ShowWindowDialog()
        {
            // CreateForm returns null after a logged failure, and then no dialog opens.
            ModifyReceiversWindow window = this.CreateForm();
            if (window == null)
            {
                return;
            }
            // The dialog result is not used here; ButtonReceivers_Click rebinds the list box
            // either way.
            this.ShowReceiversWindow(window);
        }

        /// <summary>
        /// The window service is only checked for presence. The dialog itself is shown through the
        /// window's own ShowDialog.
        /// </summary>
        private bool ShowReceiversWindow(ModifyReceiversWindow window)
        {
            // Without a window service the dialog is not shown and false is returned.
            if (ServiceContainerCF.GetService<IWindowServiceIde>() == null)
            {
                return false;
            }

            System.Windows.WindowExtensions.MakeMainWindowOwner(window);
            // The dialog opens centred on the screen.
            window.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
            bool? dialogResult = window.ShowDialog();
            // ShowDialog on a WPF window returns a value once it closes, so reading Value here
            // does not see null.
            return dialogResult.Value;
        }

        /// <summary>
        /// Returns null when anything fails; the error is logged and the caller then shows no
        /// window.
        /// </summary>
        private ModifyReceiversWindow CreateForm()
        {
            // Stays null if anything in the try block throws before the window is built.
            ModifyReceiversWindow formChildWindow = null;

            try
            {
                // The first pass only checks for contacts missing from the address book. The
                // second pass removes them, and only if the user agrees. If the user declines, the
                // window still opens with those contacts kept.
                bool missingContactsExist = this.CreateAlarmDistributorEmailReceiverList(true);
                // The && short-circuits: with no missing contacts, no prompt is shown and nothing
                // is removed.
                if (missingContactsExist && UserWantsToContinueWithContactsMissingInAddressBook())
                {
                    this.CreateAlarmDistributorEmailReceiverList();
                }
                // The route object itself is handed to the window, so receiver changes made there
                // act on that route.
                formChildWindow = new ModifyReceiversWindow(this.SelectedRoute);
            }
            catch (Exception ex)
            {
                // Only the exception message is logged; the stack trace is not kept.
                logger.Error("Unexpected error occured: " + ex.Message);
            }
            return formChildWindow;
        }

        /// <summary>
        /// Only ContactReceiver entries that are missing from the address book count. With
        /// checkIfThereExists set to true nothing is removed, and the method only reports whether
        /// any exist.
        /// </summary>
        private bool CreateAlarmDistributorEmailReceiverList(bool checkIfThereExists = false)
        {
            bool receiverFound = false;

            List<IReceiver> receivers = new List<IReceiver>();

            // The loop runs over a copy, because the non-checking pass removes items from
            // SelectedRoute.Receivers while iterating.
            receivers.AddRange(this.SelectedRoute.Receivers);

            for (int i = 0; i < receivers.Count; i++)
            {
                // Only ContactReceiver entries are checked; EmailReceiver and any other types are
                // skipped. Example: [email A, contact B missing, contact C present]. The checking
                // pass returns true and removes nothing. The removing pass drops B and also
                // returns true.
                if (!(receivers[i] is ContactReceiver receiver))
                {
                    continue;
                }

                if (receiver.ContactExistsInAddressBook())
                {
                    continue;
                }

                if (!checkIfThereExists)
                {
                    this.SelectedRoute.Receivers.Remove(receiver);
                }

                // Set in both modes, so the removing pass also reports whether it removed
                // anything.
                receiverFound = true;
            }

            return receiverFound;
        }

        /// <summary>
        /// The event arguments carry the old manager, so its list handler can be detached before
        /// the new list is bound.
        /// </summary>
        private void AlarmDistributorDesignerView_OnRouteManagerChanged(object sender, Interfaces.Events.RouteManagerChangedEventArgs e)
        {
            this.RefreshRouteManager(e.OldRouteManager);
            // Runs after the grid is rebound, so SelectedRoute already reflects the new manager's
            // routes.
            this.RefreshControls();
        }

        /// <summary>
        /// The order matters: enable the controls, rebind the details, then reload the jobs of the
        /// newly focused route.
        /// </summary>
        private void GridViewRoutesSelectedRoutes_FocusedRowChanged(object sender, EventArgs e)
        {
            this.EnableControls();
            this.RefreshControls();
            this.UpdateGridSchedulerJobs();
        }

        /// <summary>
        /// Runs for any change the route list reports. The job grid is not reloaded here; only a
        /// focus change does that.
        /// </summary>
        private void ListChanged_ControlItemsChanged(object sender, System.ComponentModel.ListChangedEventArgs e)
        {
            this.EnableControls();
            this.RefreshControls();
        }

        private void ButtonAddRoute_Click(object sender, EventArgs e)
        {
            // A thin wrapper kept as the click handler that Configure attaches to the add button.
            this.AddRoute_Clicked(sender, e);
        }

        private void ButtonDeleteRoute_Click(object sender, EventArgs e)
        {
            this.DeleteRoute_Clicked(sender, e);
        }

        /// <summary>
        /// Only the Delete key acts; other keys pass through untouched.
        /// </summary>
        private void GridRoutes_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Delete)
            {
                this.DeleteRoute_Clicked(sender, e);
            }
        }

        /// <summary>
        /// Same Delete-key handling as the route grid, routed to the job delete path.
        /// </summary>
        private void GridSchedulerJob_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Delete)
            {
                this.DeleteSchedulerJob_Clicked(sender, e);
            }
        }

        /// <summary>
        /// The check is on the focused route's Name compared with string.Empty, so a null name does
        /// not trigger the warning.
        /// </summary>
        private void GridViewRoutes_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            // This only warns; the empty name is kept. It throws if no route is selected.
            if (SelectedRoute.Name == string.Empty)
            {
                // Uses the WinForms MessageBox directly, not the MessageBoxLazy service.
                System.Windows.Forms.MessageBox.Show(Resources.Texts.TextsIde.RouteNameCanNotBeEmpty);
            }
        }

        /// <summary>
        /// The route's tabs can be edited only while a route is selected.
        /// </summary>
        private void EnableControls()
        {
            this.tabControl1.Enabled = this.SelectedRoute != null;
        }

        /// <summary>
        /// The null check matters because ItemsWithAddress throws when no route is selected.
        /// </summary>
        private void ButtonReceivers_Click(object sender, EventArgs e)
        {
            if (this.SelectedRoute == null)
            {
                return;
            }
            this.ShowWindowDialog();
            // Rebound after the dialog, because the receivers may have changed there.
            this.listBoxGroups.DataSource = this.ItemsWithAddress;
            // The display member must name a property on the receiver objects.
            this.listBoxGroups.DisplayMember = "ItemsDisplayMember";
        }

        private void ButtonAbout_Click(object sender, EventArgs e)
        {
            // Passes the button's own text to the base view's property-settings display.
            base.ShowPropertySettings(buttonPropertySettings.Text);
        }

        private void HelpLinkLabel_Click(object sender, EventArgs e)
        {
            // The static root project item can be null, in which case the click does nothing.
            var item = AlarmDistributorServerProjectItem.AlarmDistributorRootProjectItem;
            if (item == null)
            {
                return;
            }
            item.Show();
        }

        private void ButtonAddSchedulerJob_Click(object sender, EventArgs e)
        {
            this.AddSchedulerJob_Clicked(sender, e);
        }

        private void ButtonDeleteSchedulerJob_Click(object sender, EventArgs e)
        {
            this.DeleteSchedulerJob_Clicked(sender, e);
        }

        /// <summary>
        /// Runs when focus leaves the job grid while the current row is not a SchedulerJob. The
        /// pending row edit is cancelled, and then the last job of the route, added for the new row, is removed.
        /// </summary>
        private void GridControlScheduleJobList_Leave(object sender, EventArgs e)
        {
            // The check uses the concrete SchedulerJob class, so a row of any other type,
            // including an unfinished new row, goes on to the cleanup.
            if (this.gridControlScheduleJobList.GridView == null || this.gridControlScheduleJobList.CurrentRow is SchedulerJob)
            {
                return;
            }

            // The pending row edit is cancelled before the list is touched.
            this.gridControlScheduleJobList.GridView.CancelUpdateCurrentRow();

            // The count guard prevents RemoveAt(-1), which would throw on an empty list. Example:
            // with 3 jobs, index 2 is removed.
            if (SelectedRoute.SchedulerJobs.Count > 0) 
            {
                // Removes the last job, which is the one added for the new row if the route
                // appended it.
                SelectedRoute.SchedulerJobs.RemoveAt(SelectedRoute.SchedulerJobs.Count - 1);
            }
        }

        /// <summary>
        /// Runs before any cell editor in the job grid opens. Only the day column is considered;
        /// every other column opens normally.
        /// </summary>
        private void ControlScheduleJobList_ShowingEditor(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (!(sender is GridView gridView) || gridView.FocusedColumn != dayofweek)
            {
                return;
            }

            // Example: in a Periodically row, Cancel is true and the day stays fixed. In a Daily
            // row, the editor opens.
            e.Cancel = this.IsJobPeriodicalForThisRow(gridView);
        }

        private bool IsJobPeriodicalForThisRow(GridView gridview)
        {
            // If the cell is null, Convert.ToString returns an empty string, the comparison is
            // false, and the editor is allowed to open.
            var focusedRow = gridview.FocusedRowHandle;
            // The comparison is done on the enum name as a string, because the cell value is
            // converted to text.
            return Convert.ToString(gridview.GetRowCellValue(focusedRow, columnPeriod)) == SchedulerJobPeriods.Periodically.ToString();
        }

        private void ListBoxGroups_VisibleChanged(object sender, EventArgs e)
        {
            // Rebinding needs a route with a receiver list; otherwise the current binding is kept.
            if (this.SelectedRoute?.Receivers == null)
            {
                return;
            }

            // Setting DataSource to null first forces the list box to reread the freshly built
            // list.
            this.listBoxGroups.DataSource = null;
            // The list is rebuilt here, so receivers changed elsewhere appear once the list box
            // becomes visible again.
            this.listBoxGroups.DataSource = this.ItemsWithAddress;
            this.listBoxGroups.DisplayMember = "ItemsDisplayMember";
        }

        /// <summary>
        /// Releases the component container, which holds both grid controls, and then the base
        /// view's resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds and lays out all controls from the resource file, with layout suspended during
        /// setup. The job columns are bound by FieldName to the job properties Name, Period, Day,
        /// StartTime, StartDate, StopTime and Retries, so those names must match the job type. Some
        /// values set here are replaced later: MultiSelect is turned off in Configure, and
        /// checkBoxAccept's initial checked state gives way to its route binding.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AlarmDistributorDesignerView));
            this.panel = new System.Windows.Forms.Panel();
            this.gridControlRoutes = new PeldevioGridControl(this.components);
            this.gridViewRoutes = new PeldevioGridRowSelectionView();
            this.columnName = new PeldevioGridColumn();
            this.repositoryItemTextEditName = new RepositoryItemTextEdit();
            this.repositoryItemComboBoxReceiver = new RepositoryItemComboBox();
            this.repositoryItemTextEditRetrySeconds = new RepositoryItemTextEdit();
            this.label3 = new System.Windows.Forms.Label();
            this.buttonPropertySettings = new System.Windows.Forms.Button();
            this.buttonEdit = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.receiverTabPage = new System.Windows.Forms.TabPage();
            this.buttonProjectItem = new System.Windows.Forms.Button();
            this.butReceivers = new System.Windows.Forms.Button();
            this.listBoxGroups = new System.Windows.Forms.ListBox();
            this.labelGroups = new System.Windows.Forms.Label();
            this.generalSettingsTabPage = new System.Windows.Forms.TabPage();
            this.groupBoxRoute = new System.Windows.Forms.GroupBox();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.textBoxName = new System.Windows.Forms.TextBox();
            this.labelName = new System.Windows.Forms.Label();
            this.textBoxReceiver = new System.Windows.Forms.TextBox();
            this.labelReceiver = new System.Windows.Forms.Label();
            this.labelPriority = new System.Windows.Forms.Label();
            this.textBoxRetrySeconds = new System.Windows.Forms.TextBox();
            this.notificationGroupBox = new System.Windows.Forms.GroupBox();
            this.checkBoxOnlySendValuesForBitAlm = new System.Windows.Forms.CheckBox();
            this.checkBoxAlarm = new System.Windows.Forms.CheckBox();
            this.checkBoxReturn = new System.Windows.Forms.CheckBox();
            this.checkBoxAccept = new System.Windows.Forms.CheckBox();
            this.tabPageSchedunerJob = new System.Windows.Forms.TabPage();
            this.panel1 = new System.Windows.Forms.Panel();
            this.gridControlScheduleJobList = new PeldevioGridControl(this.components);
            this.bandedGridView = new PeldevioGridRowSelectionView(new Lazy<IProtectableItemServiceIde>(() => new ProtectableItemIgnoreServiceIde()));
            this.bandedGridColumnName = new PeldevioGridColumn();
            this.repositoryItemTextEdit = new RepositoryItemTextEdit();
            this.columnPeriod = new PeldevioGridColumn();
            this.repositoryItemImageComboBoxPeriod = new RepositoryItemImageComboBox();
            this.dayofweek = new PeldevioGridColumn();
            this.repositoryItemImageComboBoxDay = new RepositoryItemImageComboBox();
            this.gridBandStartTime = new PeldevioGridColumn();
            this.repositoryItemTimeEditStartTime = new RepositoryItemTimeEdit();
            this.gridBandStartDate = new PeldevioGridColumn();
            this.repositoryItemDateEditStart = new RepositoryItemDateEdit();
            this.gridBandStoptime = new PeldevioGridColumn();
            this.repositoryItemTimeEditStopTime = new RepositoryItemTimeEdit();
            this.gridBandRetries = new PeldevioGridColumn();
            this.repositoryItemTextEditRetries = new RepositoryItemTextEdit();
            this.repositoryItemDateEditStop = new RepositoryItemDateEdit();
            this.deleteSchedulerJobButton = new System.Windows.Forms.Button();
            this.addSchedulerJobButton = new System.Windows.Forms.Button();
            this.panel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridControlRoutes)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridViewRoutes)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemTextEditName)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemComboBoxReceiver)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemTextEditRetrySeconds)).BeginInit();
            this.tabControl1.SuspendLayout();
            this.receiverTabPage.SuspendLayout();
            this.generalSettingsTabPage.SuspendLayout();
            this.groupBoxRoute.SuspendLayout();
            this.notificationGroupBox.SuspendLayout();
            this.tabPageSchedunerJob.SuspendLayout();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridControlScheduleJobList)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.bandedGridView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemTextEdit)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemImageComboBoxPeriod)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemImageComboBoxDay)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemTimeEditStartTime)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemDateEditStart)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemTimeEditStopTime)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemTextEditRetries)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemDateEditStop)).BeginInit();
            this.SuspendLayout();
            // 
            // panel
            // 
            this.panel.BackColor = System.Drawing.Color.White;
            this.panel.Controls.Add(this.gridControlRoutes);
            this.panel.Controls.Add(this.label3);
            this.panel.Controls.Add(this.buttonPropertySettings);
            this.panel.Controls.Add(this.buttonEdit);
            this.panel.Controls.Add(this.buttonCancel);
            this.panel.Controls.Add(this.tabControl1);
            resources.ApplyResources(this.panel, "panel");
            this.panel.Name = "panel";
            // 
            // gridControlRoutes
            // 
            this.gridControlRoutes.AllowAddNewRow = true;
            this.gridControlRoutes.AllowDeleteRow = false;
            this.gridControlRoutes.AllowEditRow = true;
            resources.ApplyResources(this.gridControlRoutes, "gridControlRoutes");
            this.gridControlRoutes.AutoCommitAllRows = false;
            this.gridControlRoutes.DesignerLoaderHost = null;
            this.gridControlRoutes.EmbeddedNavigator.Name = "";
            this.gridControlRoutes.LookAndFeel.SkinName = "Office 2013";
            this.gridControlRoutes.LookAndFeel.UseDefaultLookAndFeel = false;
            this.gridControlRoutes.MainView = this.gridViewRoutes;
            this.gridControlRoutes.Name = "gridControlRoutes";
            this.gridControlRoutes.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
                this.repositoryItemComboBoxReceiver,
                this.repositoryItemTextEditName,
                this.repositoryItemTextEditRetrySeconds});
            this.gridControlRoutes.ViewCollection.AddRange(new BaseView[] {
                this.gridViewRoutes});
            // 
            // gridViewRoutes
            // 
            this.gridViewRoutes.Appearance.EvenRow.BackColor = System.Drawing.Color.FromArgb(50, 220, 220, 220);
            this.gridViewRoutes.Appearance.EvenRow.BackColor2 = System.Drawing.Color.GhostWhite;
            this.gridViewRoutes.Appearance.EvenRow.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.ForwardDiagonal;
            this.gridViewRoutes.Appearance.EvenRow.Options.UseBackColor = true;
            this.gridViewRoutes.Appearance.FocusedCell.BackColor = System.Drawing.Color.FromArgb(51, 153, 255);
            this.gridViewRoutes.Appearance.FocusedCell.ForeColor = System.Drawing.Color.FromArgb(255, 255, 255);
            this.gridViewRoutes.Appearance.FocusedCell.Options.UseBackColor = true;
            this.gridViewRoutes.Appearance.FocusedCell.Options.UseForeColor = true;
            this.gridViewRoutes.Appearance.FocusedRow.BackColor = System.Drawing.Color.FromArgb(51, 133, 225);
            this.gridViewRoutes.Appearance.FocusedRow.ForeColor = System.Drawing.Color.FromArgb(255, 255, 255);
            this.gridViewRoutes.Appearance.FocusedRow.Options.UseBackColor = true;
            this.gridViewRoutes.Appearance.FocusedRow.Options.UseForeColor = true;
            this.gridViewRoutes.Appearance.SelectedRow.BackColor = System.Drawing.Color.FromArgb(51, 133, 225);
            this.gridViewRoutes.Appearance.SelectedRow.ForeColor = System.Drawing.Color.FromArgb(255, 255, 255);
            this.gridViewRoutes.Appearance.SelectedRow.Options.UseBackColor = true;
            this.gridViewRoutes.Appearance.SelectedRow.Options.UseForeColor = true;
            this.gridViewRoutes.AutoCommitAllRows = false;
            this.gridViewRoutes.Columns.AddRange(new BandedGridColumn[] {
                this.columnName});
            this.gridViewRoutes.FireSelectionDoneOnDoubleClick = false;
            this.gridViewRoutes.GridControl = this.gridControlRoutes;
            this.gridViewRoutes.HorzScrollStep = 10;
            this.gridViewRoutes.Name = "gridViewRoutes";
            this.gridViewRoutes.OptionsSelection.MultiSelect = true;
            // 
            // columnName
            // 
            resources.ApplyResources(this.columnName, "columnName");
            this.columnName.ColumnEdit = this.repositoryItemTextEditName;
            this.columnName.CustomDataType = null;
            this.columnName.FieldName = "Name";
            this.columnName.Name = "columnName";
            this.columnName.OptionsColumn.AllowMove = false;
            this.columnName.OptionsFilter.AllowFilter = false;
            // 
            // repositoryItemTextEditName
            // 
            resources.ApplyResources(this.repositoryItemTextEditName, "repositoryItemTextEditName");
            this.repositoryItemTextEditName.Name = "repositoryItemTextEditName";
            // 
            // repositoryItemComboBoxReceiver
            // 
            resources.ApplyResources(this.repositoryItemComboBoxReceiver, "repositoryItemComboBoxReceiver");
            this.repositoryItemComboBoxReceiver.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
                new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.repositoryItemComboBoxReceiver.ImmediatePopup = true;
            this.repositoryItemComboBoxReceiver.Name = "repositoryItemComboBoxReceiver";
            this.repositoryItemComboBoxReceiver.ShowPopupShadow = false;
            this.repositoryItemComboBoxReceiver.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            // 
            // repositoryItemTextEditRetrySeconds
            // 
            resources.ApplyResources(this.repositoryItemTextEditRetrySeconds, "repositoryItemTextEditRetrySeconds");
            this.repositoryItemTextEditRetrySeconds.Name = "repositoryItemTextEditRetrySeconds";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // buttonPropertySettings
            // 
            resources.ApplyResources(this.buttonPropertySettings, "buttonPropertySettings");
            this.buttonPropertySettings.Name = "buttonPropertySettings";
            this.buttonPropertySettings.UseVisualStyleBackColor = true;
            // 
            // buttonEdit
            // 
            resources.ApplyResources(this.buttonEdit, "buttonEdit");
            this.buttonEdit.Name = "buttonEdit";
            this.buttonEdit.UseVisualStyleBackColor = true;
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.receiverTabPage);
            this.tabControl1.Controls.Add(this.generalSettingsTabPage);
            this.tabControl1.Controls.Add(this.tabPageSchedunerJob);
            resources.ApplyResources(this.tabControl1, "tabControl1");
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            // 
            // receiverTabPage
            // 
            this.receiverTabPage.Controls.Add(this.buttonProjectItem);
            this.receiverTabPage.Controls.Add(this.butReceivers);
            this.receiverTabPage.Controls.Add(this.listBoxGroups);
            this.receiverTabPage.Controls.Add(this.labelGroups);
            resources.ApplyResources(this.receiverTabPage, "receiverTabPage");
            this.receiverTabPage.Name = "receiverTabPage";
            this.receiverTabPage.UseVisualStyleBackColor = true;
            // 
            // buttonProjectItem
            // 
            resources.ApplyResources(this.buttonProjectItem, "buttonProjectItem");
            this.buttonProjectItem.Name = "buttonProjectItem";
            this.buttonProjectItem.Tag = "ProjectItem";
            this.buttonProjectItem.UseVisualStyleBackColor = true;
            // 
            // butReceivers
            // 
            resources.ApplyResources(this.butReceivers, "butReceivers");
            this.butReceivers.Name = "butReceivers";
            this.butReceivers.UseVisualStyleBackColor = true;
            // 
            // listBoxGroups
            // 
            this.listBoxGroups.FormattingEnabled = true;
            resources.ApplyResources(this.listBoxGroups, "listBoxGroups");
            this.listBoxGroups.Name = "listBoxGroups";
            // 
            // labelGroups
            // 
            resources.ApplyResources(this.labelGroups, "labelGroups");
            this.labelGroups.Name = "labelGroups";
            // 
            // generalSettingsTabPage
            // 
            this.generalSettingsTabPage.Controls.Add(this.groupBoxRoute);
            this.generalSettingsTabPage.Controls.Add(this.notificationGroupBox);
            resources.ApplyResources(this.generalSettingsTabPage, "generalSettingsTabPage");
            this.generalSettingsTabPage.Name = "generalSettingsTabPage";
            this.generalSettingsTabPage.UseVisualStyleBackColor = true;
            // 
            // groupBoxRoute
            // 
            this.groupBoxRoute.Controls.Add(this.labelControl1);
            this.groupBoxRoute.Controls.Add(this.textBoxName);
            this.groupBoxRoute.Controls.Add(this.labelName);
            this.groupBoxRoute.Controls.Add(this.textBoxReceiver);
            this.groupBoxRoute.Controls.Add(this.labelReceiver);
            this.groupBoxRoute.Controls.Add(this.labelPriority);
            this.groupBoxRoute.Controls.Add(this.textBoxRetrySeconds);
            resources.ApplyResources(this.groupBoxRoute, "groupBoxRoute");
            this.groupBoxRoute.Name = "groupBoxRoute";
            this.groupBoxRoute.TabStop = false;
            // 
            // labelControl1
            // 
            this.labelControl1.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.labelControl1.Appearance.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.labelControl1.Appearance.Options.UseFont = true;
            this.labelControl1.Appearance.Options.UseForeColor = true;
            this.labelControl1.Appearance.Options.UseTextOptions = true;
            this.labelControl1.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Top;
            this.labelControl1.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.NoWrap;
            resources.ApplyResources(this.labelControl1, "labelControl1");
            this.labelControl1.Name = "labelControl1";
            // 
            // textBoxName
            // 
            resources.ApplyResources(this.textBoxName, "textBoxName");
            this.textBoxName.Name = "textBoxName";
            // 
            // labelName
            // 
            resources.ApplyResources(this.labelName, "labelName");
            this.labelName.Name = "labelName";
            // 
            // textBoxReceiver
            // 
            resources.ApplyResources(this.textBoxReceiver, "textBoxReceiver");
            this.textBoxReceiver.Name = "textBoxReceiver";
            // 
            // labelReceiver
            // 
            resources.ApplyResources(this.labelReceiver, "labelReceiver");
            this.labelReceiver.Name = "labelReceiver";
            // 
            // labelPriority
            // 
            resources.ApplyResources(this.labelPriority, "labelPriority");
            this.labelPriority.Name = "labelPriority";
            // 
            // textBoxRetrySeconds
            // 
            resources.ApplyResources(this.textBoxRetrySeconds, "textBoxRetrySeconds");
            this.textBoxRetrySeconds.Name = "textBoxRetrySeconds";
            // 
            // notificationGroupBox
            // 
            this.notificationGroupBox.Controls.Add(this.checkBoxOnlySendValuesForBitAlm);
            this.notificationGroupBox.Controls.Add(this.checkBoxAlarm);
            this.notificationGroupBox.Controls.Add(this.checkBoxReturn);
            this.notificationGroupBox.Controls.Add(this.checkBoxAccept);
            resources.ApplyResources(this.notificationGroupBox, "notificationGroupBox");
            this.notificationGroupBox.Name = "notificationGroupBox";
            this.notificationGroupBox.TabStop = false;
            // 
            // checkBoxOnlySendValuesForBitAlm
            // 
            resources.ApplyResources(this.checkBoxOnlySendValuesForBitAlm, "checkBoxOnlySendValuesForBitAlm");
            this.checkBoxOnlySendValuesForBitAlm.Name = "checkBoxOnlySendValuesForBitAlm";
            this.checkBoxOnlySendValuesForBitAlm.UseVisualStyleBackColor = true;
            // 
            // checkBoxAlarm
            // 
            resources.ApplyResources(this.checkBoxAlarm, "checkBoxAlarm");
            this.checkBoxAlarm.Name = "checkBoxAlarm";
            this.checkBoxAlarm.UseVisualStyleBackColor = true;
            // 
            // checkBoxReturn
            // 
            resources.ApplyResources(this.checkBoxReturn, "checkBoxReturn");
            this.checkBoxReturn.Name = "checkBoxReturn";
            this.checkBoxReturn.UseVisualStyleBackColor = true;
            // 
            // checkBoxAccept
            // 
            resources.ApplyResources(this.checkBoxAccept, "checkBoxAccept");
            this.checkBoxAccept.Checked = true;
            this.checkBoxAccept.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxAccept.Name = "checkBoxAccept";
            this.checkBoxAccept.UseVisualStyleBackColor = true;
            // 
            // tabPageSchedunerJob
            // 
            resources.ApplyResources(this.tabPageSchedunerJob, "tabPageSchedunerJob");
            this.tabPageSchedunerJob.Controls.Add(this.panel1);
            this.tabPageSchedunerJob.Controls.Add(this.deleteSchedulerJobButton);
            this.tabPageSchedunerJob.Controls.Add(this.addSchedulerJobButton);
            this.tabPageSchedunerJob.Name = "tabPageSchedunerJob";
            this.tabPageSchedunerJob.UseVisualStyleBackColor = true;
            // 
            // panel1
            // 
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Controls.Add(this.gridControlScheduleJobList);
            this.panel1.Name = "panel1";
            // 
            // gridControlScheduleJobList
            // 
            this.gridControlScheduleJobList.AllowAddNewRow = true;
            this.gridControlScheduleJobList.AllowDeleteRow = false;
            this.gridControlScheduleJobList.AllowEditRow = true;
            resources.ApplyResources(this.gridControlScheduleJobList, "gridControlScheduleJobList");
            this.gridControlScheduleJobList.AutoCommitAllRows = false;
            this.gridControlScheduleJobList.DesignerLoaderHost = null;
            this.gridControlScheduleJobList.EmbeddedNavigator.Name = "";
            this.gridControlScheduleJobList.LookAndFeel.SkinName = "Office 2013";
            this.gridControlScheduleJobList.LookAndFeel.UseDefaultLookAndFeel = false;
            this.gridControlScheduleJobList.MainView = this.bandedGridView;
            this.gridControlScheduleJobList.Name = "gridControlScheduleJobList";
            this.gridControlScheduleJobList.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
                this.repositoryItemTextEdit,
                this.repositoryItemDateEditStop,
                this.repositoryItemDateEditStart,
                this.repositoryItemTimeEditStartTime,
                this.repositoryItemTimeEditStopTime,
                this.repositoryItemImageComboBoxPeriod,
                this.repositoryItemImageComboBoxDay,
                this.repositoryItemTextEditRetries});
            this.gridControlScheduleJobList.ViewCollection.AddRange(new BaseView[] {
                this.bandedGridView});
            // 
            // bandedGridView
            // 
            this.bandedGridView.Appearance.EvenRow.BackColor = System.Drawing.Color.FromArgb(50, 220, 220, 220);
            this.bandedGridView.Appearance.EvenRow.BackColor2 = System.Drawing.Color.GhostWhite;
            this.bandedGridView.Appearance.EvenRow.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.ForwardDiagonal;
            this.bandedGridView.Appearance.EvenRow.Options.UseBackColor = true;
            this.bandedGridView.Appearance.FocusedCell.BackColor = System.Drawing.Color.FromArgb(51, 153, 255);
            this.bandedGridView.Appearance.FocusedCell.ForeColor = System.Drawing.Color.FromArgb(255, 255, 255);
            this.bandedGridView.Appearance.FocusedCell.Options.UseBackColor = true;
            this.bandedGridView.Appearance.FocusedCell.Options.UseForeColor = true;
            this.bandedGridView.Appearance.FocusedRow.BackColor = System.Drawing.Color.FromArgb(51, 133, 225);
            this.bandedGridView.Appearance.FocusedRow.ForeColor = System.Drawing.Color.FromArgb(255, 255, 255);
            this.bandedGridView.Appearance.FocusedRow.Options.UseBackColor = true;
            this.bandedGridView.Appearance.FocusedRow.Options.UseForeColor = true;
            this.bandedGridView.Appearance.SelectedRow.BackColor = System.Drawing.Color.FromArgb(51, 133, 225);
            this.bandedGridView.Appearance.SelectedRow.ForeColor = System.Drawing.Color.FromArgb(255, 255, 255);
            this.bandedGridView.Appearance.SelectedRow.Options.UseBackColor = true;
            this.bandedGridView.Appearance.SelectedRow.Options.UseForeColor = true;
            this.bandedGridView.AutoCommitAllRows = false;
            this.bandedGridView.Columns.AddRange(new BandedGridColumn[] {
                this.bandedGridColumnName,
                this.columnPeriod,
                this.dayofweek,
                this.gridBandStartTime,
                this.gridBandStartDate,
                this.gridBandStoptime,
                this.gridBandRetries});
            this.bandedGridView.FireSelectionDoneOnDoubleClick = false;
            this.bandedGridView.GridControl = this.gridControlScheduleJobList;
            this.bandedGridView.HorzScrollStep = 10;
            this.bandedGridView.Name = "bandedGridView";
            this.bandedGridView.OptionsCustomization.AllowColumnMoving = false;
            // 
            // bandedGridColumnName
            // 
            resources.ApplyResources(this.bandedGridColumnName, "bandedGridColumnName");
            this.bandedGridColumnName.ColumnEdit = this.repositoryItemTextEdit;
            this.bandedGridColumnName.CustomDataType = null;
            this.bandedGridColumnName.FieldName = "Name";
            this.bandedGridColumnName.Name = "bandedGridColumnName";
            this.bandedGridColumnName.OptionsColumn.AllowMove = false;
            this.bandedGridColumnName.OptionsFilter.AllowFilter = false;
            // 
            // repositoryItemTextEdit
            // 
            resources.ApplyResources(this.repositoryItemTextEdit, "repositoryItemTextEdit");
            this.repositoryItemTextEdit.Name = "repositoryItemTextEdit";
            this.repositoryItemTextEdit.ReadOnly = true;
            // 
            // columnPeriod
            // 
            resources.ApplyResources(this.columnPeriod, "columnPeriod");
            this.columnPeriod.ColumnEdit = this.repositoryItemImageComboBoxPeriod;
            this.columnPeriod.CustomDataType = null;
            this.columnPeriod.FieldName = "Period";
            this.columnPeriod.Name = "columnPeriod";
            // 
            // repositoryItemImageComboBoxPeriod
            // 
            resources.ApplyResources(this.repositoryItemImageComboBoxPeriod, "repositoryItemImageComboBoxPeriod");
            this.repositoryItemImageComboBoxPeriod.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
                new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.repositoryItemImageComboBoxPeriod.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Custom;
            this.repositoryItemImageComboBoxPeriod.DropDownRows = 2;
            this.repositoryItemImageComboBoxPeriod.EditFormat.FormatType = DevExpress.Utils.FormatType.Custom;
            this.repositoryItemImageComboBoxPeriod.Name = "repositoryItemImageComboBoxPeriod";
            // 
            // dayofweek
            // 
            resources.ApplyResources(this.dayofweek, "dayofweek");
            this.dayofweek.ColumnEdit = this.repositoryItemImageComboBoxDay;
            this.dayofweek.CustomDataType = null;
            this.dayofweek.FieldName = "Day";
            this.dayofweek.Name = "dayofweek";
            // 
            // repositoryItemImageComboBoxDay
            // 
            resources.ApplyResources(this.repositoryItemImageComboBoxDay, "repositoryItemImageComboBoxDay");
            this.repositoryItemImageComboBoxDay.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
                new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Minus)});
            this.repositoryItemImageComboBoxDay.Mask.AutoComplete = ((DevExpress.XtraEditors.Mask.AutoCompleteType)(resources.GetObject("repositoryItemImageComboBoxDay.Mask.AutoComplete")));
            this.repositoryItemImageComboBoxDay.Name = "repositoryItemImageComboBoxDay";
            // 
            // gridBandStartTime
            // 
            resources.ApplyResources(this.gridBandStartTime, "gridBandStartTime");
            this.gridBandStartTime.ColumnEdit = this.repositoryItemTimeEditStartTime;
            this.gridBandStartTime.CustomDataType = null;
            this.gridBandStartTime.FieldName = "StartTime";
            this.gridBandStartTime.Name = "gridBandStartTime";
            // 
            // repositoryItemTimeEditStartTime
            // 
            resources.ApplyResources(this.repositoryItemTimeEditStartTime, "repositoryItemTimeEditStartTime");
            this.repositoryItemTimeEditStartTime.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
                new DevExpress.XtraEditors.Controls.EditorButton()});
            this.repositoryItemTimeEditStartTime.Name = "repositoryItemTimeEditStartTime";
            this.repositoryItemTimeEditStartTime.AllowNullInput = DevExpress.Utils.DefaultBoolean.False;
            // 
            // gridBandStartDate
            // 
            resources.ApplyResources(this.gridBandStartDate, "gridBandStartDate");
            this.gridBandStartDate.ColumnEdit = this.repositoryItemDateEditStart;
            this.gridBandStartDate.CustomDataType = null;
            this.gridBandStartDate.FieldName = "StartDate";
            this.gridBandStartDate.Name = "gridBandStartDate";
            // 
            // repositoryItemDateEditStart
            // 
            resources.ApplyResources(this.repositoryItemDateEditStart, "repositoryItemDateEditStart");
            this.repositoryItemDateEditStart.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
                new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.repositoryItemDateEditStart.Name = "repositoryItemDateEditStart";
            this.repositoryItemDateEditStart.AllowNullInput = DevExpress.Utils.DefaultBoolean.False;
            this.repositoryItemDateEditStart.VistaTimeProperties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
                new DevExpress.XtraEditors.Controls.EditorButton()});
            // 
            // gridBandStoptime
            // 
            resources.ApplyResources(this.gridBandStoptime, "gridBandStoptime");
            this.gridBandStoptime.ColumnEdit = this.repositoryItemTimeEditStopTime;
            this.gridBandStoptime.CustomDataType = null;
            this.gridBandStoptime.FieldName = "StopTime";
            this.gridBandStoptime.Name = "gridBandStoptime";
            // 
            // repositoryItemTimeEditStopTime
            // 
            resources.ApplyResources(this.repositoryItemTimeEditStopTime, "repositoryItemTimeEditStopTime");
            this.repositoryItemTimeEditStopTime.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
                new DevExpress.XtraEditors.Controls.EditorButton()});
            this.repositoryItemTimeEditStopTime.Name = "repositoryItemTimeEditStopTime";
            this.repositoryItemTimeEditStopTime.AllowNullInput = DevExpress.Utils.DefaultBoolean.False;
            // 
            // gridBandRetries
            // 
            resources.ApplyResources(this.gridBandRetries, "gridBandRetries");
            this.gridBandRetries.ColumnEdit = this.repositoryItemTextEditRetries;
            this.gridBandRetries.CustomDataType = null;
            this.gridBandRetries.FieldName = "Retries";
            this.gridBandRetries.Name = "gridBandRetries";
            // 
            // repositoryItemTextEditRetries
            // 
            resources.ApplyResources(this.repositoryItemTextEditRetries, "repositoryItemTextEditRetries");
            this.repositoryItemTextEditRetries.Name = "repositoryItemTextEditRetries";
            this.repositoryItemTextEditRetries.ReadOnly = true;
            // 
            // repositoryItemDateEditStop
            // 
            resources.ApplyResources(this.repositoryItemDateEditStop, "repositoryItemDateEditStop");
            this.repositoryItemDateEditStop.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
                new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.repositoryItemDateEditStop.DisplayFormat.FormatString = "d";
            this.repositoryItemDateEditStop.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Custom;
            this.repositoryItemDateEditStop.Name = "repositoryItemDateEditStop";
            this.repositoryItemDateEditStop.AllowNullInput = DevExpress.Utils.DefaultBoolean.False;
            this.repositoryItemDateEditStop.VistaTimeProperties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
                new DevExpress.XtraEditors.Controls.EditorButton()});
            // 
            // deleteSchedulerJobButton
            // 
            resources.ApplyResources(this.deleteSchedulerJobButton, "deleteSchedulerJobButton");
            this.deleteSchedulerJobButton.Name = "deleteSchedulerJobButton";
            this.deleteSchedulerJobButton.UseVisualStyleBackColor = true;
            // 
            // addSchedulerJobButton
            // 
            resources.ApplyResources(this.addSchedulerJobButton, "addSchedulerJobButton");
            this.addSchedulerJobButton.Name = "addSchedulerJobButton";
            this.addSchedulerJobButton.UseVisualStyleBackColor = true;
            // 
            // AlarmDistributorDesignerView
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panel);
            this.Name = "AlarmDistributorDesignerView";
            this.Controls.SetChildIndex(this.panel, 0);
            this.panel.ResumeLayout(false);
            this.panel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridControlRoutes)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridViewRoutes)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemTextEditName)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemComboBoxReceiver)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemTextEditRetrySeconds)).EndInit();
            this.tabControl1.ResumeLayout(false);
            this.receiverTabPage.ResumeLayout(false);
            this.receiverTabPage.PerformLayout();
            this.generalSettingsTabPage.ResumeLayout(false);
            this.groupBoxRoute.ResumeLayout(false);
            this.groupBoxRoute.PerformLayout();
            this.notificationGroupBox.ResumeLayout(false);
            this.notificationGroupBox.PerformLayout();
            this.tabPageSchedunerJob.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gridControlScheduleJobList)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bandedGridView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemTextEdit)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemImageComboBoxPeriod)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemImageComboBoxDay)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemTimeEditStartTime)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemDateEditStart)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemTimeEditStopTime)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemTextEditRetries)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemDateEditStop)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
