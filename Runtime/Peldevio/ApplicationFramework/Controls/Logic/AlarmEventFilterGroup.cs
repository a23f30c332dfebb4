/*
 * Holds one named alarm filter group: an enabled switch plus four visibility flags for active,
 * normal, acknowledged and inactive alarms. A group starts with an empty name and every flag true,
 * or copies all six values from another IAlarmEventFilterGroup. Interface members are implemented
 * explicitly and forward to the public properties, so both routes share the same fields.
 */
namespace Peldevio.ApplicationFramework.Controls.Logic
{
	using Peldevio.ApplicationFramework.Attributes;

	public class AlarmEventFilterGroup : Peldevio.ApplicationFramework.Interfaces.IAlarmEventFilterGroup
	{
		/// <summary>
		/// These defaults hold only for the parameterless constructor; the copy constructor
		/// overwrites all six.
		/// </summary>
		private string name = "";
		private bool enabled = true;
		private bool showActiveAlarms = true;
		private bool showNormalAlarms = true;
		private bool showAcknowlegedAlarms = true;
		private bool showInactiveAlarms = true;
		public AlarmEventFilterGroup()
		{
		}

		/// <summary>
		/// Copies values field by field, so later changes to the source leave this group unchanged;
		/// a null source throws NullReferenceException.
		/// </summary>
		public AlarmEventFilterGroup(Peldevio.ApplicationFramework.Interfaces.IAlarmEventFilterGroup alarmEventFilterGroup)
		{
			name = alarmEventFilterGroup.Name;
			showActiveAlarms = alarmEventFilterGroup.ShowActiveAlarms;
			showInactiveAlarms = alarmEventFilterGroup.ShowInactiveAlarms;
			showAcknowlegedAlarms = alarmEventFilterGroup.ShowAcknowledgedAlarms;
			enabled = alarmEventFilterGroup.Enabled;
			showNormalAlarms = alarmEventFilterGroup.ShowNormalAlarms;
		}

		[SupportMultiEdit(false)]
		public string Name{get{return name;} set{ name = value;}}
		public bool Enabled{get {return enabled;} set{enabled = value;}}
		public bool ShowActiveAlarms{get {return showActiveAlarms;} set{ showActiveAlarms = value;}}
		public bool ShowNormalAlarms{get {return showNormalAlarms;} set{ showNormalAlarms = value;}}
		public bool ShowAcknowlegedAlarms{get {return showAcknowlegedAlarms;} set{ showAcknowlegedAlarms = value;}}
		public bool ShowInactiveAlarms{get {return showInactiveAlarms;} set{ showInactiveAlarms = value;}}

		string Peldevio.ApplicationFramework.Interfaces.IAlarmEventFilterGroup.Name {get{return Name;} set{Name = value; }}
		bool Peldevio.ApplicationFramework.Interfaces.IAlarmEventFilterGroup.Enabled{get{return Enabled;} set{Enabled = value;}}
        bool Peldevio.ApplicationFramework.Interfaces.IAlarmEventFilterGroup.ShowActiveAlarms{get {return ShowActiveAlarms;} set{ShowActiveAlarms = value; }}
		bool Peldevio.ApplicationFramework.Interfaces.IAlarmEventFilterGroup.ShowNormalAlarms{get {return ShowNormalAlarms;} set{ShowNormalAlarms = value;}}
		/// <summary>
		/// The interface name ShowAcknowledgedAlarms maps onto the public ShowAcknowlegedAlarms
		/// property, so both names reach one field.
		/// </summary>
		bool Peldevio.ApplicationFramework.Interfaces.IAlarmEventFilterGroup.ShowAcknowledgedAlarms{get {return ShowAcknowlegedAlarms;} set{ShowAcknowlegedAlarms = value; }}
		bool Peldevio.ApplicationFramework.Interfaces.IAlarmEventFilterGroup.ShowInactiveAlarms{get {return ShowInactiveAlarms;} set{ShowInactiveAlarms = value; }}


	}
}
