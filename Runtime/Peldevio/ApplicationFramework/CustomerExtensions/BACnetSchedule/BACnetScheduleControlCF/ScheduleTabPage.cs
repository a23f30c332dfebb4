/*
 * Shows one station's schedules as a list on a tab, and opens a properties dialog for the schedule
 * that is picked. The list is bound to the given BindingList and shows each schedule's Name.
 * Selection handling is attached only after the list first gets focus, so selection changes before
 * then open nothing. On a selection, the schedule's date lists are cleared, a read is requested
 * from comm, and a modal ScheduleProperties dialog is shown. When the read finishes, the dialog's
 * bindings are refreshed, and the dialog's Write event is passed on as WriteSchedule together with
 * the station number.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;

namespace Peldevio.ApplicationFramework.CustomerExtensions.BACnetSchedule.BACnetScheduleControlCF {
    public class ScheduleTabPage : TabPage {
        ListBox schedulesList = new ListBox();

        /// <summary>
        /// The last dialog opened is kept after it closes, so a read that finishes later still
        /// rebinds it.
        /// </summary>
        ScheduleProperties sp;
        Schedule currentSchedule;

        byte station = 0;
        /// <summary>
        /// Set on first focus so that the handler swap happens only once.
        /// </summary>
        bool schedulesReadOnClick = false;

        public event WriteScheduleEventHandler WriteSchedule;

        Communication comm;

        public ScheduleTabPage(string name, BindingList<Schedule> schedules, byte station, Communication comm) {
            this.comm = comm;
            this.Name = this.Text = name;
            schedulesList.DataSource = schedules;
            schedulesList.DisplayMember = "Name";
            schedulesList.ValueMember = "Name";
            schedulesList.Dock = DockStyle.Left;
            schedulesList.Font = new System.Drawing.Font(schedulesList.Font.Name, 8F, schedulesList.Font.Style);
            this.station = station;
            this.Controls.Add(schedulesList);
            schedulesList.GotFocus += schedulesList_GotFocus;
            comm.ReadScheduleFinished += comm_ReadScheduleFinished;
        }

        void comm_ReadScheduleFinished(object sender, Schedule bacenetSchedule) {
            if (sp != null) {
                sp.SetBindings(bacenetSchedule);
            }
        }

        void schedulesList_SetAttachOnClick() {
            schedulesList.SelectedValueChanged += AttachSchedulesOnClick;
            // The focus handler removes itself, so later focus events do not subscribe
            // AttachSchedulesOnClick again.
            schedulesList.GotFocus -= schedulesList_GotFocus;
        }

        void schedulesList_GotFocus(object sender, EventArgs e) {
            if (!schedulesReadOnClick) {
                schedulesReadOnClick = true;
                schedulesList_SetAttachOnClick();
            }
        }

        /// <summary>
        /// Adapts the dialog's plain Write event into station-tagged arguments.
        /// </summary>
        void Window_property_write(object sender, EventArgs e) {
            SchedulePropertiesEventArgs evt = new SchedulePropertiesEventArgs();
            evt.Station = station;
            Window_property_write(evt);
        }

        private void Window_property_write(SchedulePropertiesEventArgs e) {
            if (currentSchedule == null) {
                return;
            }
            if (WriteSchedule != null) {
                WriteSchedule(currentSchedule, e);
            }
        }

        /// <summary>
        /// Attaches selection handling at once, without waiting for the list to get focus.
        /// </summary>
        public void attachSchedulesOnClick() {
            schedulesList.SelectedValueChanged += AttachSchedulesOnClick;
        }

        private void AttachSchedulesOnClick(object sender, EventArgs e) {
            ScheduleProperties temp = null;

            // While comm is not running, selecting a schedule does nothing.
            if (!comm.running) {
                return;
            }

            ListBox list = sender as ListBox;
            if (list != null) {
                currentSchedule = (Schedule)list.SelectedItem;
                // The schedule's Dates and the current special event's time values are emptied
                // before testReadSchedule is called, and the read's completion then rebinds the
                // dialog through comm_ReadScheduleFinished.
                currentSchedule.Dates.Clear();
                if (currentSchedule.exceptionScheduleModel.currentSpecialEvent != null) {
                    currentSchedule.exceptionScheduleModel.currentSpecialEvent.timeValues.Clear();
                }
                comm.testReadSchedule(this, station, currentSchedule);
                temp = new ScheduleProperties();
                // sp is set before ShowDialog, which blocks until the dialog closes, so a
                // ReadScheduleFinished raised while the dialog is open finds it.
                sp = temp;
                temp.SetBindings(currentSchedule);
                temp.Write += Window_property_write;
                temp.ShowDialog(this);
                // Write is unsubscribed after the modal dialog closes, so the dialog stops
                // forwarding writes to this page.
                temp.Write -= Window_property_write;
            }
        }

        private void InitializeComponent() {
            this.SuspendLayout();
            this.ResumeLayout(false);
        }
    }
}
