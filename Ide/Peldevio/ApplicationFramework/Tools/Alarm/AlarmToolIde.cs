/*
 * Registers the IDE services for the alarm tool: after the base registrations, it adds an alarm
 * event factory that builds an AlarmEvent for the event type keyed by Alarm.TagAlarm.DisplayName.
 */
using Peldevio.ApplicationFramework.Common.Tools;
using Core.Api.DI;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.Alarm
{
    [PeldevioTool]
    internal sealed class AlarmToolIde : ToolBaseIde
    {
        protected override void RegisterServices()
		{
			base.RegisterServices();

            var alarmEventFactory = new AlarmEventFactory();
			alarmEventFactory.AddAlarmEventTypeProvider(Alarm.TagAlarm.DisplayName, () => new AlarmEvent());
			RegisterService<IAlarmEventFactory>(alarmEventFactory);

		}
	}
}
