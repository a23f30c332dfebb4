/*
 * Publishes project and screen information as runtime system tags, and lets a written screen ID
 * open a screen. Init builds the tag descriptors. Outside design mode it also subscribes to screen
 * manager, configuration loading and NewScreenID events, and each screen change pushes name, ID
 * and update time through the system tag service. After the main screen has been shown, a
 * NewScreenID write opens that screen at once. Before that, the write is held as a single deferred
 * action that the next active-screen change runs. The runtime version tag is filled when
 * configuration loading reaches the feature instantiation stage.
 */
using System;
using Core.Api.DataSource;
using Core.Api.Feature;
using Core.Api.Platform;
using Core.Api.Service;
using Core.Api.Utilities;
using Core.Controls.Api.Designer;
using Core.Component.Api.Instantiation;
using log4net;
using log4net.Util;
using Peldevio.ApplicationFramework.Common.Runtime;
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Events;
using Peldevio.ApplicationFramework.Interfaces.Tag;
using Peldevio.ApplicationFramework.Interop.DataSource;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.SystemTag;
using Action = System.Action;
using Peldevio.ApplicationFramework.Interfaces.Features;
using Peldevio.ApplicationFramework.Common.Features;

namespace Peldevio.ApplicationFramework.Tools.ProjectInformation
{
    public class ProjectInformationToolCF : ToolBase
    {
        private readonly ILazy<IScreenIDService> _screenIDService = ServiceContainerCF.GetServiceLazy<IScreenIDService>();
        private readonly ILazy<ISystemTagServiceCF> _systemTagService = ServiceContainerCF.GetServiceLazy<ISystemTagServiceCF>();

        private readonly NotificationLogic _notificationLogic;

        private SystemTagInfo _projectNameTagInfo;
        private SystemTagInfo _currentScreenNameTagInfo;
        private SystemTagInfo _screenUpdateTimeTagInfo;
        private SystemTagInfo _runtimeVersion;
        private SystemTagInfo _currentScreenIDTagInfo;
        private ISystemTagInfoDuplex _newScreenIDTagInfo;
        /// <summary>
        /// Only the MainScreenShown handler sets this, and nothing here resets it. It decides
        /// whether a NewScreenID write opens its screen at once or is deferred.
        /// </summary>
        private bool _connected;
        /// <summary>
        /// Holds at most one pending screen-open request made before the main screen was shown. A
        /// later write replaces it, and a negative write clears it.
        /// </summary>
        private Action _disconnectedCallback;
     
        protected SystemTagInfo ProjectNameTagInfo
        {
            get { return _projectNameTagInfo; }
            private set { _projectNameTagInfo = value; }
        }

        protected SystemTagInfo CurrentScreenNameTagInfo
        {
            get { return _currentScreenNameTagInfo; }
            private set { _currentScreenNameTagInfo = value; }
        }

        protected SystemTagInfo ScreenUpdateTimeTagInfo
        {
            get { return _screenUpdateTimeTagInfo; }
            private set { _screenUpdateTimeTagInfo = value; }
        }

        protected SystemTagInfo RuntimeVersion
        {
            get { return _runtimeVersion; }
            private set { _runtimeVersion = value; }
        }

        protected SystemTagInfo CurrentScreenIDTagInfo
        {
            get { return _currentScreenIDTagInfo; }
            private set { _currentScreenIDTagInfo = value; }
        }

        protected ISystemTagInfoDuplex NewScreenIDTagInfo
        {
            get { return _newScreenIDTagInfo; }
            private set { _newScreenIDTagInfo = value; }
        }

       
        /// <summary>
        /// Builds its own NotificationLogic with no bitmap; the internal constructor lets a caller
        /// pass one in instead.
        /// </summary>
        public ProjectInformationToolCF() : this(new NotificationLogic((System.Drawing.Bitmap)null))
        {
        }

        internal ProjectInformationToolCF(NotificationLogic notificationLogic)
        {
            _notificationLogic = notificationLogic;
        }

        protected override void Init()
        {
            base.Init();

            CurrentScreenNameTagInfo = new SystemTagInfo(TextsCF.SystemTagCurrentScreenNameName, "CurrentScreenName",
                TextsCF.SystemTagCurrentScreenNameDescription, TextsCF.SystemTagProjectCategory, BEDATATYPE.String, 100,
                AccessRights.ReadOnly, string.Empty);

            ProjectNameTagInfo = new SystemTagInfo(TextsCF.SystemTagProjectNameName, "ProjectName",
                TextsCF.SystemTagProjectNameDescription, TextsCF.SystemTagProjectCategory, BEDATATYPE.String, 100,
                AccessRights.ReadOnly, string.Empty);
            // Both screen ID tags come from static ScreenIDSystemTags fields, so every instance of
            // this tool shares the same descriptors and subscribes to the same NewScreenID event.
            CurrentScreenIDTagInfo = ScreenIDSystemTags.CurrentScreenIDTagInfo;

            RuntimeVersion = new SystemTagInfo(TextsCF.SystemTagRuntimeVersion, "RuntimeInformation_BuildVersion",
                TextsCF.SystemTagRuntimeVersionDescription, TextsCF.SystemTagProjectCategory, BEDATATYPE.String, 20, AccessRights.ReadOnly,
                string.Empty);
          
            // Holds a U4 value starting at 0; the screen-change handler converts the screen's
            // update time with Convert.ToInt64 before storing it.
            ScreenUpdateTimeTagInfo = new SystemTagInfo(TextsCF.SystemTagScreenUpdateTimeName, "ScreenUpdateTime",
                TextsCF.SystemTagScreenUpdateTimeDescription, TextsCF.SystemTagProjectCategory, BEDATATYPE.U4, 1,
                AccessRights.ReadOnly, 0);

            NewScreenIDTagInfo = ScreenIDSystemTags.NewScreenIDTagInfo;

            // In the designer only the descriptors are needed, so no events are hooked and no
            // notification is shown.
            if (PeldevioDesignerProperties.IsInDesignMode)
                return;

            RegisterEvents();
            // The test-mode notice appears only when neither production mode nor the simulation
            // mode is active.
            if (!GlobalsBase.IsProductionMode && !PeldevioApplication.IsInvNextSimulationMode)
            {
                ShowTestModeNotification();
            }
        }

        private void RegisterEvents()
        {
            // Each service is subscribed only when the lookup returns non-null. Without a screen
            // manager the screen tags get no updates and _connected stays false.
            IScreenManager screenManager = ServiceContainerCF.GetServiceSafe<IScreenManager>();
            if (screenManager != null)
            {
                screenManager.ActiveScreenChanged += UpdateCurrentScreenNameSystemValue;
                screenManager.PreviewActiveScreenChanged += ScreenManager_OnPreviewActiveScreenChanged;
                screenManager.MainScreenShown += ScreenManager_OnMainScreenShown;
            }

            IRootComponentService rootComponentService = ServiceContainerCF.GetServiceSafe<IRootComponentService>();
            if (rootComponentService != null)
            {
                rootComponentService.ConfigurationLoading += OnConfigurationLoading;
            }
            // Subscribed whatever the service lookups returned, so NewScreenID writes are always
            // handled outside design mode.
            NewScreenIDTagInfo.ValueChange += NewScreenIDTagData_ValueChange;
        }

        /// <summary>
        /// Example: a write of 7 after the main screen is shown calls OpenScreenByID(7) at once.
        /// The same write before that stores an action instead, and a later write of -1 discards
        /// any stored action.
        /// </summary>
        private void NewScreenIDTagData_ValueChange(object sender, ValueChangedEventArgs e)
        {
            if (_connected)
            {
                _screenIDService.Value.OpenScreenByID((short)(VariantValue)e.Value);
                return;
            }

            // The lambda captures e and converts its value only when it finally runs.
            if ((bool)((VariantValue)e.Value >= 0))
                _disconnectedCallback = () => _screenIDService.Value.OpenScreenByID((short)(VariantValue)e.Value);
            else
                _disconnectedCallback = null;
        }

        public void ShowTestModeNotification()
        {
            string message = string.Format(TextsCF.TestModeRuntimeNotification);
            _notificationLogic.UpdateNotificationMessage(message, 15, false);
        }

        /// <summary>
        /// Runs the deferred open only after the tag updates and only once connected, then clears
        /// it so the request is not replayed on later screen changes.
        /// </summary>
        private void UpdateCurrentScreenNameSystemValue(object sender, ActiveScreenChangedEventArgs e)
        {
            UpdateSystemTagData(CurrentScreenNameTagInfo, e.ScreenName);
            UpdateSystemTagData(ScreenUpdateTimeTagInfo, Convert.ToInt64(e.ScreenUpdateTime));
            UpdateSystemTagData(CurrentScreenIDTagInfo, _screenIDService.Value.ParseScreenIDValueToTagValue(e.ScreenID));

            if (!_connected)
                return;

            if (_disconnectedCallback == null)
                return;

            _disconnectedCallback();
            _disconnectedCallback = null;
        }

        /// <summary>
        /// Updates name and ID before the change completes, but leaves update time alone and never
        /// runs the deferred action.
        /// </summary>
        private void ScreenManager_OnPreviewActiveScreenChanged(object sender, ActiveScreenChangedEventArgs e)
        {
            UpdateSystemTagData(CurrentScreenNameTagInfo, e.ScreenName);
            UpdateSystemTagData(CurrentScreenIDTagInfo, _screenIDService.Value.ParseScreenIDValueToTagValue(e.ScreenID));
        }

        /// <summary>
        /// Called from OnConfigurationLoading; writes the brand service's Build value into the
        /// version tag.
        /// </summary>
        private void UpdateRuntimeVersion()
        {
            IBrandService brandService = ServiceContainerCF.GetServiceSafe<IBrandService>();
            UpdateSystemTagData(RuntimeVersion, brandService.Build);
        }

        private void UpdateSystemTagData(ISystemTagInfo systemTag, VariantValue value)
        {
            _systemTagService.Value.UpdateSystemTags(systemTag, value, false);
        }

        private void ScreenManager_OnMainScreenShown(object sender, EventArgs e)
        {
            _connected = true;
        }

        /// <summary>
        /// Every other loading state is ignored, so the version tag is written only at the feature
        /// instantiation stage.
        /// </summary>
        private void OnConfigurationLoading(object sender, Core.Api.Event.EventArgs<ConfigurationLoadingState> e)
        {
            if (e.Message == ConfigurationLoadingState.FeatureInstantiation)
                UpdateRuntimeVersion();
        }
    }
}
