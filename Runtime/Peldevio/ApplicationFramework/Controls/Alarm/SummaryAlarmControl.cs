/*
 * Shows a blinking alarm indicator as a notification in the notifier service, driven by events
 * from the alarm server state services. The constructor keeps the injected services or leaves them
 * to be looked up later, loads two image pairs sized for the terminal and subscribes to the alarm
 * and connection events. Each alarm event sets one of three flags and then calls
 * UpdateNotificationIfLoaded, which moves to the UI thread, logs any change of state on headless
 * systems and decides whether to show the notification. That decision uses the flags, filtered by
 * the Mode bits, and any connection message. While the notification is shown, a 600 ms timer swaps
 * between the two frames of the current image pair; when it is hidden, the notification is removed
 * and the timer stops. The notification object is created once, when first needed, and reused
 * after that.
 */
namespace Peldevio.ApplicationFramework.Controls.Alarm
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    using log4net;

    using Peldevio.ApplicationFramework.Common.Runtime;
    using Peldevio.ApplicationFramework.Controls.Resources;
    using Peldevio.ApplicationFramework.Interfaces;
    using Peldevio.ApplicationFramework.Interfaces.Events;

    using Notification=Core.Api.Notification;
    using ServiceContainerCF = Core.Api.Service.ServiceContainerCF;

    /// <summary>
    /// Represents a user control that can be used as a notifier
    /// with the <see cref="Core.Api.Notification.INotifierService"/> service.
    /// </summary>
    public class SummaryAlarmControl : UserControl
    {
        /// <summary>
        /// One logger shared by all instances; it writes the message for each change of alarm state
        /// and the error when no notifier service can be found.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(typeof (SummaryAlarmControl));
        /// <summary>
        /// Created by LoadNotification when first needed and kept afterwards; the same object is
        /// added to and removed from the notifier, and its Bitmap holds the frame on screen, which
        /// GetNextImage compares against to pick the next one.
        /// </summary>
        private Notification.INotification notification;

        /// <summary>
        /// The latest values pushed by the alarm server events; together they choose the image
        /// pair, whether a notification is needed and which state is logged, with active taking
        /// precedence over the other two.
        /// </summary>
        private bool inactive;
        private bool active;
        private bool unacknowledged;

        private IAlarmServerStateService alarmServerStateService;
        private IRemoteAlarmServerStateService remoteAlarmServerStateService;
        /// <summary>
        /// The last state written to the log; None differs from every state LogAlarmStateIfRequired
        /// computes, so the first evaluation always logs once.
        /// </summary>
        private AlarmState lastAlarmState;

        /// <summary>
        /// Shows whether AddNotification or RemoveNotification ran last; it is set even when no
        /// notification or notifier service exists.
        /// </summary>
        private bool notified;
        /// <summary>
        /// Bit flags; a raised alarm flag only counts in CanUpdateNotification when the matching
        /// bit is set here.
        /// </summary>
        private AlarmServerAlarmEventsState alarmMode;
        /// <summary>
        /// The One and Two frames of each pair are swapped by the timer to make the indicator
        /// blink; LoadImages fills all four, but the public setters can replace them.
        /// </summary>
        private Image anyActiveAlarmsImageOne;
        private Image anyActiveAlarmsImageTwo;
        private Image anyUnacknowledgedAlarmsImageOne;
        private Image anyUnacknowledgedAlarmsImageTwo;
        private IContainer components;
        /// <summary>
        /// Ticks every 600 ms while the notification is shown, and each tick moves to the next
        /// blink frame.
        /// </summary>
        private Timer delayedUpdateTimer;

        private readonly ComponentResourceManager resourceManager = new ComponentResourceManager(typeof(SummaryAlarmControl));

        /// <summary>
        /// Initializes a new instance of the <see cref="SummaryAlarmControl"/> class.
        /// </summary>
        public SummaryAlarmControl() : this(null, null)
        {
        }

        /// <summary>
        /// Initializes the new instance of the SummaryAlarmControl
        /// </summary>
        /// <param name="alarmServerStateService">The alarm server state service</param>
        /// <param name="remoteAlarmServerStateService">The remote alarm server state service</param>
        public SummaryAlarmControl(IAlarmServerStateService alarmServerStateService,
            IRemoteAlarmServerStateService remoteAlarmServerStateService)
        {
            // Either service may be null here; the matching property then asks the service
            // container for it on first access.
            this.alarmServerStateService = alarmServerStateService;

            this.remoteAlarmServerStateService = remoteAlarmServerStateService;
            this.lastAlarmState = AlarmState.None;
            this.unacknowledged = false;
            this.InitializeComponent();

            // Reading Handle creates the window handle now, so that InvokeRequired and BeginInvoke
            // in UpdateNotificationIfLoaded can send events from other threads to this control
            // even before it is shown.
            var handle = this.Handle;

            // The images are loaded before the events are subscribed, so the first event can
            // already choose a frame.
            this.LoadImages();
            this.SubscribeToAlarmManagerEvents();
        }

        /// <summary>
        /// Gets or sets a value indicating whether the notification has been added to the notifier.
        /// </summary>
        public bool Notified
        {
            get
            {
                return this.notified;
            }
            set
            {
                this.notified = value;
            }
        }

        /// <summary>
        /// Gets or sets the alarm mode.
        /// </summary>
        public AlarmServerAlarmEventsState Mode
        {
            get
            {
                return this.alarmMode;
            }
            set
            {
                this.alarmMode = value;
            }
        }

        /// <summary>
        /// Gets or sets the alarm indicator of the alarm server.
        /// </summary>
        public IAlarmIndicator AlarmIndicator { get; set; }

        /// <summary>
        /// Gets or sets the first active alarms image.
        /// </summary>
        public Image AnyActiveAlarmsImageOne
        {
            get
            {
                return this.anyActiveAlarmsImageOne;
            }
            set
            {
                this.anyActiveAlarmsImageOne = value;
            }
        }

        /// <summary>
        /// Gets or sets the second active alarms image.
        /// </summary>
        public Image AnyActiveAlarmsImageTwo
        {
            get
            {
                return this.anyActiveAlarmsImageTwo;
            }
            set
            {
                this.anyActiveAlarmsImageTwo = value;
            }
        }

        /// <summary>
        /// Gets or sets the first unacknowledged alarms image.
        /// </summary>
        public Image AnyUnacknowledgedAlarmsImageOne
        {
            get
            {
                return this.anyUnacknowledgedAlarmsImageOne;
            }
            set
            {
                this.anyUnacknowledgedAlarmsImageOne = value;
            }
        }

        /// <summary>
        /// Gets or sets the second unacknowledged alarms image.
        /// </summary>
        public Image AnyUnacknowledgedAlarmsImageTwo
        {
            get
            {
                return this.anyUnacknowledgedAlarmsImageTwo;
            }
            set
            {
                this.anyUnacknowledgedAlarmsImageTwo = value;
            }
        }

        /// <summary>
        /// Gets the alarm server state service.
        /// </summary>
        public IAlarmServerStateService AlarmServerStateService
        {
            get
            {
                // An injected service is used as is; otherwise the container is asked again on
                // every access until it returns a non-null service, which is then kept.
                if (this.alarmServerStateService == null)
                {
                    this.alarmServerStateService = ServiceContainerCF.GetService<IAlarmServerStateService>();
                }

                return this.alarmServerStateService;
            }
        }

        /// <summary>
        /// Gets the remote alarm server state service.
        /// </summary>
        public IRemoteAlarmServerStateService RemoteAlarmServerStateService
        {
            get
            {
                if (this.remoteAlarmServerStateService == null)
                {
                    this.remoteAlarmServerStateService = ServiceContainerCF.GetService<IRemoteAlarmServerStateService>();
                }

                return this.remoteAlarmServerStateService;
            }
        }

        /// <summary>
        /// Gets a value indicating whether there are active alarms.
        /// </summary>
        public bool IsActive
        {
            get
            {
                return this.active;
            }
        }

        /// <summary>
        /// Nothing is subscribed in the designer, or when the local state service cannot be
        /// resolved, so in those cases the control never reacts.
        /// </summary>
        private void SubscribeToAlarmManagerEvents()
        {
            if (Core.Controls.Api.Designer.PeldevioDesignerProperties.IsInDesignMode)
            {
                return;
            }

            var alarmControl = this.AlarmServerStateService;
            if (alarmControl == null)
            {
                return;
            }

            // The three value-change events each set one alarm flag, while the connection event
            // supplies the notification message.
            this.AlarmServerStateService.AnyActive += this.OnAnyAlarmsActive;
            this.AlarmServerStateService.AnyInactive += this.OnAnyAlarmsInactive;
            this.AlarmServerStateService.AnyAcknowledged += this.OnAnyAlarmsAcknowledged;
            this.RemoteAlarmServerStateService.ConnectionStatusChanged +=
                this.AlarmServerConnectionStatusChanged;
        }

        private void LoadImages()
        {
            GlobalsBase globalsBase = GlobalsBase.Instance;
            ISettings settings = globalsBase as ISettings;
            // Every terminal group other than Visu240x160 gets the 320x240 frames; when the
            // settings are not available, the 240x160 set is used.
            if ((settings != null) && (settings.ProjectSettings.TerminalGroup != TerminalGroup.Visu240x160))
            {
                this.AnyActiveAlarmsImageOne = Resources.alarm_control_indicator_ALARM_ACTIVE_ONE_320x240;
                this.AnyActiveAlarmsImageTwo = Resources.alarm_control_indicator_ALARM_ACTIVE_TWO_320x240;
                this.AnyUnacknowledgedAlarmsImageOne = Resources.alarm_control_indicator_ALARM_UNACK_ONE_320x240;
                this.AnyUnacknowledgedAlarmsImageTwo = Resources.alarm_control_indicator_ALARM_UNACK_TWO_320x240;
            }
            else
            {
                this.AnyActiveAlarmsImageOne = Resources.alarm_control_indicator_ALARM_ACTIVE_ONE_240x160;
                this.AnyActiveAlarmsImageTwo = Resources.alarm_control_indicator_ALARM_ACTIVE_TWO_240x160;
                this.AnyUnacknowledgedAlarmsImageOne = Resources.alarm_control_indicator_ALARM_UNACK_ONE_240x160;
                this.AnyUnacknowledgedAlarmsImageTwo = Resources.alarm_control_indicator_ALARM_UNACK_TWO_240x160;
            }
        }

        private void OnAnyAlarmsActive(object sender, Core.Api.DataSource.ValueChangedEventArgs e)
        {
            // e.Value is unboxed to bool, so these events must carry boolean values; any other
            // type throws InvalidCastException.
            this.active = (bool) e.Value;
            this.UpdateNotificationIfLoaded();
        }

        private void OnAnyAlarmsAcknowledged(object sender, Core.Api.DataSource.ValueChangedEventArgs e)
        {
            // The value of the AnyAcknowledged event goes into the unacknowledged flag, which
            // selects the unacknowledged image pair and is checked against the Acknowledged mode
            // bit.
            this.unacknowledged = (bool) e.Value;
            this.UpdateNotificationIfLoaded();
        }

        private void OnAnyAlarmsInactive(object sender, Core.Api.DataSource.ValueChangedEventArgs e)
        {
            this.inactive = (bool) e.Value;
            this.UpdateNotificationIfLoaded();
        }

        private void AlarmServerConnectionStatusChanged(object sender, ConnectionStatusEventArgs e)
        {
            // Makes sure the notification exists before its message is set; a non-empty message
            // alone keeps the notification shown in CanUpdateNotification, even when no alarm flag
            // is raised.
            this.LoadNotification();

            this.notification.Message = e.Message;
            this.UpdateNotificationIfLoaded();
        }

        private void UpdateNotificationOnTimedEvent(object sender, EventArgs e)
        {
            // A Windows Forms timer raises Tick on the control's own thread, so the frame is
            // changed there without marshalling.
            this.UpdateBitmap();
        }

        /// <summary>
        /// Returns true only when the notification already existed; it returns false both when it
        /// creates one and when no notifier service is found, and in the second case the
        /// notification stays null.
        /// </summary>
        private bool LoadNotification()
        {
            if (this.notification != null)
            {
                return true;
            }

            var service = ServiceContainerCF.GetServiceSafe<Notification.INotifierService>();
            var notifierService = service;
            if (notifierService == null)
            {
                log.Error(string.Empty);
                return false;
            }

            this.notification = notifierService.CreateNotification();
            this.notification.AutomaticResizing = true;

            return false;
        }

        private void UpdateNotificationIfLoaded()
        {
            // Events may arrive on other threads, so the call is queued onto the control's thread
            // and returns; everything below runs only on the UI thread.
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new Action(this.UpdateNotificationIfLoaded));
                return;
            }

            // The state is logged before the show-or-hide decision, whatever that decision turns
            // out to be.
            this.LogAlarmStateIfRequired();

            if (this.CanUpdateNotification())
            {
                // The first frame is set only on the call that creates the notification. Example:
                // on the first active event the notification is created, ActiveOne is set, the
                // notification is added and the timer starts; 600 ms later GetNextImage returns
                // ActiveTwo.
                if (!this.LoadNotification())
                {
                    this.SetAlarmImage();
                }

                // Add is called on every update that passes the check, not only on the first one.
                this.AddNotification();
                this.delayedUpdateTimer.Enabled = true;
            }
            else
            {
                // Stopping the timer leaves the current frame on the notification, and that same
                // object is shown again if alarms come back.
                this.RemoveNotification();
                this.delayedUpdateTimer.Enabled = false;
            }
        }

        /// <summary>
        /// Notified is set before the null checks, so it records the request even when nothing
        /// could be added.
        /// </summary>
        private void AddNotification()
        {
            this.Notified = true;

            if (this.notification == null)
            {
                return;
            }

            var notifierService = ServiceContainerCF.GetServiceSafe<Notification.INotifierService>();
            if (notifierService == null)
            {
                return;
            }

            notifierService.Add(this.notification);
        }

        private void RemoveNotification()
        {
            this.Notified = false;

            if (this.notification == null)
            {
                return;
            }

            var notifierService = ServiceContainerCF.GetServiceSafe<Notification.INotifierService>();
            if (notifierService == null)
            {
                return;
            }

            notifierService.Remove(this.notification);
        }

        private bool CanUpdateNotification()
        {
            // Returns true at the first raised flag whose mode bit is set. Example: with active
            // raised but Mode lacking Active, the method goes on to test inactive and
            // unacknowledged.
            bool flag = this.active;
            if (flag)
            {
                flag = this.IsModeSet(AlarmServerAlarmEventsState.Active);
                if (flag)
                {
                    return true;
                }
            }

            flag = this.inactive;
            if (flag)
            {
                if (this.IsModeSet(AlarmServerAlarmEventsState.Inactive))
                {
                    return true;
                }
            }

            flag = this.unacknowledged;
            if (flag)
            {
                if (this.IsModeSet(AlarmServerAlarmEventsState.Acknowledged))
                {
                    return true;
                }
            }

            // When no enabled alarm condition applies, the notification is kept only to show a
            // non-empty connection message; a null notification or an empty message makes the
            // method return false.
            Notification.INotification notification = this.notification;
            string message;
            if (notification == null)
            {
                message = null;
            }
            else
            {
                message = notification.Message;
            }

            return !string.IsNullOrEmpty(message);
        }

        private bool IsModeSet(AlarmServerAlarmEventsState mode)
        {
            // Every bit of the argument must be present in Mode. Example: with Mode set to Active
            // and Acknowledged, Active gives true and Inactive gives false.
            return (this.Mode & mode) == mode;
        }

        private void UpdateBitmap()
        {
            if (this.notification == null)
            {
                return;
            }

            // Moves on from whatever frame the notification holds right now.
            this.SetImage(this.GetNextImage(this.notification.Bitmap));
        }

        private void SetImage(Image bitmap)
        {
            if (this.notification == null)
            {
                return;
            }

            // The as cast stores null for any Image that is not a Bitmap, which clears the
            // picture.
            this.notification.Bitmap = bitmap as Bitmap;
        }

        private void SetAlarmImage()
        {
            // Active takes precedence over inactive and unacknowledged; when no flag is raised,
            // the picture is cleared.
            if (this.active)
            {
                this.SetImage(this.AnyActiveAlarmsImageOne);
            }
            else if ((this.inactive) || (this.unacknowledged))
            {
                this.SetImage(this.AnyUnacknowledgedAlarmsImageOne);
            }
            else
            {
                this.SetImage(null);
            }
        }

        private Image GetNextImage(Image bitmap)
        {
            // A two-step toggle by reference: ActiveOne leads to ActiveTwo, and any other frame,
            // including null or an unacknowledged frame, leads to ActiveOne. When the alarm kind
            // changes, the cycle therefore starts again at frame One.
            if (this.active)
            {
                if (bitmap == this.AnyActiveAlarmsImageOne)
                {
                    return this.AnyActiveAlarmsImageTwo;
                }
                return this.AnyActiveAlarmsImageOne;
            }

            // The unacknowledged pair toggles the same way; null is returned when no flag is
            // raised.
            if ((this.inactive) || (this.unacknowledged))
            {
                if (bitmap == this.AnyUnacknowledgedAlarmsImageOne)
                {
                    return this.AnyUnacknowledgedAlarmsImageTwo;
                }
                
                return this.AnyUnacknowledgedAlarmsImageOne;
            }

            return null;
        }

        private void LogAlarmStateIfRequired()
        {
            AlarmState alarmState;
            string logMessage;

            GlobalsBase globalsBase = GlobalsBase.Instance;
            ISettings settings = globalsBase;
            ISystemSettings systemSettings = settings != null ? settings.SystemSettings : null;

            // Logging is skipped on terminals that are not headless; it goes ahead when the
            // settings or system settings are not available.
            if (systemSettings != null && !systemSettings.IsHeadless)
            {
                return;
            }

            if (this.active)
            {
                alarmState = AlarmState.Active;
                // All three states use the same message key; the states are told apart only
                // through lastAlarmState.
                logMessage = "LOGAT1900";
            }
            else if ((this.unacknowledged) || (this.inactive))
            {
                alarmState = AlarmState.Inactive;
                logMessage = "LOGAT1900";
            }
            else
            {
                alarmState = AlarmState.Normal;
                logMessage = "LOGAT1900";
            }

            // Logs once per change of state, so repeated events that lead to the same state write
            // nothing.
            if (lastAlarmState == alarmState)
            {
                return;
            }

            log.Info(logMessage);

            lastAlarmState = alarmState;
        }
        
        /// <summary>
        /// Redefines the dispose method for the control.
        /// </summary>
        /// <param name="disposing"><see langword="true"/> if the control is being disposed, otherwise <see langword="false"/>.</param>
        protected override void Dispose(bool disposing)
        {
            // The designer container is disposed only on explicit disposal; the base class then
            // releases the control itself.
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(SummaryAlarmControl));

            this.delayedUpdateTimer = new Timer();
            this.SuspendLayout();

            this.delayedUpdateTimer.Interval = 600;
            this.delayedUpdateTimer.Tick += this.UpdateNotificationOnTimedEvent;

            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.BackColor = Color.Transparent;
            this.Name = "SummaryAlarmControl";
            this.Size = new Size(64, 64);

            this.ResumeLayout(false);
        }

        #endregion
    }
}
