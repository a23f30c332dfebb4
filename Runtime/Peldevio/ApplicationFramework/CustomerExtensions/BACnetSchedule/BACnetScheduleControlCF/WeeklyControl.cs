using System;
using System.Drawing;
using System.Windows.Forms;

namespace Peldevio.ApplicationFramework.CustomerExtensions.BACnetSchedule.BACnetScheduleControlCF
{
    /// <summary>
    /// One row of the weekly schedule, 48 pixels high: the time and value of a WeeklyDaysView and a
    /// check box for each day (Monday first) it applies to. Clicking the row makes it the current
    /// entry of the schedule it is shown in.
    /// </summary>
    public class WeeklyControl : UserControl
    {
        private static readonly string[] DayNames = { "Mo", "Tu", "We", "Th", "Fr", "Sa", "Su" };

        private readonly Label lblTimeValue;
        private readonly CheckBox[] dayBoxes = new CheckBox[7];
        private WeeklyDaysView week;
        private bool updating;

        public WeeklyControl()
        {
            this.Size = new Size(280, 48);
            this.lblTimeValue = new Label { Location = new Point(2, 2), Size = new Size(276, 20) };
            this.lblTimeValue.Click += this.Row_Click;
            this.Controls.Add(this.lblTimeValue);
            for (int i = 0; i < 7; i++)
            {
                this.dayBoxes[i] = new CheckBox { Text = DayNames[i], Location = new Point(2 + 39 * i, 24), Size = new Size(39, 22) };
                this.dayBoxes[i].CheckedChanged += this.DayBox_CheckedChanged;
                this.Controls.Add(this.dayBoxes[i]);
            }
            this.Click += this.Row_Click;
        }

        /// <summary>
        /// The time, value and days shown.
        /// </summary>
        public WeeklyDaysView Week
        {
            get { return this.week; }
            set
            {
                this.week = value;
                this.update();
            }
        }

        /// <summary>
        /// The weekly schedule form the row is shown in, if any.
        /// </summary>
        public WeeklySchedule weeklySchedule { get; set; }

        /// <summary>
        /// The weekly schedule panel the row is shown in, if any.
        /// </summary>
        public WeeklyScheduleProperty weeklyScheduleProperty { get; set; }

        /// <summary>
        /// Shows the row's time, value and days again.
        /// </summary>
        public void update()
        {
            if (this.week == null)
            {
                return;
            }

            this.updating = true;
            this.lblTimeValue.Text = this.week.timeValue == null ? string.Empty : this.week.timeValue.TimeValueInformation;
            for (int i = 0; i < 7; i++)
            {
                this.dayBoxes[i].Checked = this.week.Days[i];
            }
            this.updating = false;
        }

        private void DayBox_CheckedChanged(object sender, EventArgs e)
        {
            if (this.updating || this.week == null)
            {
                return;
            }

            this.week.Days[Array.IndexOf(this.dayBoxes, sender)] = ((CheckBox)sender).Checked;
            this.Row_Click(sender, e);
        }

        private void Row_Click(object sender, EventArgs e)
        {
            if (this.weeklySchedule != null)
            {
                this.weeklySchedule.currentEntry = this.week;
            }

            if (this.weeklyScheduleProperty != null)
            {
                this.weeklyScheduleProperty.currentEntry = this.week;
                this.weeklyScheduleProperty.currentControl = this;
            }
        }
    }
}
