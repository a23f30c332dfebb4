/*
 * Edits the weekly part of a BACnet Schedule as rows, each row being one time/value pair plus the
 * weekdays it occurs on. update reads a Schedule, merges matching pairs from different days into
 * WeeklyDaysView rows and adds one WeeklyControl per row to panel1; writeToSchedule rebuilds every
 * day's Times list from those rows. The rows list is state shared by these two calls, and each
 * control also holds a reference back to this form. The Edit button changes currentEntry through a
 * TimeValueConfig dialog and then refreshes every control.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using Peldevio.ApplicationFramework.CustomerExtensions.BACnetSchedule;


namespace Peldevio.ApplicationFramework.CustomerExtensions.BACnetSchedule.BACnetScheduleControlCF {
    public partial class WeeklySchedule : Form {
        /// <summary>
        /// Kept alongside panel1.Controls so that updateAll can reach each row control.
        /// </summary>
        private List<WeeklyControl> weeklyControlEntries = new List<WeeklyControl>();

        public WeeklySchedule() {
            InitializeComponent();
            weeklyDaysViewEntries = new List<WeeklyDaysView>();
        }

        public WeeklyDaysView currentEntry {
            get; set;
        }

        public void addNewWeekValue(WeeklyDaysView w) {
            WeeklyControl weeklyControl;
            // Rows are stacked 48 pixels apart, so the third control added goes at y = 96.
            int locy = panel1.Controls.Count * 48;
            weeklyControl = new WeeklyControl();
            weeklyControl.Week = w;
            weeklyControl.Location = new System.Drawing.Point(0, locy);
            panel1.Controls.Add(weeklyControl);
            weeklyControl.weeklySchedule = this;
            weeklyControlEntries.Add(weeklyControl);
        }

        public void updateAll() {
            foreach(WeeklyControl weeklyControl in weeklyControlEntries) {
                weeklyControl.update();
            }
        }

        public List<WeeklyDaysView> weeklyDaysViewEntries {
            get; set;
        }

        /// <summary>
        /// Copies every pair from all weekdays, then merges pairs that have equal Time and an equal
        /// tag and value into a single row with one day flag per day on which the pair occurs.
        /// </summary>
        public void update(Schedule schedule) {
            List<TimeValue> schedtimevalues = new List<TimeValue>();
            WeekDay[] weekdays = schedule.WeekDays;
            for (int i = 0; i < weekdays.Length; i++) {
                foreach (TimeValue tv in weekdays[i].Times) {
                    TimeValue timeValuecopyp = new TimeValue();
                    timeValuecopyp.Time = tv.Time;
                    timeValuecopyp.Value = tv.Value;
                    schedtimevalues.Add(timeValuecopyp);
                }
            }

            weeklyDaysViewEntries.Clear();
            
            foreach(TimeValue tv in schedtimevalues) { 
                WeeklyDaysView weeklyDaysView = null;
                bool isAdd = true;
                // Looks for an existing row with the same time and value, so a pair already seen
                // on another day is not added twice.
                foreach(WeeklyDaysView w in weeklyDaysViewEntries) {
                    if (w.timeValue.Value.isTagAndValueEqual(tv.Value)) {
                        if (w.timeValue.Time == tv.Time) {
                            weeklyDaysView = w;
                            isAdd = false;
                            break;
                        }
                    } 
                }
                if(weeklyDaysView == null) {
                    weeklyDaysView = new WeeklyDaysView();
                    weeklyDaysView.timeValue = tv;
                }
                
                // Assumes WeekDays has at least seven entries, indexed the same way as Days.
                for (int i = 0; i < 7; i++) {
                    bool dayBool = false;
                    foreach (TimeValue tvw in schedule.WeekDays[i].Times) {
                        if (tvw.Value.isTagAndValueEqual(tv.Value)) {
                            if (tvw.Time == tv.Time) {
                                dayBool = true;
                            }
                        }
                        // Flags day i if any pair on that day matches; for example, 08:00 with the
                        // same value on Monday and Tuesday yields one row, and that row is added
                        // to the list only the first time a day is flagged.
                        if (dayBool) {
                            dayBool = false;
                            weeklyDaysView.Days[i] = true;
                            if (isAdd) {
                                weeklyDaysViewEntries.Add(weeklyDaysView);
                                isAdd = false;
                            }
                        }
                    }
                }
            }

            // Builds one row control for each merged row, in list order.
            foreach(WeeklyDaysView w in weeklyDaysViewEntries) {
                addNewWeekValue(w);
            }
        }

        /// <summary>
        /// Every day is cleared first; then each row's TimeValue object is added to the Times list
        /// of every flagged day, so those days share that one object.
        /// </summary>
        public void writeToSchedule(Schedule schedule) {
            for(int i = 0; i < 7; i++) {
                schedule.WeekDays[i].Times.Clear();
            }
            foreach(WeeklyDaysView weeklyDaysView in weeklyDaysViewEntries) { 
                for(int i = 0; i < 7; i++) {
                    if (weeklyDaysView.Days[i]) {
                        schedule.WeekDays[i].Times.Add(weeklyDaysView.timeValue);
                    }
                }
            }
        }
        private void CheckAndAddDaysToWeek(WeeklyDaysView weeklyDaysView, IList<TimeValue> list, int i) { 
            // SingleOrDefault throws if more than one pair matches. Value is compared with ==, not
            // with isTagAndValueEqual.
            TimeValue tv = list.SingleOrDefault(x => (x.Time == weeklyDaysView.timeValue.Time) && (x.Value == weeklyDaysView.timeValue.Value));
            if (tv != null) {
                weeklyDaysView.Days[i] = true;
                list.Remove(tv);
            }
        }
        private void btnEdit_Click(object sender, EventArgs e) {
            // Nothing to edit until a row has been selected.
            if (currentEntry == null) {
                return;
            }
            // The dialog starts with the current tag, value and time. On Cancel the row is left
            // unchanged.
            TimeValueConfig tvc = new TimeValueConfig(currentEntry.timeValue.Value.Value.Tag, currentEntry.timeValue.Value);
            tvc.Value = currentEntry.timeValue.Value;
            tvc.Time = currentEntry.timeValue.Time;
            tvc.ShowDialog(this);
            if (tvc.DialogResult == DialogResult.Cancel) { 
                return;
            }
            // The row takes the dialog's TimeValue, and every row control is refreshed so that the
            // display shows the new pair.
            currentEntry.timeValue = tvc.TimeValue;
            updateAll();
            MessageBox.Show(tvc.TimeValue.TimeValueInformation);
        }

        private void btnRemove_Click(object sender, EventArgs e) {
        }

        private void btnAdd_Click(object sender, EventArgs e) {
            
        }

    }
}
