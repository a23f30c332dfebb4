/*
 * Turns a BACnet schedule's seven per-day time/value lists into one editable entry per distinct
 * time and value, with day flags, and shows each entry as a control in a panel. Entries, their
 * controls and the panel's children are kept in step by every method. The panel must be assigned
 * before update or any edit is called, and currentEntry must be set before RemoveValue or
 * EditValue. writeToSchedule expands the entries back into the per-day lists.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO.BACnet;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design;
namespace Peldevio.ApplicationFramework.CustomerExtensions.BACnetSchedule.BACnetScheduleControlCF
{
	public class WeeklyScheduleProperty
	{
		#region member variables
		/// <summary>
		/// One entry per distinct time and value pair, with flags for the days that use it.
		/// </summary>
		private List<WeeklyDaysView> _weeklyDaysViewEntries;
		private Panel _panel;
		private WeeklyDaysView _currentEntry;
		private WeeklyControl _currentControl;
		#endregion member variables
		#region Properties
		public List<WeeklyDaysView> weeklyDaysViewEntries
		{
			get
			{
				return _weeklyDaysViewEntries;
			}
			set
			{
				_weeklyDaysViewEntries = value;
			}
		}
		public Panel panel
		{
			get
			{
				return _panel;
			}
			set
			{
				_panel = value;
			}
		}
		public WeeklyDaysView currentEntry
		{
			get
			{
				return _currentEntry;
			}
			set
			{
				_currentEntry = value;
			}
		}
		public WeeklyControl currentControl
		{
			get
			{
				return _currentControl;
			}
			set
			{
				_currentControl = value;
			}
		}
		#endregion Properties
		/// <summary>
		/// Parallel to the entries, so updatePanel can clear the panel and add the controls back in
		/// time order.
		/// </summary>
		private List<WeeklyControl> weeklyControls = new List<WeeklyControl>();
		public WeeklyScheduleProperty()
		{
			this.weeklyDaysViewEntries = new List<WeeklyDaysView>();
		}
		public void update(Schedule schedule)
		{
			this.weeklyDaysViewEntries.Clear();
			this.weeklyControls.Clear();
			this.panel.Controls.Clear();
			// Index 0 is Monday. For example, Monday 08:00 value 1 and Tuesday 08:00 value 1 merge
			// into one entry with Days[0] and Days[1] set, because the time and the tag and value
			// both match.
			for (int b = 0; b < 7; b += 1)
			{
				foreach (TimeValue s in schedule.WeekDays[b].Times)
				{
					WeeklyDaysView t = null;
					foreach (WeeklyDaysView w in this.weeklyDaysViewEntries)
					{
						if (w.timeValue.Value.isTagAndValueEqual(s.Value) && w.timeValue.Time == s.Time)
						{
							t = w;
							t.Days[b] = true;
							break;
						}
					}
					if (t == null)
					{
						t = new WeeklyDaysView();
						t.timeValue = s;
						t.Days[b] = true;
						this.weeklyDaysViewEntries.Add(t);
					}
				}
			}
			// Sorting by time makes the controls stack from earliest to latest.
			this.weeklyDaysViewEntries.Sort((WeeklyDaysView first, WeeklyDaysView second) => first.timeValue.Time.CompareTo(second.timeValue.Time));
			foreach (WeeklyDaysView w in this.weeklyDaysViewEntries)
			{
				this.addNewWeekValue(w);
			}
		}
		public void addNewWeekValue(WeeklyDaysView w)
		{
			// Each control is 48 pixels below the previous one, so the third sits at y 96; this
			// relies on the panel holding only these controls.
			int b = this.panel.Controls.Count * 48;
			WeeklyControl e = new WeeklyControl();
			e.Week = w;
			e.Location = new System.Drawing.Point(0, b);
			this.panel.Controls.Add(e);
			e.weeklyScheduleProperty = this;
			this.weeklyControls.Add(e);
		}
		public void updatePanel()
		{
			this.panel.Controls.Clear();
			this.weeklyControls.Sort((WeeklyControl first, WeeklyControl second) => first.Week.timeValue.Time.CompareTo(second.Week.timeValue.Time));
			foreach (WeeklyControl s in this.weeklyControls)
			{
				int b = this.panel.Controls.Count * 48;
				s.Location = new System.Drawing.Point(0, b);
				this.panel.Controls.Add(s);
			}
		}
		public void AddNewValue(Schedule schedule)
		{
			WeeklyDaysView w = new WeeklyDaysView();
			// The dialog is seeded with the current time and a value of 0 in the schedule's data
			// type; cancelling leaves everything unchanged.
			TimeValue t = new TimeValue(System.DateTime.Now, new GenericBacnetValue(new BacnetValue(schedule.ObjectReferenceDataType, (System.Object)0)));
			TimeValueConfig s = new TimeValueConfig(schedule.ObjectReferenceDataType, t.Value);
			s.Time = t.Time;
			s.ShowDialog();
			if (s.DialogResult == DialogResult.Cancel)
			{
				return;
			}
			w.timeValue = s.TimeValue;
			// A new entry has no day flags, so writeToSchedule puts it on no day until a day is
			// set.
			this.addNewWeekValue(w);
			this.weeklyDaysViewEntries.Add(w);
			this.updatePanel();
		}
		public void RemoveValue()
		{
			WeeklyControl b = null;
			// Controls are matched to currentEntry by reference; if more than one matches, the
			// last one wins, and if none match, nothing happens.
			foreach (WeeklyControl v in this.panel.Controls)
			{
				if ((object)v.Week == (object)this.currentEntry)
				{
					b = v;
				}
			}
			if (b == null)
			{
				return;
			}
			// The entry is dropped from all three collections so they stay in step.
			this.weeklyControls.Remove(b);
			this.panel.Controls.Remove(b);
			this.weeklyDaysViewEntries.Remove(b.Week);
			this.updatePanel();
		}
		public void EditValue(Schedule schedule)
		{
			WeeklyControl b = null;
			foreach (WeeklyControl v in this.panel.Controls)
			{
				if ((object)v.Week == (object)this.currentEntry)
				{
					b = v;
				}
			}
			if (b == null)
			{
				return;
			}
			TimeValue p = b.Week.timeValue;
			TimeValueConfig w = new TimeValueConfig(schedule.ObjectReferenceDataType, p.Value);
			w.Time = p.Time;
			w.ShowDialog();
			if (w.DialogResult == DialogResult.Cancel)
			{
				return;
			}
			// Replacing the time value changes it for every day that shares this entry; the panel
			// is then re-sorted because the time may have moved.
			b.Week.timeValue = w.TimeValue;
			b.update();
			this.updatePanel();
		}
		public void writeToSchedule(Schedule schedule)
		{
			// All seven days are cleared first, so the result holds only the current entries; the
			// same TimeValue object is added to each flagged day, in the order of the entry list.
			for (int b = 0; b < 7; b += 1)
			{
				BindingList<TimeValue> v = schedule.WeekDays[b].Times;
				v.Clear();
			}
			foreach (WeeklyDaysView s in this.weeklyDaysViewEntries)
			{
				for (int t = 0; t < 7; t += 1)
				{
					if (s.Days[t])
					{
						schedule.WeekDays[t].Times.Add(s.timeValue);
					}
				}
			}
		}
	}
	public class WeeklyDaysView
	{
		private TimeValue timeValue_backing_field;
		/// <summary>
		/// Index 0 is Monday through index 6 for Sunday, as read and written by the named day
		/// properties.
		/// </summary>
		private bool[] stateDaysView;
		public TimeValue timeValue
		{
			get
			{
				return timeValue_backing_field;
			}
			set
			{
				timeValue_backing_field = value;
			}
		}
		public WeeklyDaysView()
		{
			// BACnet dates start on Monday
			this.stateDaysView = new bool[7];
			Monday = false;
			this.Sunday = false;
			this.Thursday = false;
			this.Tuesday = false;
			this.Saturday = false;
			this.Friday = false;
			this.Wednesday = false;
		}
		public bool[] Days
		{
			get
			{
				return stateDaysView;
			}
			// Replacing the array also changes what the named day properties read and write.
			set
			{
				stateDaysView = value;
			}
		}
		#region days
		public bool Monday
		{
			get
			{
				return stateDaysView[0];
			}
			set
			{
				stateDaysView[0] = value;
			}
		}
		public bool Tuesday
		{
			get
			{
				return stateDaysView[1];
			}
			set
			{
				stateDaysView[1] = value;
			}
		}
		public bool Wednesday
		{
			get
			{
				return stateDaysView[2];
			}
			set
			{
				stateDaysView[2] = value;
			}
		}
		public bool Thursday
		{
			get
			{
				return stateDaysView[3];
			}
			set
			{
				stateDaysView[3] = value;
			}
		}
		public bool Friday
		{
			get
			{
				return stateDaysView[4];
			}
			set
			{
				stateDaysView[4] = value;
			}
		}
		public bool Saturday
		{
			get
			{
				return stateDaysView[5];
			}
			set
			{
				stateDaysView[5] = value;
			}
		}
		public bool Sunday
		{
			get
			{
				return stateDaysView[6];
			}
			set
			{
				stateDaysView[6] = value;
			}
		}
		#endregion days
	}
}
