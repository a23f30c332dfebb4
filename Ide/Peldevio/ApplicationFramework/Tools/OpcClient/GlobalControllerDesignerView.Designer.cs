namespace Peldevio.ApplicationFramework.Tools.OpcClient
{
    using Peldevio.ApplicationFramework.Interfaces;
    using Peldevio.ApplicationFramework.Interfaces.Events;
    using Peldevio.ApplicationFramework.Interfaces.StructuredTag.Services;
    using Peldevio.ApplicationFramework.Tools.OpcClient.Controls;

    /// <summary>
    /// Designer view for tags, controllers, triggers, poll groups and index registers.
    /// </summary>
    [Core.Controls.Api.Attributes.HelpID("tags.html")]

    public class GlobalControllerDesignerView : Peldevio.ApplicationFramework.Controls.Designer.CaptionDesignerViewBase
    {
        #region Fields (8) 

        private DevExpress.XtraTab.XtraTabPage structuredTagsTabPage;
        private DevExpress.XtraTab.XtraTabPage structuredTypesTabPage;
        private readonly Core.Api.Utilities.ILazy<Interfaces.StructuredTag.Services.IStructuredTagService> structuredTagService;
        private System.ComponentModel.IContainer components;
        private DevExpress.XtraTab.XtraTabControl mainTabControl;
        private DevExpress.XtraTab.XtraTabPage tagsTabPage;
        private TagsControl tagsControl;
        private StructuredTagsContainerControl structuredTagsContainerControl;
        private StructuredTypesContainerControl structuredTypesContainerControl;
        private DevExpress.XtraTab.XtraTabPage controllersTabPage;
        private ControllersControl controllersControl;
        private DevExpress.XtraTab.XtraTabPage triggersTabPage;
        private TriggersControl triggersControl;
        private DevExpress.XtraTab.XtraTabPage pollGroupsTabPage;
        private PollGroupsControl pollGroupsControl;
        private DevExpress.XtraTab.XtraTabPage indexRegistersTabPage;
        private IndexRegistersControl indexRegistersControl;
        #endregion Fields 

        #region Constructors (1) 

        /// <summary>
        /// Constructor
        /// </summary>
        public GlobalControllerDesignerView()
            : this(Core.Api.Service.ServiceContainerCF.GetServiceLazy<IStructuredTagService>())
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public GlobalControllerDesignerView(Core.Api.Utilities.ILazy<IStructuredTagService> structuredTagService)
        {
            this.structuredTagService = structuredTagService;

            this.InitializeComponent();

            if (this.structuredTagService.Value.StructuredTagsEnabled)
            {
                this.AddTabPages();
            }
        }

        #endregion Constructors 

        #region Methods (13) 

        // Protected Methods (3) 

        /// <summary>
        /// Initialize the control
        /// </summary>
        protected override void InitializeView()
        {
            base.InitializeView();
            this.tagsControl.InitializeView(this.DesignerBase, this.DesignerHost.RootComponent);
            this.pollGroupsControl.InitializeView(this.DesignerBase, this.DesignerHost.RootComponent);
            this.triggersControl.InitializeView(this.DesignerBase, this.DesignerHost.RootComponent);
            this.controllersControl.InitializeView(this.DesignerBase, this.DesignerHost.RootComponent);
            this.indexRegistersControl.InitializeView(this.DesignerBase, this.DesignerHost.RootComponent);
            this.ConnectPropertyChangeForActions(true);
            this.AddHelpRequestCallbacks();
            this.structuredTagService.Value.StructuredTagsEnabledChanged += this.OnStructuredTagsEnabledChanged;
        }

        private void OnStructuredTagsEnabledChanged(
            object sender,
            StructuredTagsEnabledEventArgs e)
        {
            if (e.StructuredTagsEnabled)
            {
                this.AddTabPages();
            }
            else
            {
                this.RemoveTabPages();
            }
        }

        private void AddHelpRequestCallbacks()
        {
            this.controllersTabPage.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.OnControllersTabHelpRequested);
            this.triggersTabPage.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.OnTriggersTabHelpRequested);
            this.pollGroupsTabPage.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.OnPollGroupsTabHelpRequested);
            this.tagsTabPage.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.OnTagsTabPageHelpRequested);
            this.indexRegistersTabPage.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.OnIndexRegistersTabHelpRequested);
        }

        private void RemoveHelpRequestCallbacks()
        {
            this.controllersTabPage.HelpRequested -= new System.Windows.Forms.HelpEventHandler(this.OnControllersTabHelpRequested);
            this.triggersTabPage.HelpRequested -= new System.Windows.Forms.HelpEventHandler(this.OnTriggersTabHelpRequested);
            this.pollGroupsTabPage.HelpRequested -= new System.Windows.Forms.HelpEventHandler(this.OnPollGroupsTabHelpRequested);
            this.tagsTabPage.HelpRequested -= new System.Windows.Forms.HelpEventHandler(this.OnTagsTabPageHelpRequested);
            this.indexRegistersTabPage.HelpRequested -= new System.Windows.Forms.HelpEventHandler(this.OnIndexRegistersTabHelpRequested);
        }

        private void OnPollGroupsTabHelpRequested(object sender, System.Windows.Forms.HelpEventArgs hlpevent)
        {
            this.ShowContextualHelp("tags.html#POLL");
        }

        private void OnTriggersTabHelpRequested(object sender, System.Windows.Forms.HelpEventArgs hlpevent)
        {
            this.ShowContextualHelp("tags.html#TRIG");
        }

        private void OnControllersTabHelpRequested(object sender, System.Windows.Forms.HelpEventArgs hlpevent)
        {
            this.ShowContextualHelp("tags.html#CONT");
        }

        private void OnIndexRegistersTabHelpRequested(object sender, System.Windows.Forms.HelpEventArgs hlpevent)
        {
            this.ShowContextualHelp("tags.html#INDEX");
        }

        private void OnTagsTabPageHelpRequested(object sender, System.Windows.Forms.HelpEventArgs hlpevent)
        {
            this.ShowContextualHelp("tags.html#TAGS");
        }

        private void AddTabPages()
        {
            this.AddTagsAndStructuredTagTabPages();
            this.AddRestOfControllerTabPages();
        }

        private void AddTagsAndStructuredTagTabPages()
        {
            this.structuredTagsTabPage = new DevExpress.XtraTab.XtraTabPage();
            this.mainTabControl.SuspendLayout();
            this.structuredTagsTabPage.SuspendLayout();
            this.mainTabControl.TabPages.Insert(1, this.structuredTagsTabPage);
            this.structuredTagsTabPage.Controls.Add(this.structuredTagsContainerControl);

            var resources = new System.ComponentModel.ComponentResourceManager(typeof(GlobalControllerDesignerView));
            resources.ApplyResources(this.structuredTagsTabPage, Resources.Constants.TagEditorPageName);
            this.structuredTagsTabPage.Name = Resources.Constants.TagEditorPageName;
            this.mainTabControl.ResumeLayout(false);
            this.structuredTagsTabPage.ResumeLayout(false);
        }

        private void AddRestOfControllerTabPages()
        {
            this.structuredTypesTabPage = new DevExpress.XtraTab.XtraTabPage();
            this.mainTabControl.SuspendLayout();
            this.structuredTypesTabPage.SuspendLayout();
            this.mainTabControl.TabPages.Insert(2, this.structuredTypesTabPage);
            this.structuredTypesTabPage.Controls.Add(this.structuredTypesContainerControl);

            var resources = new System.ComponentModel.ComponentResourceManager(typeof(GlobalControllerDesignerView));
            resources.ApplyResources(this.structuredTypesTabPage, Resources.Constants.TabPageStructuredTypes);
            this.structuredTypesTabPage.Name = Resources.Constants.TabPageStructuredTypes;
            this.mainTabControl.ResumeLayout(false);
            this.structuredTypesTabPage.ResumeLayout(false);
        }

        private void RemoveTabPages()
        {
            this.mainTabControl.SuspendLayout();
            this.structuredTagsTabPage.SuspendLayout();
            this.structuredTypesTabPage.Controls.Remove(this.structuredTypesContainerControl);
            this.mainTabControl.TabPages.Remove(this.structuredTypesTabPage);
            this.structuredTagsTabPage.Controls.Remove(this.structuredTagsContainerControl);
            this.mainTabControl.TabPages.Remove(this.structuredTagsTabPage);
            this.mainTabControl.ResumeLayout(false);
            this.structuredTagsTabPage.ResumeLayout(false);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.ConnectPropertyChangeForActions(false);
                if (this.components != null)
                {
                    this.components.Dispose();
                }

                this.RemoveHelpRequestCallbacks();
                this.structuredTagService.Value.StructuredTagsEnabledChanged -= this.OnStructuredTagsEnabledChanged;
            }

            base.Dispose(disposing);
        }

        #region Private Methods

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(GlobalControllerDesignerView));
            this.mainTabControl = new DevExpress.XtraTab.XtraTabControl();
            this.tagsTabPage = new DevExpress.XtraTab.XtraTabPage();
            this.tagsControl = new TagsControl();
            this.structuredTagsContainerControl = new StructuredTagsContainerControl();
            this.structuredTypesContainerControl = new StructuredTypesContainerControl();
            this.controllersTabPage = new DevExpress.XtraTab.XtraTabPage();
            this.controllersControl = new ControllersControl();
            this.triggersTabPage = new DevExpress.XtraTab.XtraTabPage();
            this.triggersControl = new TriggersControl();
            this.pollGroupsTabPage = new DevExpress.XtraTab.XtraTabPage();
            this.pollGroupsControl = new PollGroupsControl();
            this.indexRegistersTabPage = new DevExpress.XtraTab.XtraTabPage();
            this.indexRegistersControl = new IndexRegistersControl();
            ((System.ComponentModel.ISupportInitialize)this.mainTabControl).BeginInit();
            this.mainTabControl.SuspendLayout();
            this.tagsTabPage.SuspendLayout();
            this.controllersTabPage.SuspendLayout();
            this.triggersTabPage.SuspendLayout();
            this.pollGroupsTabPage.SuspendLayout();
            this.indexRegistersTabPage.SuspendLayout();
            this.SuspendLayout();

            resources.ApplyResources(this.mainTabControl, Resources.Constants.GlobalControllerMainTabControlName);
            this.mainTabControl.Name = Resources.Constants.GlobalControllerMainTabControlName;
            this.mainTabControl.SelectedTabPage = this.tagsTabPage;
            this.mainTabControl.TabPages.AddRange(new DevExpress.XtraTab.XtraTabPage[] {
            this.tagsTabPage,
            this.controllersTabPage,
            this.triggersTabPage,
            this.pollGroupsTabPage,
            this.indexRegistersTabPage});

            this.tagsTabPage.Controls.Add(this.tagsControl);
            resources.ApplyResources(this.tagsTabPage, Resources.Constants.OpcWindowsTitle);
            this.tagsTabPage.Name = Resources.Constants.OpcWindowsTitle;

            resources.ApplyResources(this.tagsControl, Resources.Constants.TagsControlName);
            this.tagsControl.Name = Resources.Constants.TagsControlName;

            resources.ApplyResources(this.structuredTagsContainerControl, Resources.Constants.StructuredTagsContainerControlName);
            this.structuredTagsContainerControl.Name = Resources.Constants.StructuredTagsContainerControlName;

            resources.ApplyResources(this.structuredTypesContainerControl, Resources.Constants.StructuredTypesContainerControlName);
            this.structuredTypesContainerControl.Name = Resources.Constants.StructuredTypesContainerControlName;

            this.controllersTabPage.Controls.Add(this.controllersControl);
            resources.ApplyResources(this.controllersTabPage, Resources.Constants.TabPageNameControllers);
            this.controllersTabPage.Name = Resources.Constants.TabPageNameControllers;
            resources.ApplyResources(this.controllersControl, Resources.Constants.ControllersControlName);
            this.controllersControl.Name = Resources.Constants.ControllersControlName;

            this.triggersTabPage.Controls.Add(this.triggersControl);
            resources.ApplyResources(this.triggersTabPage, Resources.Constants.TabPageNameTriggers);
            this.triggersTabPage.Name = Resources.Constants.TabPageNameTriggers;
            resources.ApplyResources(this.triggersControl, Resources.Constants.TriggersControlName);
            this.triggersControl.Name = Resources.Constants.TriggersControlName;

            this.pollGroupsTabPage.Controls.Add(this.pollGroupsControl);
            resources.ApplyResources(this.pollGroupsTabPage, Resources.Constants.TabPageNamePollGroups);
            this.pollGroupsTabPage.Name = Resources.Constants.TabPageNamePollGroups;
            resources.ApplyResources(this.pollGroupsControl, Resources.Constants.PollGroupsControlName);
            this.pollGroupsControl.Name = Resources.Constants.PollGroupsControlName;

            this.indexRegistersTabPage.Controls.Add(this.indexRegistersControl);
            resources.ApplyResources(this.indexRegistersTabPage, Resources.Constants.TabPageNameIndexRegisters);
            this.indexRegistersTabPage.Name = Resources.Constants.TabPageNameIndexRegisters;
            resources.ApplyResources(this.indexRegistersControl, Resources.Constants.IndexRegistersControlName);
            this.indexRegistersControl.Name = Resources.Constants.IndexRegistersControlName;

            resources.ApplyResources(this, Resources.Constants.GlobalControllerDesignerName);
            this.Controls.Add(this.mainTabControl);
            this.Name = Resources.Constants.GlobalControllerDesignerViewName;
            this.Controls.SetChildIndex(this.mainTabControl, 0);
            ((System.ComponentModel.ISupportInitialize)this.mainTabControl).EndInit();

            this.mainTabControl.ResumeLayout(false);
            this.tagsTabPage.ResumeLayout(false);
            this.controllersTabPage.ResumeLayout(false);
            this.triggersTabPage.ResumeLayout(false);
            this.pollGroupsTabPage.ResumeLayout(false);
            this.indexRegistersTabPage.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
        #endregion Methods 
    }
}
