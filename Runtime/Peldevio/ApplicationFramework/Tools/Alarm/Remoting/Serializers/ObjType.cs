/*
 * Gives each listed kind of serialized value a fixed int code, numbered consecutively from 0 to 16
 * with no gaps or duplicates, so code that stores or sends these numbers depends on them staying
 * unchanged.
 */
namespace Peldevio.ApplicationFramework.Tools.Alarm.Remoting.Serializers
{
	internal enum ObjType : int
	{
		/// <summary>
		/// Zero is also the value of an unset ObjType field or default(ObjType), so such a value
		/// reads as FROMSTRTYPE.
		/// </summary>
		FROMSTRTYPE = 0,
		GENERIC = 1,
		NULL = 2,
		System_Object = 3,
		ARRAY = 4,
		System_Drawing_Color = 5,
		System_String = 6,
		Peldevio_ApplicationFramework_Tools_Alarm_AlarmGroupInfo = 7,
		System_Guid = 8,
		Peldevio_ApplicationFramework_Interfaces_AlarmState = 9,
		System_Nullable_DateTime_ = 10,
		System_Int32 = 11,
		Peldevio_ApplicationFramework_Tools_Alarm_AlarmEventInfo = 12,
		System_DateTime = 13,
		Peldevio_ApplicationFramework_Tools_Alarm_Remoting_Commands_AlarmEventsCommand = 14,
		Peldevio_ApplicationFramework_Tools_Alarm_Remoting_Commands_AlarmServerStateChangedCommand = 15,
		Peldevio_ApplicationFramework_Tools_Alarm_Remoting_Commands_AlarmEventsDeletedCommand = 16,
	}
}
