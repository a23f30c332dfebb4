/*
 * Applies optional timing settings once the root component service reports that instantiation has
 * finished. Run subscribes to ConfigurationLoading, and on FinishedInstantiation the tool reads
 * TimerResolutionSettings.xml from the startup folder. If the first flag is set, it requests a 1
 * ms system timer resolution through the native API; then, if the second flag is set, it switches
 * the OPC controllers to busy waiting. The injected services are lazy, so none of them is resolved
 * before it is first used.
 */
using Core.Api.Event;
using Core.Api.Service;
using Core.Component.Api.Instantiation;
using log4net;
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;
using System;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using static Peldevio.ApplicationFramework.Common.MultiLanguage.MultiLanguageCFExtension;


namespace Peldevio.ApplicationFramework.Tools.TimerResolution
{
    public partial class TimerResolutionToolCF : ToolBase
    {
        private static readonly ILog log = LogManager.GetLogger(
            typeof(TimerResolutionToolCF));
        private readonly Core.Api.Utilities.ILazy<INativeAPI> nativeApi;
        private readonly Core.Api.Utilities.ILazy<IRootComponentService> rootComponentServiceSetup;
        private readonly Core.Api.Utilities.ILazy<IOpcClientServiceCF> opcClientServiceCF;
        private const uint TimeBeginPeriodResolutionInMilliseconds = 1;

        public TimerResolutionToolCF()
            : this(
                ServiceContainerCF
                    .GetServiceLazy<INativeAPI>(),
                ServiceContainerCF
                    .GetServiceLazy<IRootComponentService>(),
                ServiceContainerCF
                    .GetServiceLazy<IOpcClientServiceCF>())
        {
        }

        public TimerResolutionToolCF(
            Core.Api.Utilities.ILazy<INativeAPI> nativeApi,
            Core.Api.Utilities.ILazy<IRootComponentService> rootComponentServiceSetup,
            Core.Api.Utilities.ILazy<IOpcClientServiceCF> opcClientServiceCF)
        {
            Name = @"TimerResolutionTool";
            this.rootComponentServiceSetup = rootComponentServiceSetup;
            this.opcClientServiceCF = opcClientServiceCF;
            this.nativeApi = nativeApi;
        }

        protected override void Run()
        {
            base.Run();
            // The root component service is first resolved here; loading events raised before Run
            // are not seen.
            this.rootComponentServiceSetup.Value.ConfigurationLoading += this.RootComponentServiceSetup_ConfigurationLoading;
        }

        private void CheckXmlFile()
        {
            var xmlValues = ReadSettingsFromXml();

            if (xmlValues.ChangeTimerResolution)
            {
                BeginTimerResolutionPeriod();
            }

            if (xmlValues.BusyWait)
            {
                SwitchToBusyWait();
            }
        }

        private TimerResolutionSettings ReadSettingsFromXml()
        {
            var xmlDoc = new XmlDocument();
            // Load is outside the try, so a missing file or malformed XML throws out of this
            // method and out of the event handler rather than being logged.
            xmlDoc.Load(
                Path.Combine(PeldevioApplication.StartupPath, @"TimerResolutionSettings.xml"));
            try
            {
                // The first setting comes from the ApplicationStopKillsEngine element and the
                // second from UseBusyWait. A missing element yields a null node and a
                // NullReferenceException, which the catch below does not handle.
                var mainNode = xmlDoc.DocumentElement.SelectNodes(@"/TimerResolutionSettings/ApplicationStopKillsEngine").Item(0);

                return new TimerResolutionSettings(
                    bool.Parse(mainNode.FirstChild.Value),
                    bool.Parse(xmlDoc.DocumentElement.SelectNodes(@"/TimerResolutionSettings/UseBusyWait").Item(0).FirstChild.Value));
            }
            catch (FormatException ex)
            {
                // bool.Parse accepts only true or false, in any letter case, so a value such as 1
                // lands here and the method returns default(TimerResolutionSettings) below.
                log.Error(@"Format errors in 'TimerResolutionSettings.xml':" + ex);
            }
            return default(TimerResolutionSettings);
        }

        private void SwitchToBusyWait()
        {
            foreach (var dataSourceContainerCF in this.opcClientServiceCF.Value.Controllers)
            {
                // Applied to each controller the OPC client lists at the moment the settings are
                // read.
                dataSourceContainerCF.WaitMode = ControllerDriverWaitMode.BusyWait;
            }
        }

        private void BeginTimerResolutionPeriod()
        {
            // Requests a 1 ms period. A false result is logged and also shown in a modal message
            // box, which blocks the configuration loading handler until it is dismissed.
            if (!this.nativeApi.Value.TimeBeginPeriod(TimeBeginPeriodResolutionInMilliseconds))
            {
                log.Error(TextsCF.TimeBeginPeriodErrorMessage);
                MessageBox.Show(TextsCF.TimeBeginPeriodErrorMessage.GetTranslation());
            }
        }

        private void RootComponentServiceSetup_ConfigurationLoading(object sender, EventArgs<ConfigurationLoadingState> e)
        {
            // Other loading states are ignored, so the file is read only when instantiation
            // finishes.
            if (e.Message == ConfigurationLoadingState.FinishedInstantiation)
            {
                this.CheckXmlFile();
            }
        }
    }
}
