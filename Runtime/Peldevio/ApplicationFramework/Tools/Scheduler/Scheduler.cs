using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Threading;
using Peldevio.ApplicationFramework.Common.Designer;
using Core.Component.Api;
using Core.Component.Api.CodeGeneration;
using Core.Component.Api.ComponentModel;
using Core.Component.Api.Instantiation;
using Core.Api.Event;
using Core.Api.Service;
using Core.Api.Utilities;
using Core.Controls.Api.Designer;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.Scheduler
{
    [PeldevioDesigner("Peldevio.ApplicationFramework.Tools.Scheduler.SchedulerRootDesigner, ToolsIde", "System.ComponentModel.Design.IRootDesigner")]
    [DesignerMetadata(typeof(Component), typeof(Scheduler), AllowMultiple = false, Deletable = true, LoadOnStartup = false, Scriptable = true)]
    [DesignerPresentation(
        "Functions",
        "SchedulerFunctionDisplayName",
        "pack://application:,,,/ResourcesIde;component/Images/Designers/Light/Scheduler_32x32.png",
        "pack://application:,,,/ResourcesIde;component/Images/Designers/SchedulerNew_32x32.png",
        "\uF21E")]
    [DesignerRuntimeInstantiation(instantiate: true, generateAccessor: true, defaultInstanceName: "Scheduler")]
    [CustomTypeCodeDomSerializerOptions(true)]
    /// <summary>
    /// Scheduler Class.
    /// </summary>
    public class Scheduler : DesignerItemBase, IScheduler, IImportDesignerTags
    {
        private readonly ILazy<IRootComponentService> rootComponentService;
        private readonly ILazy<IDateTimeEditService> dateTimeEditService;

        private readonly object schedulerLock = new object();
        private Timer timer;
        private bool inCheck = false;

        /// <summary>
        /// The scheduler jobs.
        /// </summary>
        private SchedulerJobs schedulerJobs;

        private System.ComponentModel.IContainer components = null;

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="Scheduler"/> class.
        /// </summary>
        public Scheduler()
            : this(false, ServiceContainerCF.GetServiceLazy<IRootComponentService>(), ServiceContainerCF.GetServiceLazy<IDateTimeEditService>())
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Scheduler"/> class.
        /// </summary>
        /// <param name="isUnderTest"> The is Under Test Flag.</param>
        /// <param name="rootComponentService">The root component service.</param>
        /// <param name="dateTimeEditService">The date time edit service.</param>
        public Scheduler(bool isUnderTest, ILazy<IRootComponentService> rootComponentService, ILazy<IDateTimeEditService> dateTimeEditService)
        {
            this.rootComponentService = rootComponentService;

            SchedulerJobs = new SchedulerJobs(this);
            ((BindingList<ISchedulerJob>)SchedulerJobs).ListChanged += this.OnListChanged;
            this.dateTimeEditService = dateTimeEditService;

            if ((isUnderTest == false) && (PeldevioDesignerProperties.IsInDesignMode == false))
            {
                InitializeComponent();

                this.rootComponentService.Value.ConfigurationLoading += OnConfigurationLoading;
            }
        }

        private void OnConfigurationLoading(object sender, EventArgs<ConfigurationLoadingState> e)
        {
            if (e.Message != ConfigurationLoadingState.Finished)
            {
                return;
            }
            this.rootComponentService.Value.ConfigurationLoading -= OnConfigurationLoading;

            // Start only after loading then we are sure all connection are on the server
            this.timer = new Timer(new TimerCallback(this.CheckJobs), null, 1000, 1000);
        }
        #endregion

        #region Properties

        /// <summary>
        /// Name of object.
        /// </summary>
        [PeldevioDisplayName("Property_Name")]
        [PeldevioReadOnly(true)]
        public override string Name
        {
            get
            {
                return base.Name;
            }

            set
            {
                base.Name = value;
            }
        }

        /// <summary>
        /// Gets or sets the scheduler jobs.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Always)]
        [PeldevioBrowsable(false)]
        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Content)]
        public SchedulerJobs SchedulerJobs
        {
            get
            {
                return this.schedulerJobs;
            }

            set
            {
                this.schedulerJobs = value;
            }
        }
        #endregion

        /// <summary>
        /// The check jobs.
        /// </summary>
        /// <param name="stateInfo"> The state Info.</param>
        public void CheckJobs(object stateInfo)
        {
            if (PeldevioDesignerProperties.IsInDesignMode)
            {
                return;
            }

            lock (this.schedulerLock)
            {
                if (this.inCheck)
                {
                    // check is still executing, skip
                    return;
                }

                // Mark that we are in a check
                this.inCheck = true;
            }

            DateTime time = this.dateTimeEditService.Value.LocalTime;
            for (int i = this.SchedulerJobs.Count; i > 0; i--)
            {
                CheckJob(this.SchedulerJobs[i - 1], time);
            }
            
            this.inCheck = false;
        }

        private void CheckJob(ISchedulerJob job, DateTime now)
        {
            job.Check(now);
            if (job.JobIsEnded == true)
            {
                SchedulerJobs.Remove(job);
            }
        }

        IList<string> IImportDesignerTags.GetTags()
        {
            IList<string> tags = new List<string>();
            foreach (ISchedulerJob job in SchedulerJobs)
            {
                string connection = job.DataConnection;
                if (tags.Contains(connection))
                {
                    continue;
                }

                if (string.IsNullOrEmpty(connection))
                {
                    continue;
                }

                tags.Add(connection);
            }

            return tags;
        }

        /// <summary>
        /// Is the sub-item valid, always yes.
        /// </summary>
        /// <param name="component">The component.</param>
        /// <returns>Whether the subitem was valid.</returns>
        protected override bool IsSubItemValid(IComponent component)
        {
            return true;
        }

        /// <summary>
        /// The on list changed.
        /// </summary>
        /// <param name="sender"> The sender.</param>
        /// <param name="e"> The e.</param>
        protected override void OnListChanged(object sender, ListChangedEventArgs e)
        {
            base.OnListChanged(sender, e);
            base.FirePropertyChanged(string.Empty);
        }

        /// <summary>
        /// Releases the unmanaged resources used by the <see cref="Scheduler"/> and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing"><see langword="true"/> to release both managed and unmanaged resources; <see langword="false"/> to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                components?.Dispose();
                if (timer != null)
                {
                    timer.Dispose();
                    timer = null;
                }
            }

            base.Dispose(disposing);
        }

        BindingList<ISchedulerJob> IScheduler.SchedulerJobs
        {
            get
            {
                return SchedulerJobs;
            }
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
    }
}
