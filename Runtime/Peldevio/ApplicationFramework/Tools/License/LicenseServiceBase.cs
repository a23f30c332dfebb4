/*
 * Enforces a runtime license by checking the panel hardware, OEM id, tag count and brand id, and
 * runs a timed demo mode when those checks fail or when demo mode is forced. Run calls Init,
 * subscribes to configuration loading and may show a start-up dialog; once loading completes, a
 * background thread starts CheckLicenseThreadLoop. Every five seconds that loop calls
 * LicenseFound, which records the first failing check in CurrentLicenseStatus. It then resets the
 * demo clock, counts down the demo window, or shows an error and exits. Notification and dialog
 * work is marshalled to the UI thread through PeldevioApplication.InvokeSynchronized.
 */
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.License;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Threading;
using Peldevio.ApplicationFramework.Common.Utilities;
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.Resources.Texts;
using log4net;
using Peldevio.ApplicationFramework.Common.MultiLanguage;
using Core.Api.Event;
using Core.Api.GlobalReference;
using Core.Api.Service;
using Core.Api.Utilities;
using Core.Component.Api.Instantiation;

namespace Peldevio.ApplicationFramework.Tools.License
{
    public class LicenseServiceBase : ILicenseService
    {
        /// <summary>
        /// Set by LicenseFound to the first failing check, then read by GetLicenseMessage and
        /// GetDemoModeReasonText to pick the text shown to the user.
        /// </summary>
        protected LicenseStatus CurrentLicenseStatus;
        /// <summary>
        /// Length of the demo window in minutes. The constructor sets it to 30, and
        /// LicenseMissingRuntimeLogic counts down from it.
        /// </summary>
        protected int DemoTimeMinutes;

        private const string LicenseFailureMessageResourceName = "Resources.Info.png";
        /// <summary>
        /// Passed to the second notification's UpdateNotificationMessage in MachineChecksum.
        /// </summary>
        private const int MaxValueLenght = 15;
        private const int HexStringExpectedLength = 30;
        /// <summary>
        /// Tag limit used for ACP2 projects when the license gives no positive extended limit.
        /// </summary>
        private const int DefaultMaxLimitDataitems = 400;

        private readonly PanelTypeGroup[] panelTypeGroupWhichRequiresOemIdAndBrandId = new PanelTypeGroup[] { PanelTypeGroup.ACP2 };

        private readonly ILazy<IGlobalReferenceService> _globalReference;
        private readonly ILazy<IRootComponentService> _rootComponentService;
        private readonly ILazy<IBrandService> _brandService;
        private readonly ILazy<IChannelInfo> _licenseRuleCheck;

        /// <summary>
        /// IsCpuSerialIdValid turns these three bytes into six hex characters, and the physical
        /// address of each network interface must begin with them.
        /// </summary>
        private readonly byte[] m_evvedex_OemId = { 0x00, 0x50, 0x6C };
        private readonly byte[] m_evvedex_BrandId = { 0x00, 0x03, 0xB6 };

        /// <summary>
        /// Starts true and must be false before LicenseMissingRuntimeLogic can clear m_timeIsUp.
        /// </summary>
        private bool m_toggleThreadStopFormsFirstTime = true;
        private bool m_showLicenseMessage;
        /// <summary>
        /// While true, UpdateNotification keeps the demo notification centred and updated; while
        /// false, it hides it.
        /// </summary>
        private bool m_timeIsUp;
        /// <summary>
        /// Lets ShowShutDownMessage show its dialog only once per Init cycle.
        /// </summary>
        private bool m_firstTimeCheck;
        private int m_demoRemainingTimeMinutes;
        /// <summary>
        /// Start of the current demo window. Init resets it, and LicenseMissingRuntimeLogic
        /// measures elapsed time from it.
        /// </summary>
        private DateTime m_lastUpdate;
        /// <summary>
        /// Time of the previous countdown pass, kept so a clock that moved backwards can be
        /// detected.
        /// </summary>
        private DateTime m_currentUpdate;
        private InfoLicenseFormCF m_infoLicenseForm;
        private ILicenseRootComponent m_licenseRootComponent;
        private Thread m_thread;
        private NotificationLogic m_notificationLogic;
        private NotificationLogic m_notificationLogic2;
        private Bitmap m_infoLicenseBitmap;
        private IDataItemCountingService m_dataItemCountingService;
        /// <summary>
        /// A limit of zero means no tag limit; IsTagLimitValid then passes at once.
        /// </summary>
        protected const int UnlimitedConnectedItemsLimit = 0;
        private readonly ILog m_log;
        protected virtual ILog Log { get { return m_log; } }

        /// <summary>
        /// Resolves the four collaborators lazily from the service container, so nothing is created
        /// until first use.
        /// </summary>
        protected internal LicenseServiceBase()
            : this(
                 ServiceContainerCF.GetServiceLazy<IGlobalReferenceService>(),
                 ServiceContainerCF.GetServiceLazy<IRootComponentService>(),
                 ServiceContainerCF.GetServiceLazy<IBrandService>(),
                 ServiceContainerCF.GetServiceLazy<IChannelInfo>())
        {
        }

        internal LicenseServiceBase(
            ILazy<IGlobalReferenceService> globalReference,
            ILazy<IRootComponentService> rootComponentService,
            ILazy<IBrandService> brandService,
            ILazy<IChannelInfo> licenseRuleCheck)
        {
            _globalReference = globalReference;
            _rootComponentService = rootComponentService;
            _brandService = brandService;
            _licenseRuleCheck = licenseRuleCheck;
            // Only globalReference is asserted. The lazy wrappers are only stored here, so their
            // services are not resolved yet.
            Assert.IsNotNull(globalReference, "Global Reference service is not initialized yet");

            DemoTimeMinutes = 30;

            m_demoRemainingTimeMinutes = 0;
            // Demo state starts as "time is up" with messages enabled, so a notification appears
            // on the first countdown pass unless Init or a valid license hides it.
            m_timeIsUp = true;
            m_showLicenseMessage = true;
        }

        /// <summary>
        /// Starts a fresh licensed period: it reloads the root component, re-arms the one-time
        /// shutdown dialog, and restarts the demo clock from now.
        /// </summary>
        protected void Init()
        {
            // Assigns the lookup result even if it is null; the LicenseRootComponent getter then
            // falls back to the other lookup name on its next read.
            LicenseRootComponent = _globalReference.Value.GetObject<ILicenseRootComponent>("LicenseRootComponent");
            m_firstTimeCheck = true;
            m_lastUpdate = DateTime.UtcNow;
            m_currentUpdate = DateTime.UtcNow;

            // Runs on the UI thread and waits for it, because the notification window belongs to
            // that thread.
            PeldevioApplication.InvokeSynchronized(DismissNotification);
        }

        protected IDataItemCountingService DataItemCountingService
        {
            // The result is cached only when non-null, so a missing service is looked up again on
            // each read.
            get { return m_dataItemCountingService ?? (m_dataItemCountingService = ServiceContainerCF.GetServiceSafe<IDataItemCountingService>()); }
        }

        private Bitmap infoLicenseBitmap
        {
            get
            {
                if (m_infoLicenseBitmap != null)
                {
                    return m_infoLicenseBitmap;
                }

                // The resource name is scoped by the namespace of GetType(), the runtime type, but
                // it is read from the assembly that holds this code.
                var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(GetType(), LicenseFailureMessageResourceName);
                if (stream != null)
                {
                    // When the resource is absent the field stays null, so the lookup is retried
                    // on every read and the notification gets a null image.
                    m_infoLicenseBitmap = new Bitmap(stream);
                }
                return m_infoLicenseBitmap;
            }
        }

        protected ILicenseRootComponent LicenseRootComponent
        {
            get { return m_licenseRootComponent ?? (m_licenseRootComponent = _globalReference.Value.GetObject<ILicenseRootComponent>("System.License.ValidationService.LicenseRoot")); }
            set { m_licenseRootComponent = value; }
        }

        private NotificationLogic notificationLogic
        {
            // Created on first use with the info bitmap and then reused for every show and hide.
            get { return m_notificationLogic ?? (m_notificationLogic = new NotificationLogic(infoLicenseBitmap)); }
        }

        /// <summary>
        /// A centred notification is what UpdateNotification shows in demo mode, so it is moved
        /// back to the corner before it is hidden.
        /// </summary>
        private void DismissNotification()
        {
            if (notificationLogic.IsCenteredOnScreen)
            {
                notificationLogic.PlaceInUpperLeftCorner();
            }

            notificationLogic.HideNotification();
        }

        /// <summary>
        /// Runs on the UI thread. It hides the notification once demo time no longer needs showing;
        /// otherwise it rebuilds the message and centres the window.
        /// </summary>
        private void UpdateNotification()
        {
            if (!m_timeIsUp)
            {
                DismissNotification();
                return;
            }

            // The message joins the demo-mode title, an optional reason from
            // GetDemoModeReasonText, and the remaining-minutes text.
            var message = string.Format(MultiLanguageCFExtension.GetTranslation(TextsCF.NotificationWindowDemoMode)
                + GetDemoModeReasonText()
                + GetMinutesText(m_demoRemainingTimeMinutes));

            notificationLogic.UpdateNotificationMessage(message);

            if (!notificationLogic.IsCenteredOnScreen)
            {
                notificationLogic.CenterOnScreen();
            }
        }

        private string GetMinutesText(int demoRemainingTimeMinutes)
        {
            // The singular word is chosen only for values below 1, so 1 gives the plural text and
            // 0 the singular.
            var minutesText = demoRemainingTimeMinutes < 1 ? MultiLanguageCFExtension.GetTranslation(TextsCF.Minute) : MultiLanguageCFExtension.GetTranslation(TextsCF.Minutes);
            return string.Format(MultiLanguageCFExtension.GetTranslation(TextsCF.NotificationWindowTimeLeft), demoRemainingTimeMinutes, minutesText);
        }

        private string GetMessageForRemoval()
        {
            return GetLicenseMessage(CurrentLicenseStatus);
        }

        /// <summary>
        /// Maps a status to a user message, and returns an empty string for any status without a
        /// case, such as Ok or Valid.
        /// </summary>
        protected string GetLicenseMessage(LicenseStatus licenseStatus)
        {
            var messageForRemoval = string.Empty;

            switch (licenseStatus)
            {
                case LicenseStatus.LicenseNotFound:
                    messageForRemoval = RemoveModeFromTranslation(MultiLanguageCFExtension.GetTranslation(TextsCF.NotificationWindowMissingDongel));
                    break;
                case LicenseStatus.TooManyTagsInUse:
                    var tooManyTagsInUseText = RemoveModeFromTranslation(MultiLanguageCFExtension.GetTranslation(TextsCF.NotificationWindowTooManyTagsInUse));
                    // Shows the larger of the connected and unconnected counts against the limit.
                    // For example, 420 used with a limit of 400 becomes the second paragraph after
                    // a blank line.
                    var tagInUseAndLimitText = string.Format(MultiLanguageCFExtension.GetTranslation(TextsCF.UsedTagsMaxIs), MaxUsedTags, MaxLimitDataitems);
                    messageForRemoval = string.Format("{0}\n\n{1}", tooManyTagsInUseText, tagInUseAndLimitText);
                    break;

                case LicenseStatus.WrongPanelTypeInProject:
                    // Adds the project's panel name on its own line after the translated text.
                    messageForRemoval = string.Format("{0}{1}{2}", MultiLanguageCFExtension.GetTranslation(TextsCF.WrongPanelTypeInProject), Environment.NewLine, LicenseRootComponent.ProjectPanelName);
                    break;

                case LicenseStatus.WrongPanelHardware:
                    messageForRemoval = MultiLanguageCFExtension.GetTranslation(TextsCF.WrongPanelHardware);
                    break;

                case LicenseStatus.WrongPanelBrandID:
                    messageForRemoval = MultiLanguageCFExtension.GetTranslation(TextsCF.WrongPanelBrandId);
                    break;

                case LicenseStatus.WrongPanelOemID:
                    messageForRemoval = MultiLanguageCFExtension.GetTranslation(TextsCF.WrongPanelOemId);
                    break;

            }

            return messageForRemoval;
        }

        private string RemoveModeFromTranslation(string messageText)
        {
            // There are two limits in the demo mode: One limit when the tags are tested against the hardware
            // and one when the project is compiled. Since this application does not now anything about the project 
            // only one message is used.

            messageText = messageText.Replace("(RUNTIME)", string.Empty);
            messageText = messageText.Replace("(DEVELOPTIME)", string.Empty);
            // Trims the spaces left where a marker was removed.
            messageText = messageText.Trim();

            return messageText;
        }

        /// <summary>
        /// Gives a reason only in forced demo mode, and only for a missing license or too many
        /// tags. These texts keep their markers, unlike those in GetLicenseMessage.
        /// </summary>
        private string GetDemoModeReasonText()
        {
            if (!ForceDemoMode)
            {
                return string.Empty;
            }

            var licenseStatus = CurrentLicenseStatus;
            if (licenseStatus == LicenseStatus.LicenseNotFound)
            {
                return MultiLanguageCFExtension.GetTranslation(TextsCF.NotificationWindowMissingDongel);
            }

            if (licenseStatus == LicenseStatus.TooManyTagsInUse)
            {
                return MultiLanguageCFExtension.GetTranslation(TextsCF.NotificationWindowTooManyTagsInUse);
            }

            return string.Empty;
        }

        protected virtual void CheckLicenseThreadLoop()
        {
            // Turns true after the first successful LicenseFound and never goes back to false. It
            // is then passed as blockEnterRuntime, which keeps m_timeIsUp true.
            bool showLdQuMessage = false;

            // Waits 2 s before the first pass, then 5 s before each check until
            // ApplicationCE.CloseThreads is set.
            Thread.Sleep(2000);
            while (!ApplicationCE.CloseThreads)
            {
                Thread.Sleep(5000);

                bool licenseFoundCacheResult;
                try
                {
                    licenseFoundCacheResult = LicenseFound();

                    if (licenseFoundCacheResult)
                    {
                        showLdQuMessage = true;
                    }
                }
                catch (Exception e)
                {
                    Log.Error(e.Message);
                    if (!PeldevioApplication.IsShuttingDown)
                    {
                        // The call is asynchronous so this thread can leave the loop at once
                        // without waiting on the UI thread.
                        PeldevioApplication.InvokeAsynchronous(Terminate); // Close the app
                    }
                    // Any exception while checking ends the loop for good, so no further checks
                    // run.
                    break;
                }

                if (ForceDemoMode)
                {
                    // In forced demo mode the countdown runs whatever the check returned.
                    LicenseMissingRuntimeLogic(showLdQuMessage);
                    continue;
                }

                if (licenseFoundCacheResult)
                {
                    // A valid license restarts the demo window and hides any demo notification.
                    Init();
                }
                else
                {
                    if (!PeldevioApplication.IsInvNextSimulationMode)
                    {
                        // Outside simulation mode a failed check ends the application right away;
                        // only simulation mode gets the demo countdown.
                        WrongEnvironmentSimulatorLogic();
                    }
                    else
                    {
                        LicenseMissingRuntimeLogic(showLdQuMessage);
                    }
                }
            }
        }

        /// <summary>
        /// Shows a second, image-less notification only when GetMachineChecksum returns a non-empty
        /// setting, which is translated before display.
        /// </summary>
        private void MachineChecksum()
        {
            var appSetting = GetMachineChecksum();
            if (string.IsNullOrEmpty(appSetting))
            {
                return;
            }
            m_notificationLogic2 = new NotificationLogic(null);
            m_notificationLogic2.UpdateNotificationMessage(MultiLanguageCFExtension.GetTranslation(appSetting), MaxValueLenght, false);
        }

        private string GetMachineChecksum()
        {
            return string.Empty;
        }

        private void WrongEnvironmentSimulatorLogic()
        {
            // Re-enters itself on the UI thread, because the message box, splash and exit must run
            // there.
            if (PeldevioApplication.InvokeRequired)
            {
                PeldevioApplication.InvokeSynchronized(WrongEnvironmentSimulatorLogic);
                return;
            }

            var licenseFailureMessage = GetMessageForRemoval();

            // The message box is shown before logging and exit, so the user sees the reason before
            // the application closes.
            ServiceContainerCF.GetService<IMessageBoxServiceCF>().Show(licenseFailureMessage + @"
" + MultiLanguageCFExtension.GetTranslation(TextsCF.TerminatingApplication), MultiLanguageCFExtension.GetTranslation(TextsCF.ErrorCaption), true, true);
            Log.ErrorFormat("Licence is missing: {0}", licenseFailureMessage);
            ServiceContainerCF.GetService<ISplashService>().AddMessage(licenseFailureMessage, false);
            Terminate();
        }

        private void LicenseMissingRuntimeLogic(bool blockEnterRuntime)
        {
            long ticks = 0;
            TimeSpan timeSpan = new TimeSpan();
            int remainingMinutes = 0;
            int remainingSeconds = 0;
            DateTime updateTime = new DateTime();

            // A clock earlier than the previous pass means system time moved backwards, and the
            // application is told to exit.
            if (DateTime.UtcNow < m_currentUpdate)
            {
                Log.Error("Time error. Window blocked!");
                PeldevioApplication.InvokeSynchronized(Terminate);
            }

            m_currentUpdate = DateTime.UtcNow;

            updateTime = DateTime.UtcNow;
            ticks = updateTime.Ticks - m_lastUpdate.Ticks;
            timeSpan = new TimeSpan(ticks);

            // Convert.ToInt32 rounds to the nearest whole number, with halves going to the even
            // one. After 12 min 40 s, 12.67 becomes 13, so 30 - 13 leaves 17 minutes.
            remainingMinutes = Convert.ToInt32(timeSpan.TotalMinutes);
            m_demoRemainingTimeMinutes = DemoTimeMinutes - remainingMinutes;
            remainingSeconds = Convert.ToInt32(timeSpan.TotalSeconds);

            // Exits when the window has run out or the count exceeds the full window. For example,
            // 29.5 elapsed minutes rounds to 30, which leaves 0.
            if (m_demoRemainingTimeMinutes <= 0 || m_demoRemainingTimeMinutes > DemoTimeMinutes)
            {
                Log.Error("Demo time remaining is faulty. Window blocked!");
                PeldevioApplication.InvokeSynchronized(Terminate);
                return;
            }

            // In the last minute the shutdown dialog is shown, but only once per Init because of
            // m_firstTimeCheck.
            if (m_demoRemainingTimeMinutes <= 1)
            {
                PeldevioApplication.InvokeSynchronized(ShowShutDownMessage);
            }

            // With messages switched off the notification is not refreshed and m_timeIsUp keeps
            // its last value.
            if (!m_showLicenseMessage)
            {
                return;
            }
            // This runs before m_timeIsUp is set below, so the notification reflects the value
            // from the previous pass.
            PeldevioApplication.InvokeSynchronized(UpdateNotification);
            // The notification is hidden only when entry was never blocked, more than 20 s and
            // more than 5 minutes remain, and m_toggleThreadStopFormsFirstTime is false.
            if (!blockEnterRuntime && remainingSeconds > 20 && m_demoRemainingTimeMinutes > 5 && !m_toggleThreadStopFormsFirstTime)
            {
                m_timeIsUp = false;
                return;
            }
            m_timeIsUp = true;
        }

        protected virtual void Run(bool showStartupMessage)
        {
            Init();

            // The checking thread waits for this event, so no license checks run before the
            // configuration has finished loading.
            _rootComponentService.Value.ConfigurationLoading += RootComponentConfigurationLoading;

            if (showStartupMessage)
            {
                ShowStartUpMessage();
            }
        }

        private void RootComponentConfigurationLoading(object sender, EventArgs<ConfigurationLoadingState> e)
        {
            // Only the Completed state matters. Unsubscribing first makes the thread start and
            // checksum happen just once.
            if (e.Message != ConfigurationLoadingState.Completed)
            {
                return;
            }
            _rootComponentService.Value.ConfigurationLoading -= RootComponentConfigurationLoading;

            StartLicenseMissingThread();
            PeldevioApplication.InvokeSynchronized(MachineChecksum);
        }

        private void StartLicenseMissingThread()
        {
            // Keeps a second Run or event from starting a second checking thread.
            if (m_thread != null)
            {
                return;
            }

            m_thread = new Thread(CheckLicenseThreadLoop);
            m_thread.Name = "LicenseValidation";
            // As a background thread it does not keep the process alive at exit; below-normal
            // priority keeps it from competing with the UI.
            m_thread.IsBackground = true;
            m_thread.Priority = ThreadPriority.BelowNormal;

            m_thread.Start();
        }


        protected void ShowLicenseMessageBox(string message)
        {
            m_infoLicenseForm = new InfoLicenseFormCF(message);
            // The dialog is modal, so the calling thread blocks until the user closes it.
            m_infoLicenseForm.ShowDialog();
        }

        /// <summary>
        /// Automatically display License message on start. 
        /// Message presentation can be suppressed by assigning False to the ShowLicenseMessage Property.
        /// </summary>
        protected void ShowStartUpMessage()
        {
            if (!ShowLicenseMessage)
            {
                return;
            }

            // The translated text is formatted with the demo window length in minutes.
            ShowLicenseMessageBox(string.Format(MultiLanguageCFExtension.GetTranslation(TextsCF.NotificationWindowNoLicenseFound), DemoTimeMinutes));
        }

        protected void ShowShutDownMessage()
        {
            if (!m_firstTimeCheck)
            {
                return;
            }
            m_firstTimeCheck = false;
            ShowLicenseMessageBox(MultiLanguageCFExtension.GetTranslation(TextsCF.NotificationWindowShutDownMessage));
        }

        private void Terminate()
        {
            PeldevioApplication.Exit();
        }

        /// <summary>
        /// Runs the checks in a fixed order: hardware, OEM id, tag limit, brand id. The first one
        /// to fail sets CurrentLicenseStatus and ends the check. Success leaves the status
        /// unchanged.
        /// </summary>
        protected virtual bool LicenseFound()
        {
            if (!IsCpuSerialIdValid())
            {
                CurrentLicenseStatus = LicenseStatus.WrongPanelHardware;
                return false;
            }

            if (!IsPanelOemIdValid())
            {
                CurrentLicenseStatus = LicenseStatus.WrongPanelOemID;
                return false;
            }

            if (!IsTagLimitValid())
            {
                CurrentLicenseStatus = LicenseStatus.TooManyTagsInUse;
                return false;
            }

            if (!IsPanelBrandIdValid())
            {
                CurrentLicenseStatus = LicenseStatus.WrongPanelBrandID;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Checks if the License found is valid for this panel hardware.
        /// </summary>
        /// <returns>True if hardware is correct, False otherwise. </returns>
        private bool IsCpuSerialIdValid()
        {
            // Three bytes give six hex characters to compare.
            var lengthCpuSerialId = m_evvedex_OemId.Length * 2;

            // Retreive the network Serial ID
            IEnumerable<string> controllerSN = NetworkInterface.GetAllNetworkInterfaces()
                                                               .Select(a => a.GetPhysicalAddress())
                                                               .Select(a => a.GetAddressBytes())
                                                               .Select(a => BitConverter.ToString(a).Replace("-", ""))
                                                               .Where(a => a.Length >= lengthCpuSerialId)
                                                               .Select(a => a.Substring(0, lengthCpuSerialId));

            // For example, address bytes AA-BB-CC-DD-EE-FF become "AABBCCDDEEFF" and are cut to
            // "AABBCC"; that prefix must equal the hex text of the array.
            var cpuSid = BitConverter.ToString(m_evvedex_OemId).Replace("-", "");

            // Error if there is no controller serial number
            if (!controllerSN.Any())
            {
                return false;
            }

            // Every entry in the list must match
            return controllerSN.All(entry => entry == cpuSid);
        }

        /// <summary>
        /// Vertifies that the Project and the License has the same Oem id.
        /// </summary>
        /// <returns>True if the Panel is Valid</returns>
        protected virtual bool IsPanelOemIdValid()
        {
            var panelOemId = _licenseRuleCheck.Value.Id;

            // Compares the OEM id in the license root component with the id reported by the
            // channel info service.
            return (LicenseRootComponent.OemId == panelOemId);
        }

        protected virtual int MaxUsedTags
        {
            get
            {
                // Uses the larger of the connected and unconnected counts, so the limit holds for
                // both.
                if (DataItemCountingService.ConnectedDataItems > DataItemCountingService.UnconnectedDataItems)
                {
                    return DataItemCountingService.ConnectedDataItems;
                }

                return DataItemCountingService.UnconnectedDataItems;
            }
        }

        /// <summary>
        /// Returns -1 when the root component is missing or throws, 0 (unlimited) for panel groups
        /// other than ACP2, and for ACP2 the extended limit when positive, otherwise 400.
        /// </summary>
        protected virtual int MaxLimitDataitems
        {
            get
            {
                try
                {
                    if (LicenseRootComponent == null)
                    {
                        return -1;
                    }

                    if (LicenseRootComponent.ProjectPanelTypeGroup == PanelTypeGroup.ACP2)
                    {
                        return LicenseRootComponent.ExtendedTagLimit > 0 
                            ? LicenseRootComponent.ExtendedTagLimit 
                            : DefaultMaxLimitDataitems;
                    }
                }
                catch (Exception)
                {
                    return -1;
                }

                return UnlimitedConnectedItemsLimit;
            }
        }

        /// <summary>
        /// Verifies that the project has less or the same number of Tags than the Panel Limit.
        /// </summary>
        /// <returns>True if the Panel has the same or less Tags than the limit</returns>
        protected virtual bool IsTagLimitValid()
        {
            // The limit property is evaluated again on the next line, which repeats the root
            // component reads.
            if (MaxLimitDataitems == UnlimitedConnectedItemsLimit)
            {
                return true;
            }

            // A limit of -1 fails whenever at least one tag is in use. With a limit of 400, 350
            // connected and 420 unconnected tags fail because 420 > 400.
            return MaxUsedTags <= MaxLimitDataitems;
        }

        protected virtual int ConnectedDataItemsLimit()
        {
            // Both limit methods return the same value, so 0 means unlimited and -1 means the
            // limit could not be read.
            return MaxLimitDataitems;
        }

        protected virtual int UnconnectedDataItemsLimit()
        {
            return MaxLimitDataitems;
        }

        /// <summary>
        /// Checks that the license is created for the current hardware brand.
        /// </summary>
        /// <returns>True if license are the same as the hardware.</returns>
        protected virtual bool IsPanelBrandIdValid()
        {
            // Passes only when the Order reported by the channel info service equals the brand
            // service's panel brand id.
            return _licenseRuleCheck.Value.Order == _brandService.Value.PanelBrandID;
        }

        /// <summary>
        /// Should the demo mode start directly.
        /// </summary>
        protected virtual bool ForceDemoMode { get; set; }


        /// <summary>
        /// Used to toggle the showing of the License popup window in RunTime.
        /// </summary>
        public bool ShowLicenseMessage
        {
            get { return m_showLicenseMessage; }
            // Turning messages off hides the notification at once on the UI thread; turning them
            // on shows nothing until the next countdown pass.
            set
            {
                m_showLicenseMessage = value;
                if (!m_showLicenseMessage)
                {
                    PeldevioApplication.InvokeSynchronized(DismissNotification);
                }
            }
        }

        /// <summary>
        /// The explicit interface members forward to the protected virtual members, so overrides in
        /// derived classes apply to callers of the interface too.
        /// </summary>
        void ILicenseService.Run(bool showStartupMessage)
        {
            Run(showStartupMessage);
        }

        int ILicenseService.GetConnectedDataItemsLimit()
        {
            return ConnectedDataItemsLimit();
        }

        int ILicenseService.GetUnconnectedDataItemsLimit()
        {
            return UnconnectedDataItemsLimit();
        }

        bool ILicenseService.LicenseFound()
        {
            return LicenseFound();
        }

        bool ILicenseService.ShowLicenseMessage
        {
            get
            {
                return ShowLicenseMessage;
            }
            set
            {
                ShowLicenseMessage = value;
            }
        }

        protected enum LicenseStatus
        {
            Ok,
            LicenseNotFound,
            TooManyTagsInUse,
            WrongPanelTypeInProject,
            WrongPanelHardware,
            WrongPanelBrandID,
            WrongPanelOemID,
            // The statuses the PC runtime's licence service (059) sets: an unsupported brand, simulation,
            // and the capacity reservation's limited and demo answers.
            Invalid,
            Valid,
            Limited,
            Demo
        }
    }
}
