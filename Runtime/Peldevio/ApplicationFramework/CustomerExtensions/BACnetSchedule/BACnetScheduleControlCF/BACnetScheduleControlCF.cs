/*
 * Lists the schedule objects of each station on tabs and writes edited schedules back to the
 * devices. The Refresh button calls RefreshStations, which clears the tabs and queues one
 * ThreadProc per station ID, from 0 up to NumberOfStations minus one. Each of these tasks reads
 * the station's object list through the shared static comm and marshals the resulting Schedule
 * list to the UI thread, where a ScheduleTabPage is added. A WriteSchedule event raised by a tab
 * page reaches WriteSchedule, which queues ThreadProcWriteSchedule. ExitPlease is shared across
 * threads as a busy flag: it is set before work is queued and cleared when a thread procedure
 * ends.
 */
namespace Peldevio.ApplicationFramework.CustomerExtensions.BACnetSchedule.BACnetScheduleControlCF
{
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using System.Windows.Forms;
    using System.IO.BACnet;
    using System.Collections;

    public class BACnetScheduleControlCF : Control
    {
        /// <summary>
        /// Shared by every instance of the control; each TaskInfo built here takes this reference.
        /// </summary>
        public static Communication comm;
       /// <summary>
       /// Holds the state handed to a thread-pool procedure: the station address as a byte for comm
       /// calls, the Station to fill, and, for write tasks, the schedule to write.
       /// </summary>
       public class TaskInfo
        {
            public byte station;
            
            public Communication com;
            
            public Station station2;

            public Schedule schedule;

            public Control control;
            /// <summary>
            /// Constructor for read tasks; schedule stays null because reads build their own
            /// schedule list.
            /// </summary>
            public TaskInfo(Control control,byte station,Communication com, Station station2)
            {
                this.control=control;
                this.com=com;
                this.schedule=null;
                this.station2 = station2;
                this.station = station;
            }
            public TaskInfo(Control control, byte station, Communication com, Station station2,Schedule schedule)
            {
                this.control = control;
               this.com=com;
               this.station = station;
              this.station2= station2;
                this.schedule=schedule;
            }
        }
        /// <summary>
        /// Backed by stationIncrement, which is separate from NumberOfStations, the count that
        /// drives the refresh loop.
        /// </summary>
        public int Stations
        {
            get { return stationIncrement; }
            set { this.stationIncrement = value; }
        }

        public int NumberOfStations
        {
            get { return numberOfStations; }
            set { this.numberOfStations=value; }
        }
        
        /// <summary>
        /// Replaced on every refresh and filled only on the UI thread through
        /// AddStationAndSchedule.
        /// </summary>
        private System.Collections.Generic.List<Station> stations;

        private int numberOfStations;
        private int stationIncrement;

        /// <summary>
        /// Holds the most recently created tab page; earlier pages remain reachable through
        /// tabControl1.
        /// </summary>
        private ScheduleTabPage sc;
        private DateTime LastRefresh;
        private bool ExitPlease;
        private bool Refreshing;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.Button buttonAddStations;

        private void buttonAddStations_Click(object sender, EventArgs e)
        {
            this.RefreshStations();
        }

        /// <summary>
        /// Runs on a thread-pool thread, so device reads do not block the UI.
        /// </summary>
        public void ThreadProc(Object stateInfo)
        {
           String ObjectName="";

           TaskInfo ti = (TaskInfo)stateInfo;
            try
            {
                     IList<string> strl=new List<string>();
                    // Fills strl with object names that match objlist by position; count walks
                    // both lists in step.
                    IList<BacnetObjectId> objlist=ti.com.readObjectListRPM(ti.station,strl);
                    // A null list ends the task without adding a tab for this station.
                    if (objlist == null)
                        return;

                    IList<Schedule> schedules = new List<Schedule>();

                    int count = 0;

                    foreach (BacnetObjectId bacnetObj in objlist)
                    {
                        String name;
                        ObjectName = strl[count];
                        count++;

                        //ENOC-399: making sure object_name is not empty
                        
                        if (ObjectName ==  "")
                        {
                            // Falls back to the instance number, for example an empty name with
                            // instance 3 gives "schedule 3", while "Office" gives "Office instance
                            // 3".
                            name = "schedule " + bacnetObj.Instance;

                        }else
                        {
                            name = ObjectName + " instance " + bacnetObj.Instance;
                        }

                       Schedule schedule = new Schedule(name,bacnetObj.Instance);
                       schedule.ObjectName = ObjectName;
                       schedules.Add(schedule);
                    }


                    // True on a pool thread; Invoke blocks until the UI thread has added the tab.
                    if (InvokeRequired)
                        this.Invoke(
                            new Action<IList<Schedule>, Station>(this.AddStationAndScheduleCallback),
                            new object[] { schedules, ti.station2 });

            }
            catch (Exception exceptionevent)
            {

            }
            // Reached after both success and a caught failure, so one finished station clears the
            // flag set by RefreshStations.
            this.ExitPlease = false;
        }

        public void ThreadProcWriteSchedule(Object stateInfo)
        {
           
                TaskInfo ti = (TaskInfo)stateInfo;
               
                try
                {
                    // The write and the read-back run on the UI thread through Invoke while the
                    // pool thread waits; exceptions come back through Invoke and are shown in the
                    // message box.
                    this.Invoke(new Action<byte, Schedule>(
                              delegate(byte s, Schedule sh)
                                 {
                               
                                  ti.com.writeThenReadSchedule(s,sh);
                                }
        ), new object[] { ti.station, ti.schedule });
                }
                catch (Exception e)
                {
                    MessageBox.Show(e.ToString());
                }
                this.ExitPlease = false;
        }


        public void ReadStation(Control control, Station station)
        {
            // The ID is narrowed to a byte, so station 256 would address 0.
            TaskInfo m_taskinfo = new TaskInfo(control,(byte)station.ID, comm, station);
            ThreadPool.QueueUserWorkItem(this.ThreadProc, m_taskinfo);
            return;
        }

        public void WriteSchedule(Control control, byte station, Schedule schedule)
        {
            TaskInfo m_taskinfo;
            // Only one write is in flight at a time; a request made while the flag is set is
            // dropped, not queued.
            if (ExitPlease == true)
                return;
            this.ExitPlease = true;
         
                // station2 is null because writing needs only the address and the schedule.
                m_taskinfo = new TaskInfo(control, (byte)station, comm, null, schedule);
                ThreadPool.QueueUserWorkItem(this.ThreadProcWriteSchedule, m_taskinfo);
                return;

        }

        private void AddStationAndSchedule(IList<Schedule> schedules,Station device)
        {
            foreach (Schedule sh in schedules)
                {
                    device.Schedules.Add(sh);
                }
            this.stations.Add(device);
            // The page gets the station's own Schedules list, with a title such as "Station 3".
            this.sc = new ScheduleTabPage("Station " + device.ID, device.Schedules, (byte)device.ID, comm);
            this.sc.WriteSchedule += new WriteScheduleEventHandler(sc_WriteSchedule);
            this.tabControl1.Controls.Add(this.sc);
            return;
        }

        private void RefreshStations()
        {
            // Throttles clicks: if LastRefresh is 10:00:00, a click at 10:00:01 returns and one at
            // 10:00:03 proceeds. A set Refreshing flag skips the throttle and is reset on the next
            // line.
            if (!this.Refreshing && (this.LastRefresh+TimeSpan.FromSeconds(2))>DateTime.Now)
            return;
            this.Refreshing = false;
            LastRefresh = DateTime.Now;
                this.stations = new System.Collections.Generic.List<Station>();


                // Old tabs are removed before any read is queued, so callbacks append to an empty
                // control.
                this.tabControl1.Controls.Clear();
                this.ExitPlease = true;

                for (int astation = 0; astation < this.NumberOfStations; astation++)
                {
                    Station station = new Station();
                    station.ID = astation;
                    ReadStation(this, station);
                }
        }

        private void sc_WriteSchedule(object sender, SchedulePropertiesEventArgs e)
        {
            // The sender is expected to be the edited Schedule; as yields null for any other
            // sender.
            Schedule s = sender as Schedule;

                this.WriteSchedule(this, (byte)e.Station, s);
               
        }

        /// <summary>
        /// Builds two placeholder schedules per station without any bus access.
        /// </summary>
        private void FakeRefresh()
        {
            this.stations = new System.Collections.Generic.List<Station>();
            this.tabControl1.Controls.Clear();
            this.Stations = 1;
                for (int astation = 0; astation < this.NumberOfStations;
                    astation++)
                {
                    Station device = new Station();
                    Schedule firstSchedule = new Schedule("schedule 1", 1);

                    device.Schedules.Add(firstSchedule);
                    this.WriteScheduleToControllerCallback(firstSchedule);

                    Schedule secondSchedule = new Schedule("schedule 2", 2);

                    device.Schedules.Add(secondSchedule);
                    this.WriteScheduleToControllerCallback(secondSchedule);

                    this.stations.Add(device);

                    this.sc = new ScheduleTabPage("Station " + astation, device.Schedules, (byte)astation, comm);
                    this.sc.WriteSchedule += new WriteScheduleEventHandler(sc_WriteSchedule);
                    this.tabControl1.Controls.Add(this.sc);
                }
        }

        private void WriteScheduleToControllerCallback(Schedule schedule)
        {
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out the tab control above a Refresh button.
        /// </summary>
        private void InitializeComponent()
        {
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.buttonAddStations = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // tabControl1
            // 
            this.tabControl1.Location = new System.Drawing.Point(0, 1);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(632, 510);
            this.tabControl1.TabIndex = 0;
            // 
            // buttonAddStations
            // 
            this.buttonAddStations.Location = new System.Drawing.Point(553, 528);
            this.buttonAddStations.Name = "buttonAddStations";
            this.buttonAddStations.Size = new System.Drawing.Size(75, 22);
            this.buttonAddStations.TabIndex = 1;
            this.buttonAddStations.Text = "Refresh";
            this.buttonAddStations.Click += new System.EventHandler(this.buttonAddStations_Click);
            // 
            // BACnetScheduleControl
            // 
            this.Controls.Add(this.buttonAddStations);
            this.Controls.Add(this.tabControl1);
            this.Name = "BACnetScheduleControl";
            this.Size = new System.Drawing.Size(632, 555);
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Target of the Invoke in ThreadProc; it runs on the UI thread, so touching stations and
        /// tabControl1 here is done on the thread that owns the control.
        /// </summary>
        private void AddStationAndScheduleCallback(IList<Schedule> schedules, Station device)
        {
            this.AddStationAndSchedule(schedules, device);
        }

    }
}
