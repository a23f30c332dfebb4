/*
 * Shows the alarm distributor server's log messages in a list box and its tag count in a label,
 * and offers a button that opens a settings dialog. The constructor loads language resources and
 * then calls InitControl. InitControl finds the server and the logger service and binds both to
 * the view. It stops without binding anything in design mode or when either lookup returns null.
 * On Windows CE the logView list box is used with a horizontal scrollbar, and elsewhere
 * winPCLogView is used; either way it is fed by one BindingListInvokeProxy over the logger's
 * messages. Dispose detaches these bindings before base disposal.
 */
namespace Peldevio.ApplicationFramework.Controls.Dialogs.AlarmDistributor
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    using Core.Controls.Api;
    using Peldevio.ApplicationFramework.Common;
    using Peldevio.ApplicationFramework.Common.MultiLanguage;
    using Peldevio.ApplicationFramework.Common.Runtime;
    using Peldevio.ApplicationFramework.Interfaces;

    using log4net;

    [ControlMetadata(
        typeof(AlarmDistributorViewerControl),
        DefaultWidth = 600,
        DefaultHeight = 400,
        DisplayName = "AlarmDistributorViewerObject",
        GroupName = "ObjectsGalleryGroupNameToolsForDebug",
        ImageName = "AlarmDistributorViewer",
        IsKeyPanelType = true
        )]
    public class AlarmDistributorViewerControl : UserControl
    {

        #region Constructors
        public AlarmDistributorViewerControl()
        {
            InitializeComponent();

            Peldevio.ApplicationFramework.Common.MultiLanguage.MultiLanguageCFExtension.ApplyResourcesOnControl(this);
            // Hidden by default so the CE list box appears only when InitControl reaches the WinCE
            // branch, which also hides winPCLogView.
            this.logView.Visible = false;
            this.InitControl();

            // Checked after InitControl, so the settings button is hidden on key panels whether or
            // not binding succeeded.
            if (IsKeyPanel)
            {
                configBtn.Visible = false;
            }
        }
        #endregion Constructors

        private bool IsKeyPanel
        {
            get
            {
                // Yields false, rather than throwing, when the global instance has not been
                // created.
                return GlobalsBase.Instance != null && 
                    GlobalsBase.Instance.SystemSettings.IsKeyPanel;
            }
        }

        #region Methods

        private void InitControl()
        {
            // In design mode no services are queried, so the designer shows the control unbound.
            if (Core.Controls.Api.Designer.PeldevioDesignerProperties.IsInDesignMode)
            {
                return;
            }

            // Each early return leaves both proxies null and samplesText unbound; Dispose checks
            // the proxies for null before detaching them.
            var server = this.AlarmDistributorServer;
            if (server == null)
            {
                return;
            }

            var logger = Core.Api.Service.ServiceContainerCF.GetServiceSafe<IAlarmDistributorServerLogger>();
            if (logger == null)
            {
                return;
            }

            if (Environment.OSVersion.Platform == PlatformID.WinCE)
            {
                this.logView.Visible = true;
                this.winPCLogView.Visible = false;
                this.logBindingList = new BindingListInvokeProxy(logView,logger.LogMessages);
                this.logView.DataSource = this.logBindingList;
                // Only the CE path gets the scrollbar extender; the desktop list box keeps the
                // settings from its resources.
                ListBoxExtender ListHorizontal = new ListBoxExtender(this.logView);
                ListHorizontal.HorizontalScrollbar = true;
                ListHorizontal.SetScrollWidth(1400);
            }
            else
			{
                this.logBindingList = new BindingListInvokeProxy(winPCLogView, logger.LogMessages);
				this.winPCLogView.DataSource = this.logBindingList;
			}

            // The proxy is given samplesText as well as the server, and samplesText.Text is then
            // bound to the proxy's NumTags property.
            this.serverInvokeProxy = new AlarmDistributorServerInvokeProxy(this.samplesText, this.AlarmDistributorServer);
            this.samplesText.DataBindings.Add("Text", this.serverInvokeProxy, "NumTags");
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }

                // Both views are detached, since which one was bound depends on the platform
                // branch; each DataSource is set to null before ClearBinding is called.
                if (this.logBindingList != null)
                {
                    // Resolve unbinding errors
                    this.logView.DataSource = null;
                    this.logBindingList.ClearBinding();
                    this.winPCLogView.DataSource = null;
                    this.logBindingList.ClearBinding();
                }

                if (this.serverInvokeProxy != null)
                {
                    this.serverInvokeProxy.ClearBinding();
                }

                // Cleared unconditionally; this is a no-op when InitControl returned before adding
                // the binding.
                this.samplesText.DataBindings.Clear();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(AlarmDistributorViewerControl));
            this.button1 = new Button();
            this.label1 = new Label();
            this.samplesText = new Label();
            this.winPCLogView = new ListBox();
            this.logView = new ListBox();
            this.configBtn = new Button();
            this.SuspendLayout();
            // 
            // button1
            // 
            resources.ApplyResources(this.button1, "button1");
            this.button1.Name = "button1";
            this.button1.Click += new EventHandler(this.button1_Click_1);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // samplesText
            // 
            resources.ApplyResources(this.samplesText, "samplesText");
            this.samplesText.Name = "samplesText";
            // 
            // winPCLogView
            // 
            resources.ApplyResources(this.winPCLogView, "winPCLogView");
            this.winPCLogView.Name = "winPCLogView";
            // 
            // logView
            // 
            resources.ApplyResources(this.logView, "logView");
            this.logView.Name = "logView";
            // 
            // configBtn
            // 
            resources.ApplyResources(this.configBtn, "configBtn");
            this.configBtn.Name = "configBtn";
            this.configBtn.Click += new EventHandler(this.button1_Click);
            // 
            // AlarmDistributorViewerControl
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.Controls.Add(this.configBtn);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.samplesText);
            this.Controls.Add(this.logView);
            this.Controls.Add(this.winPCLogView);
            this.Controls.Add(this.label1);
            this.Name = "AlarmDistributorViewerControl";
            resources.ApplyResources(this, "$this");
            this.ResumeLayout(false);
        }

        #endregion

        #region Properties
        private IAlarmDistributorServer AlarmDistributorServer
        {
            get
            {
                // The server is resolved once and cached, but a null result is not cached, so each
                // later access repeats the lookup.
                if (this.alarmDistributorServer == null)
                {
                    var globalReferenceService = Core.Api.Service.ServiceContainerCF.GetService<Core.Api.GlobalReference.IGlobalReferenceService>();
                    this.alarmDistributorServer = globalReferenceService.GetObject<IAlarmDistributorServer>(Peldevio.ApplicationFramework.Common.Constants.ApplicationConstantsCF.AlarmDistributorReferenceName);
                }

                return this.alarmDistributorServer;
            }
        }
        #endregion


        /// <summary>
        /// Handler for configBtn despite its name, as wired in InitializeComponent; it opens the
        /// settings window modally with no title-bar control box.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            var middle = new ModifySettingsWindow()
            {
                ControlBox = false
            };
            middle.ShowDialog();
        }

        private void button1_Click_1(object sender, EventArgs e)
        {
        }

        #region Fields
        private static readonly ILog logger = LogManager.GetLogger(typeof (AlarmDistributorViewerControl));

        private IAlarmDistributorServer alarmDistributorServer;
        private BindingListInvokeProxy logBindingList;
        private AlarmDistributorServerInvokeProxy serverInvokeProxy;

        private IContainer components = null;
        private Button button1;
        private Label label1;
        private Label samplesText;
        private ListBox winPCLogView;
        private ListBox logView;
        private Button configBtn;
        #endregion Fields
    }
}
