/*
 * Converts one imported AlarmGroup element into an alarm group on the alarm server. DoConvert
 * first gets the target group, which may already exist, and then runs the base conversion. It then
 * reads the active, unacknowledged and remote-acknowledge signal scripts from the element's data
 * connections. The remote-acknowledge script is applied directly, the active and unacknowledged
 * scripts go to the injected script helper, and colours are copied last unless the source panel is
 * monochrome. The parameterless constructor wires the service container's import service and an
 * AlarmGroupConverterScriptHelper; the other constructor lets callers supply both.
 */
using Core.Api.Service;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters.Helpers;

namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters
{
    /// <summary>
    /// The converter needed for converting an AlarmGroup to a Peldevio Alarm Group.
    /// </summary>
    [ElementConverterAttribute("AlarmGroup")]
    public class AlarmGroupConverter : AlarmConverterBase
    {
        /// <summary>
        /// Read through Value only in AlarmTextColor, to check whether the source panel is
        /// monochrome.
        /// </summary>
        private readonly ILazy<IInformationDesignerImportService> informationDesignerImportService;
        private readonly IAlarmSummarySignalScriptHelper<IAlarmGroup> alarmSummarySignalScriptHelper;

        public AlarmGroupConverter()
            : this(ServiceContainerCF.GetServiceLazy<IInformationDesignerImportService>(), new AlarmGroupConverterScriptHelper())
        {
        }

        public AlarmGroupConverter(
            ILazy<IInformationDesignerImportService> informationDesignerImportService,
            IAlarmSummarySignalScriptHelper<IAlarmGroup> alarmSummarySignalScriptHelper)
        {
            this.informationDesignerImportService = informationDesignerImportService;
            this.alarmSummarySignalScriptHelper = alarmSummarySignalScriptHelper;
        }

        protected override void DoConvert()
        {
            // Because GetAlarmGroup can return an existing group, the settings applied below
            // overwrite values already on that group.
            var alarm = this.GetAlarmGroup();

            base.DoConvert();

            var activeSignalScript = this.GetDataConnectionString(AlarmGroupKeyWords.ACTIVE_SIGNAL_KEY);
            var unAcknowledgedSignalScript = this.GetDataConnectionString(AlarmGroupKeyWords.UNACKNOWLEDGE_SIGNAL_KEY);

            // Leaves the group's current remote-acknowledge setting in place when the element has
            // no such script.
            this.RemoteAcknowledge(alarm);

            // Both scripts are passed as read, even when empty; any handling of missing scripts is
            // up to the helper.
            this.alarmSummarySignalScriptHelper.HandleActiveAndUnAcknowledgeSignals(alarm, activeSignalScript, unAcknowledgedSignalScript);

            this.AlarmTextColor(alarm);
        }

        private void AlarmTextColor(IAlarmGroup alarm)
        {
            // For a monochrome source panel none of the eight colours is set, so the group keeps
            // the colours it already has.
            if (this.informationDesignerImportService.Value.SourcePanelIsMonochrome)
            {
                return;
            }

            // Each colour is read from the element by its keyword.
            alarm.AcknowledgeBackColor = GetColor(AlarmGroupKeyWords.BACKCOLOR_ACK);
            alarm.InactiveBackColor = GetColor(AlarmGroupKeyWords.IBACKCOLOR);
            alarm.ActiveBackColor = GetColor(AlarmGroupKeyWords.BACKCOLOR);
            alarm.InactiveForeColor = GetColor(AlarmGroupKeyWords.ICOLOR);
            alarm.ActiveForeColor = GetColor(AlarmGroupKeyWords.COLOR);
            alarm.NormalForeColor = GetColor(AlarmGroupKeyWords.NORAMLCOLOR);
            alarm.AcknowledgeForeColor = GetColor(AlarmGroupKeyWords.COLOR_ACK);
            alarm.NormalBackColor = GetColor(AlarmGroupKeyWords.NORMAL_BACKCOLOR);
        }

        private void RemoteAcknowledge(IAlarmGroup alarm)
        {
            var remoteAcknowledgeScript = this.GetDataConnectionString(AlarmGroupKeyWords.REMOTE_ACKNOWLEDGE_KEY);
            // A null or empty script is skipped rather than clearing an existing value.
            if (!string.IsNullOrEmpty(remoteAcknowledgeScript))
            {
                alarm.RemoteAcknowledge = remoteAcknowledgeScript;
            }
        }
    }
}
