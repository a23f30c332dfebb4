/*
 * Lets the user create or edit a route: its name, three filter texts, four state flags, its
 * receivers and its scheduler jobs. The one-argument constructor opens add mode, with no target
 * route and a scratch route from the route manager that only collects receivers. The two-argument
 * constructor loads an existing route into the fields and the job list. OK checks the name, then
 * either builds and registers a new route or writes the fields back onto the existing one, and
 * saves configuration through a server object looked up by name.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Peldevio.ApplicationFramework.Common.MultiLanguage;
using Peldevio.ApplicationFramework.Controls.Runtime;
using Peldevio.ApplicationFramework.Interfaces;
using Core.Api.GlobalReference;
using Core.Api.Service;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Controls.Dialogs.AlarmDistributor
{
	public class RoutesConfigurationAddEdit : FormBase
	{
		/// <summary>
		/// Route being edited; it stays null in add mode, and the handlers use that null to tell
		/// the two modes apart.
		/// </summary>
		private readonly IRoute route;

		/// <summary>
		/// Scratch route made by every constructor call; in add mode it only holds receivers chosen
		/// in the receivers dialog, which OK copies onto the route that is actually registered.
		/// </summary>
		private readonly IRoute newRoute;

		private readonly IRouteManager routeManager;

		/// <summary>
		/// AddressBook and alarmDistributorServer resolve this on first use and look up their
		/// objects by name on each access.
		/// </summary>
		private readonly ILazy<IGlobalReferenceService> serviceReference;

		private IContainer components;

		private CheckBox inactiveStatusEnable;

		private CheckBox activeStateEnableCheckbox;

		private CheckBox acknowledgeStateCheckbox;

		private CheckBox normalStatusEnabled;

		private Label label5;

		private Button okButton;

		private Button cancelButton;

		private Label label1;

		private Label label2;

		private Label label3;

		private TextBox filterAlarmItemDisplayNameTextbox;

		private TextBox filterAlarmGroupNameTextbox;

		private TextBox filterAlarmItemDisplayTextTextbox;

		private TextBox nameTextbox;

		private Button modifyReceiversButton;

		private TabControl routeTab;

		private TabPage routeParametersTab;

		private Label usageDescription;

		private TabPage triggerEnablingTab;

		private TabPage jobsTab;

		private ListBox schedulerJobsListbox;

		private Label label4;

		private Button editSchedulerJobButton;

		private Button deleteSchedulerJobButton;

		private Button CreateNewSchedulerJobButton;

		private IRoute ReadWriteRoute
		{
			get
			{
				return route;
			}
		}

		private IRoute ReadRoute
		{
			get
			{
				return newRoute;
			}
		}

		/// <summary>
		/// Add-mode constructor; the controls must exist before resources are applied and focus
		/// handlers attached, so InitializeComponent runs first.
		/// </summary>
		public RoutesConfigurationAddEdit(IRouteManager routeManager)
		{
			serviceReference = ServiceContainerCF.GetServiceLazy<IGlobalReferenceService>();
			InitializeComponent();
			MultiLanguageCFExtension.ApplyResourcesOnForm(this);
			this.routeManager = routeManager;
			newRoute = routeManager.CreateRoute();
			SetupWindowSizeAndPosition();
			HookTextBoxFocusEvents();
		}

		/// <summary>
		/// Edit mode; the chained constructor runs first, so the controls exist before the route's
		/// values are loaded into them.
		/// </summary>
		public RoutesConfigurationAddEdit(IRouteManager routeManager, IRoute route)
			: this(routeManager)
		{
			this.route = route;
			SetInitialValued();
			InitializeFieldsForEditing();
		}

		private IAddressBook AddressBook
		{
			get
			{
				return serviceReference.Value.GetObject<IAddressBook>("AddressBook");
			}
		}

		private IAlarmDistributorServer alarmDistributorServer
		{
			get
			{
				return serviceReference.Value.GetObject<IAlarmDistributorServer>("AlarmDistributorServer");
			}
		}

		private void InitializeFieldsForEditing()
		{
			// Clearing DataSource first forces the list to rebind, since the route returns the
			// same collection after jobs change.
			schedulerJobsListbox.DataSource = null;
			schedulerJobsListbox.DataSource = ReadWriteRoute.SchedulerJobs;
			schedulerJobsListbox.DisplayMember = "DescriptiveName";
			// Selects the last job; an empty list gives -1, which leaves nothing selected.
			schedulerJobsListbox.SelectedIndex = schedulerJobsListbox.Items.Count - 1;
		}

		private void SetInitialValued()
		{
			if (this.ReadWriteRoute == null)
			{
				return;
			}
			// The title joins the translated route text and the route's action, e.g. an action of
			// Add gives "<Route> - Add".
			this.Text = MultiLanguageCFExtension.GetTranslation(TextsCF.Route) + " - " + this.ReadWriteRoute.RouteAction.ToString();
			nameTextbox.Text = this.ReadWriteRoute.Name;
			acknowledgeStateCheckbox.Checked = this.ReadWriteRoute.AcknowledgeStateEnabled;
			activeStateEnableCheckbox.Checked = this.ReadWriteRoute.ActiveStateEnabled;
			inactiveStatusEnable.Checked = this.ReadWriteRoute.InactiveStateEnabled;
			normalStatusEnabled.Checked = this.ReadWriteRoute.NormalStateEnabled;
			filterAlarmGroupNameTextbox.Text = this.ReadWriteRoute.FilterAlarmGroupName;
			filterAlarmItemDisplayTextTextbox.Text = this.ReadWriteRoute.FilterAlarmItemDisplayText;
			filterAlarmItemDisplayNameTextbox.Text = this.ReadWriteRoute.FilterAlarmItemDisplayName;
		}

		/// <summary>
		/// Shared by both OK paths: fills a freshly created route in add mode, or overwrites the
		/// edited route in place.
		/// </summary>
		private void ReadValuesFromFormFields(IRoute route)
		{
			route.Name = nameTextbox.Text;
			route.AcknowledgeStateEnabled = acknowledgeStateCheckbox.Checked;
			route.ActiveStateEnabled = activeStateEnableCheckbox.Checked;
			route.InactiveStateEnabled = inactiveStatusEnable.Checked;
			route.NormalStateEnabled = normalStatusEnabled.Checked;
			route.FilterAlarmGroupName = filterAlarmGroupNameTextbox.Text;
			route.FilterAlarmItemDisplayName = filterAlarmItemDisplayNameTextbox.Text;
			route.FilterAlarmItemDisplayText = filterAlarmItemDisplayTextTextbox.Text;
		}

		/// <summary>
		/// The four text boxes share one pair of focus handlers.
		/// </summary>
		private void HookTextBoxFocusEvents()
		{
			nameTextbox.GotFocus += OnTextBoxesGotFocus;
			filterAlarmItemDisplayNameTextbox.GotFocus += OnTextBoxesGotFocus;
			filterAlarmGroupNameTextbox.GotFocus += OnTextBoxesGotFocus;
			filterAlarmItemDisplayTextTextbox.GotFocus += OnTextBoxesGotFocus;
			nameTextbox.LostFocus += OnTextBoxesLostFocus;
			filterAlarmItemDisplayNameTextbox.LostFocus += OnTextBoxesLostFocus;
			filterAlarmGroupNameTextbox.LostFocus += OnTextBoxesLostFocus;
			filterAlarmItemDisplayTextTextbox.LostFocus += OnTextBoxesLostFocus;
		}

		private void okButton_Click(object sender, EventArgs e)
		{
			// An empty name shows a message and keeps the dialog open without touching any route.
			if (string.IsNullOrEmpty(nameTextbox.Text))
			{
				MessageBox.Show(MultiLanguageCFExtension.GetTranslation(TextsCF.RouteNameCannotBeEmpty));
				return;
			}
			if (ReadWriteRoute == null)
			{
				// Registers a second route from CreateRoute, not the scratch one; only the scratch
				// route's receivers carry over.
				IRoute createdRoute = routeManager.CreateRoute();
				createdRoute.Receivers = ReadRoute.Receivers;
				ReadValuesFromFormFields(createdRoute);
				routeManager.AddRoute(createdRoute);
			}
			else
			{
				ReadValuesFromFormFields(ReadWriteRoute);
			}
			// If the server lookup fails, the route is still added or updated in memory and the
			// dialog closes unsaved.
			if (alarmDistributorServer != null)
			{
				alarmDistributorServer.SaveConfigurationFiles();
			}
			Close();
		}

		private void cancelButton_Click(object sender, EventArgs e)
		{
			// A route handed in with action Add was already registered before the dialog opened,
			// so Cancel removes it and saves only if the deletion succeeded. Field edits are never
			// written back on Cancel.
			if (ReadWriteRoute != null && ReadWriteRoute.RouteAction == RouteAction.Add)
			{
				if (routeManager.DeleteRoute(ReadWriteRoute))
				{
					alarmDistributorServer.SaveConfigurationFiles();
				}
			}
			Close();
		}

		private void modifyReceiversButton_Click(object sender, EventArgs e)
		{
			IAddressBook addressBook = AddressBook;
			if (addressBook == null)
			{
				MessageBox.Show(MultiLanguageCFExtension.GetTranslation(TextsCF.AddressBookNotFound));
				return;
			}
			// In add mode, receivers are edited on the scratch route until OK copies them.
			IRoute route = ReadWriteRoute ?? ReadRoute;
			new ModifyReceivers(routeManager, route, AddressBook)
			{
				ControlBox = false
			}.ShowDialog();
		}

		private void editSchedulerJobButton_Click(object sender, EventArgs e)
		{
			int selectedIndex = schedulerJobsListbox.SelectedIndex;
			// Stops when nothing is selected, e.g. an empty job list leaves SelectedIndex at -1.
			if (selectedIndex == -1 || schedulerJobsListbox.Items.Count <= 0)
			{
				return;
			}
			new SchedulerJobAddEdit((ISchedulerJob)schedulerJobsListbox.SelectedItem, ReadWriteRoute)
			{
				ControlBox = false
			}.ShowDialog();
			InitializeFieldsForEditing();
		}

		private void deleteSchedulerJobButton_Click(object sender, EventArgs e)
		{
			var jobToDelete = (ISchedulerJob)schedulerJobsListbox.SelectedItem;
			if (jobToDelete == null)
			{
				return;
			}
			// Answering No aborts; Yes continues to the deletion.
			if (MessageBox.Show(string.Format(MultiLanguageCFExtension.GetTranslation(TextsCF.DeleteConfirmation1), ((ISchedulerJob)schedulerJobsListbox.SelectedItem).DescriptiveName), MultiLanguageCFExtension.GetTranslation(TextsCF.DeleteSchedulerJob), MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.No)
			{
				return;
			}
			// The job is removed from the route at once, so a later Cancel does not restore it.
			// The list is rebound only when the route reports success.
			if (ReadWriteRoute.DeleteSchedulerJobFromList((ISchedulerJob)schedulerJobsListbox.SelectedItem))
			{
				InitializeFieldsForEditing();
			}
		}

		private void CreateNewSchedulerJobButton_Click(object sender, EventArgs e)
		{
			new SchedulerJobAddEdit(ReadWriteRoute)
			{
				ControlBox = false
			}.ShowDialog();
			// Rebinding shows the job the dialog added and selects it as the last item.
			InitializeFieldsForEditing();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Layout from resources; activeStateEnableCheckbox starts checked, and add mode never runs
		/// SetInitialValued, so new routes default to the active state enabled.
		/// </summary>
		private void InitializeComponent()
		{
			ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(RoutesConfigurationAddEdit));
			inactiveStatusEnable = new CheckBox();
			activeStateEnableCheckbox = new CheckBox();
			acknowledgeStateCheckbox = new CheckBox();
			normalStatusEnabled = new CheckBox();
			label5 = new Label();
			okButton = new Button();
			cancelButton = new Button();
			label1 = new Label();
			label2 = new Label();
			label3 = new Label();
			filterAlarmItemDisplayNameTextbox = new TextBox();
			filterAlarmGroupNameTextbox = new TextBox();
			filterAlarmItemDisplayTextTextbox = new TextBox();
			nameTextbox = new TextBox();
			modifyReceiversButton = new Button();
			routeTab = new TabControl();
			routeParametersTab = new TabPage();
			usageDescription = new Label();
			triggerEnablingTab = new TabPage();
			jobsTab = new TabPage();
			editSchedulerJobButton = new Button();
			deleteSchedulerJobButton = new Button();
			CreateNewSchedulerJobButton = new Button();
			schedulerJobsListbox = new ListBox();
			label4 = new Label();
			routeTab.SuspendLayout();
			routeParametersTab.SuspendLayout();
			triggerEnablingTab.SuspendLayout();
			jobsTab.SuspendLayout();
			SuspendLayout();
			componentResourceManager.ApplyResources(inactiveStatusEnable, "inactiveStatusEnable");
			inactiveStatusEnable.Name = "inactiveStatusEnable";
			activeStateEnableCheckbox.Checked = true;
			activeStateEnableCheckbox.CheckState = CheckState.Checked;
			componentResourceManager.ApplyResources(activeStateEnableCheckbox, "activeStateEnableCheckbox");
			activeStateEnableCheckbox.Name = "activeStateEnableCheckbox";
			componentResourceManager.ApplyResources(acknowledgeStateCheckbox, "acknowledgeStateCheckbox");
			acknowledgeStateCheckbox.Name = "acknowledgeStateCheckbox";
			componentResourceManager.ApplyResources(normalStatusEnabled, "normalStatusEnabled");
			normalStatusEnabled.Name = "normalStatusEnabled";
			componentResourceManager.ApplyResources(label5, "label5");
			label5.Name = "label5";
			componentResourceManager.ApplyResources(okButton, "okButton");
			okButton.Name = "okButton";
			okButton.Click += okButton_Click;
			componentResourceManager.ApplyResources(cancelButton, "cancelButton");
			cancelButton.Name = "cancelButton";
			cancelButton.Click += cancelButton_Click;
			componentResourceManager.ApplyResources(label1, "label1");
			label1.Name = "label1";
			componentResourceManager.ApplyResources(label2, "label2");
			label2.Name = "label2";
			componentResourceManager.ApplyResources(label3, "label3");
			label3.Name = "label3";
			componentResourceManager.ApplyResources(filterAlarmItemDisplayNameTextbox, "filterAlarmItemDisplayNameTextbox");
			filterAlarmItemDisplayNameTextbox.Name = "filterAlarmItemDisplayNameTextbox";
			componentResourceManager.ApplyResources(filterAlarmGroupNameTextbox, "filterAlarmGroupNameTextbox");
			filterAlarmGroupNameTextbox.Name = "filterAlarmGroupNameTextbox";
			componentResourceManager.ApplyResources(filterAlarmItemDisplayTextTextbox, "filterAlarmItemDisplayTextTextbox");
			filterAlarmItemDisplayTextTextbox.Name = "filterAlarmItemDisplayTextTextbox";
			componentResourceManager.ApplyResources(nameTextbox, "nameTextbox");
			nameTextbox.Name = "nameTextbox";
			componentResourceManager.ApplyResources(modifyReceiversButton, "modifyReceiversButton");
			modifyReceiversButton.Name = "modifyReceiversButton";
			modifyReceiversButton.Click += modifyReceiversButton_Click;
			routeTab.Controls.Add(routeParametersTab);
			routeTab.Controls.Add(triggerEnablingTab);
			routeTab.Controls.Add(jobsTab);
			componentResourceManager.ApplyResources(routeTab, "routeTab");
			routeTab.Name = "routeTab";
			routeTab.SelectedIndex = 0;
			routeParametersTab.Controls.Add(usageDescription);
			routeParametersTab.Controls.Add(label1);
			routeParametersTab.Controls.Add(label2);
			routeParametersTab.Controls.Add(label3);
			routeParametersTab.Controls.Add(filterAlarmItemDisplayTextTextbox);
			routeParametersTab.Controls.Add(filterAlarmItemDisplayNameTextbox);
			routeParametersTab.Controls.Add(filterAlarmGroupNameTextbox);
			componentResourceManager.ApplyResources(routeParametersTab, "routeParametersTab");
			routeParametersTab.Name = "routeParametersTab";
			componentResourceManager.ApplyResources(usageDescription, "usageDescription");
			usageDescription.ForeColor = SystemColors.WindowText;
			usageDescription.Name = "usageDescription";
			triggerEnablingTab.Controls.Add(activeStateEnableCheckbox);
			triggerEnablingTab.Controls.Add(inactiveStatusEnable);
			triggerEnablingTab.Controls.Add(acknowledgeStateCheckbox);
			triggerEnablingTab.Controls.Add(normalStatusEnabled);
			componentResourceManager.ApplyResources(triggerEnablingTab, "triggerEnablingTab");
			triggerEnablingTab.Name = "triggerEnablingTab";
			jobsTab.Controls.Add(editSchedulerJobButton);
			jobsTab.Controls.Add(deleteSchedulerJobButton);
			jobsTab.Controls.Add(CreateNewSchedulerJobButton);
			jobsTab.Controls.Add(schedulerJobsListbox);
			jobsTab.Controls.Add(label4);
			componentResourceManager.ApplyResources(jobsTab, "jobsTab");
			jobsTab.Name = "jobsTab";
			componentResourceManager.ApplyResources(editSchedulerJobButton, "editSchedulerJobButton");
			editSchedulerJobButton.Name = "editSchedulerJobButton";
			editSchedulerJobButton.Click += editSchedulerJobButton_Click;
			componentResourceManager.ApplyResources(deleteSchedulerJobButton, "deleteSchedulerJobButton");
			deleteSchedulerJobButton.Name = "deleteSchedulerJobButton";
			deleteSchedulerJobButton.Click += deleteSchedulerJobButton_Click;
			componentResourceManager.ApplyResources(CreateNewSchedulerJobButton, "CreateNewSchedulerJobButton");
			CreateNewSchedulerJobButton.Name = "CreateNewSchedulerJobButton";
			CreateNewSchedulerJobButton.Click += CreateNewSchedulerJobButton_Click;
			componentResourceManager.ApplyResources(schedulerJobsListbox, "schedulerJobsListbox");
			schedulerJobsListbox.Name = "schedulerJobsListbox";
			componentResourceManager.ApplyResources(label4, "label4");
			label4.Name = "label4";
			AutoScaleDimensions = new System.Drawing.SizeF(96f, 96f);
			AutoScaleMode = AutoScaleMode.Dpi;
			componentResourceManager.ApplyResources(this, "$this");
			Controls.Add(routeTab);
			Controls.Add(modifyReceiversButton);
			Controls.Add(nameTextbox);
			Controls.Add(cancelButton);
			Controls.Add(okButton);
			Controls.Add(label5);
			Name = "RoutesConfigurationAddEdit";
			routeTab.ResumeLayout(false);
			routeParametersTab.ResumeLayout(false);
			triggerEnablingTab.ResumeLayout(false);
			jobsTab.ResumeLayout(false);
			ResumeLayout(false);
		}
	}
}
