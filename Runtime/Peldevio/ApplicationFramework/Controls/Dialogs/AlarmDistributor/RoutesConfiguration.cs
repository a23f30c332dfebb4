/*
 * Shows the alarm distributor's routes in a list and lets the user add, delete, edit and set
 * receivers for them. The server, route manager and address book are fetched by name through the
 * global reference service. Each button handler works on the route currently selected in the list
 * and opens a modal dialog for changes. The list is rebound after edits, and configuration files
 * are saved through the server after a delete or a receiver change.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Core.Api.GlobalReference;
using Core.Api.Service;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Common.Constants;
using Peldevio.ApplicationFramework.Common.MultiLanguage;
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.Controls.Runtime;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Controls.Dialogs.AlarmDistributor
{
    public class RoutesConfiguration : FormBase
    {
        #region Fields

        private IAlarmDistributorServer alarmDistributorServer;
        private readonly ILazy<IGlobalReferenceService> globalReferenceService;

        #endregion

        #region Ctor

        public RoutesConfiguration()
            : this(ServiceContainerCF.GetServiceLazy<IGlobalReferenceService>())
        {
        }

        public RoutesConfiguration(ILazy<IGlobalReferenceService> globalReferenceService)
        {
            Assert.IsNotNull(globalReferenceService, "globalReferenceService is null");

            this.globalReferenceService = globalReferenceService;

            // Controls must exist before RefreshRoutes binds the list, so InitializeComponent has
            // to run first.
            this.InitializeComponent();
            this.ApplyResourcesOnForm();
            this.SetupWindowSizeAndPosition();
            this.RefreshRoutes();
        }

        #endregion

        #region Properties

        private IAlarmDistributorServer AlarmDistributorServer
        {
            get
            {
                // Only a non-null lookup result is cached, so a failed lookup is tried again on
                // the next access.
                if (alarmDistributorServer == null)
                {
                    alarmDistributorServer = globalReferenceService.Value.GetObject<IAlarmDistributorServer>(ApplicationConstantsCF.AlarmDistributorReferenceName);
                }
                return alarmDistributorServer;
            }
        }

        public IRouteManager RouteManager
        {
            get
            {
                // Yields null whenever the server cannot be found.
                return AlarmDistributorServer != null ? AlarmDistributorServer.RouteManager : null;
            }
        }

        #endregion

        #region Methods

        private void RefreshRoutes()
        {
            // Clearing the DataSource first makes the list rebind and reread the collection, even
            // when Routes returns the same instance as before.
            routesListBox.DataSource = null;
            routesListBox.DataSource = RouteManager.Routes;
            // Each item is displayed by its Name property.
            routesListBox.DisplayMember = "Name";
        }

        private void EditRoute(IRoute route)
        {
            // The dialog is modal and has no control box, so the list is refreshed only after it
            // closes.
            new RoutesConfigurationAddEdit(RouteManager, route)
            {
                ControlBox = false
            }.ShowDialog();
            RefreshRoutes();
        }

        private IRoute SelectedRoute
        {
            get
            {
                // The selection is read from the binding's CurrencyManager rather than the list
                // box. It is evaluated anew on every access, so handlers read it again after each
                // change.
                var instance = routesListBox.BindingContext[routesListBox.DataSource] as CurrencyManager;

                if (instance != null && instance.Count > 0)
                {
                    // Yields null if the current item does not implement IRoute.
                    return instance.Current as IRoute;
                }

                return null;
            }
        }

        private IAddressBook AddressBook
        {
            get
            {
                // Not cached; every access performs a fresh lookup, which can return null.
                return globalReferenceService.Value.GetObject<IAddressBook>(ApplicationConstantsCF.AddressBookReferenceName);
            }
        }

        #endregion

        #region Events

        private void CloseButton_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void DeleteButton_Click(object sender, EventArgs e)
        {
            if (SelectedRoute == null)
            {
                return;
            }

            // Yes is the default button; any answer other than No continues to the delete.
            if (MessageBox.Show(
                    string.Format(TextsCF.DeleteConfirmation1.GetTranslation(), SelectedRoute.Name),
                    TextsCF.DeleteRoute.GetTranslation(),
                    MessageBoxButtons.YesNo,
                    MessageBoxIcon.Question,
                    MessageBoxDefaultButton.Button1) == DialogResult.No)
            {
                return;
            }

            // The configuration files are saved only when the route manager reports that the
            // delete succeeded.
            if (RouteManager.DeleteRoute(SelectedRoute))
            {
                AlarmDistributorServer.SaveConfigurationFiles();
            }
        }

        private void AddButton_Click(object sender, EventArgs e)
        {
            if (RouteManager == null)
            {
                return;
            }

            // The new route is created in the manager before the dialog opens. It starts with the
            // SendNotification action, which the edit dialog then shows.
            var route = RouteManager.AddRoute();
            route.RouteAction = RouteAction.SendNotification;

            EditRoute(route);
        }

        private void SetSupervisorButton_Click(object sender, EventArgs e)
        {
            if (SelectedRoute == null)
            {
                return;
            }

            // The action is changed on the route itself before the edit dialog opens.
            SelectedRoute.RouteAction = RouteAction.SetSupervisor;
            EditRoute(SelectedRoute);
        }

        private void ReceiversButton_Click(object sender, EventArgs e)
        {
            if (SelectedRoute == null)
            {
                return;
            }

            // Receivers are chosen from the address book, so without it no dialog is shown.
            if (AddressBook == null)
            {
                MessageBox.Show(TextsCF.AddressBookNotFound.GetTranslation());
                return;
            }

            new ModifyReceivers(RouteManager, SelectedRoute, AddressBook)
            {
                ControlBox = false
            }.ShowDialog();

            // Saves after the dialog closes, whatever the user did in it.
            if (AlarmDistributorServer != null)
            {
                AlarmDistributorServer.SaveConfigurationFiles();
            }
            RefreshRoutes();
        }

        #endregion

        #region Dispose

        protected override void Dispose(bool disposing)
        {
            // Managed components are released only on an explicit dispose, not from a finalizer.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #endregion

        #region ~Generated Code~

        private global::System.ComponentModel.IContainer components;
        private global::System.Windows.Forms.Button deleteButton;
        private global::System.Windows.Forms.Button addButton;
        private global::System.Windows.Forms.Button setSupervisorButton;
        private global::System.Windows.Forms.Button closeButton;
        private global::System.Windows.Forms.ListBox routesListBox;
        private global::System.Windows.Forms.Button receiversButton;

        /// <summary>
        /// Each control's layout and text come from the form's resources under its resource key,
        /// and every button's Click is wired to its handler here.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RoutesConfiguration));
            this.deleteButton = new Button();
            this.addButton = new Button();
            this.setSupervisorButton = new Button();
            this.closeButton = new Button();
            this.routesListBox = new ListBox();
            this.receiversButton = new Button();
            this.SuspendLayout();

            resources.ApplyResources(this.deleteButton, "bdp");
            this.deleteButton.Name = "bdp";
            this.deleteButton.Click += new System.EventHandler(this.DeleteButton_Click);

            resources.ApplyResources(this.addButton, "bdq");
            this.addButton.Name = "bdq";
            this.addButton.Click += new System.EventHandler(this.AddButton_Click);

            resources.ApplyResources(this.setSupervisorButton, "bdr");
            this.setSupervisorButton.Name = "bdr";
            this.setSupervisorButton.Click += new System.EventHandler(this.SetSupervisorButton_Click);

            resources.ApplyResources(this.closeButton, "bds");
            this.closeButton.Name = "bds";
            this.closeButton.Click += new System.EventHandler(this.CloseButton_Click);

            resources.ApplyResources(this.routesListBox, "bdt");
            this.routesListBox.Name = "bdt";

            resources.ApplyResources(this.receiversButton, "bdu");
            this.receiversButton.Name = "bdu";
            this.receiversButton.Click += new System.EventHandler(this.ReceiversButton_Click);

            this.AutoScaleDimensions = new SizeF(96f, 96f);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            resources.ApplyResources(this, "$this");

            this.Controls.Add(this.receiversButton);
            this.Controls.Add(this.routesListBox);
            this.Controls.Add(this.closeButton);
            this.Controls.Add(this.setSupervisorButton);
            this.Controls.Add(this.deleteButton);
            this.Controls.Add(this.addButton);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "RoutesConfiguration";
            this.ResumeLayout(false);
        }

        #endregion
    }
}
