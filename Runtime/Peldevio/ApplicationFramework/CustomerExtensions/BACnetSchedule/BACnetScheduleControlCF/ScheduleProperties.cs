/*
 * Edits one Schedule object through a three-tab dialog: Properties holds the validity dates, write
 * priority, out-of-service flag and object references; Weekly is handled by a
 * WeeklyScheduleProperty; Exception lists special events and their time values. SetBindings must
 * run before the user acts, because almost every handler reads currentSchedule without checking
 * it. The list boxes and grid are bound straight to the schedule's binding lists, so adds, removes
 * and edits change the schedule in place. TabPage_Selected sets isWeeklyTab and isExceptionTab,
 * and the shared Add, Remove and Edit buttons route on those flags; on the Exception tab,
 * currentItemIsStart, set by list-box focus, picks which of the two lists they act on. Write
 * copies weekly rows into the schedule, stores the write priority and raises the Write event.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.IO.BACnet;

namespace Peldevio.ApplicationFramework.CustomerExtensions.BACnetSchedule.BACnetScheduleControlCF
{
    /// <summary>
    /// Modal editor for a Schedule; the Write event is its only way of handing the edited schedule
    /// back to the caller.
    /// </summary>
    public class ScheduleProperties : DialogForm
    {
        #region Private Members

        /// <summary>
        /// Multicast delegate behind the Write event; it is null until a handler is added, which is
        /// why OnWrite checks it.
        /// </summary>
        private WriteEventHandler m_Write;
        /// <summary>
        /// Schedule being edited, assigned only in SetBindings; most handlers dereference it
        /// without a null check, so SetBindings has to run before the dialog takes input.
        /// </summary>
        private Schedule currentSchedule;

        /// <summary>
        /// Keyboard helper created in the constructor, whose validateText callback is
        /// validateStartEndDates, so text it accepts must be "NULL" or 1–16.
        /// </summary>
        KeyboardHelper kbh;
        /// <summary>
        /// Wraps kbh for the two priority text boxes, whose focus and key events are forwarded to
        /// it.
        /// </summary>
        TextBoxKeyBoardHelper textbox = null;
        /// <summary>
        /// Set by disableCalendarOrDate and enableCalendarOrDate to the list box that raised the
        /// event; the remove and edit paths use local variables of the same name instead.
        /// </summary>
        ListBox currentListBox = null;

        /// <summary>
        /// True only after TabPage_Selected has seen the Exception tab (index 2); Add, Remove and
        /// Edit check it to work on the special-event lists.
        /// </summary>
        public bool isExceptionTab = false;
        /// <summary>
        /// True only after TabPage_Selected has seen the Weekly tab (index 1); Add, Remove and Edit
        /// check it first and hand their work to weeklyScheduleProperty.
        /// </summary>
        public bool isWeeklyTab = false;

        /// <summary>
        /// Builds the weekly entry rows inside panelWeeklyEntries, assigned in the constructor;
        /// update loads them from the schedule and writeToSchedule copies them back.
        /// </summary>
        public WeeklyScheduleProperty weeklyScheduleProperty = null;

        /// <summary>
        /// Set on the first tab change after weeklyScheduleProperty.update has loaded the schedule;
        /// WriteButtonHandler copies weekly rows back only when it is true, so if the tab never
        /// changed, Write leaves the weekly data alone.
        /// </summary>
        public bool isWeeklyUpdated = false;

        /// <summary>
        /// Records which exception list had focus last: true for the special-event date list, false
        /// for the time value list. It starts true, so Add on the Exception tab creates a new
        /// special event until the time list is focused.
        /// </summary>
        private bool currentItemIsStart = true;

        /// <summary>
        /// Backing field of specialEventDates.
        /// </summary>
        private SpecialEventDates m_specialEventDates;

        /// <summary>
        /// Number of Z key presses seen by keyDown.
        /// </summary>
        private int counter = 0;

        #endregion

        #region Public Events

        /// <summary>
        /// Explicit accessors combine handlers into m_Write; OnWrite raises the event, and
        /// WriteButtonHandler is its only caller.
        /// </summary>
        public event WriteEventHandler Write
        {
            add { m_Write = (WriteEventHandler)Delegate.Combine(m_Write, value); }
            remove { m_Write = (WriteEventHandler)Delegate.Remove(m_Write, value); }
        }

        #endregion

        #region Internal Properties
        private KeyboardHelper KeyBoardHelper
        {
            get { return kbh; }
            set { kbh = value; }
        } // KeyBoardHelper Property
        #endregion


        #region Public Constructor

        /// <summary>
        /// The KeyboardHelper has to exist before TextBoxKeyBoardHelper, which takes it as an
        /// argument. All three list buttons start disabled because the Properties tab, shown first,
        /// has nothing to add. weeklyScheduleProperty gets its panel here but no data until the
        /// first tab change.
        /// </summary>
        public ScheduleProperties()
        {
            InitializeComponent();
            KeyBoardHelper = new KeyboardHelper(true);
            // Despite its name, the validator checks priority text, not dates.
            KeyBoardHelper.validateText += validateStartEndDates;  
            textbox = new TextBoxKeyBoardHelper(KeyBoardHelper, this);
            btnEdit.Enabled = false;
            doEnabling(false, false);
            // Filled by fillSpecialEventDates from the exception model; the exception date list
            // binds to currentSchedule.Dates rather than to this object.
            specialEventDates = new SpecialEventDates();

            weeklyScheduleProperty = new WeeklyScheduleProperty();
            weeklyScheduleProperty.panel = panelWeeklyEntries;
        }

        #endregion

        #region Private OnWrite

        /// <summary>
        /// Raises Write with this form as sender; when nothing has subscribed, the null check skips
        /// the call.
        /// </summary>
        private void OnWrite(System.EventArgs e)
        {
            if (m_Write != null)
                m_Write(this, e);
        }
  
        #endregion

        #region Public Methods

        /// <summary>
        /// Binds the dialog to a schedule. Because the data sources are the schedule's own lists,
        /// edits in the list boxes and grid change the schedule directly.
        /// </summary>
        public void SetBindings(Schedule currentSchedule)
        {
            
            this.currentSchedule = currentSchedule;

            // DisplayMember is set before DataSource so each SpecialEventDateBinding shows its
            // DateInfo text from the first paint.
            lbSpecialEventDateList.DisplayMember = "DateInfo";   
            lbSpecialEventDateList.DataSource = currentSchedule.Dates;

            // Setting Text fires priorityForWritingTextBox_TextChanged, which writes the same
            // value back when it is in 1–16; that handler depends on currentSchedule being
            // assigned above.
            priorityForWritingTextBox.Text = currentSchedule.PriorityForWriting.ToString();

            doStartEndDates(currentSchedule); 

            dgObjectReferences.DataSource = currentSchedule.bindingListObjectPropertyReferences;
            outOfServiceCheckbox.Checked = currentSchedule.OutOfService;
            // DataGrid applies a table style only when its MappingName matches the bound list's
            // type name, so it is taken from the actual list type; for a generic BindingList that
            // name is "BindingList`1".
            dgObjectReferences.TableStyles[0].MappingName = currentSchedule.bindingListObjectPropertyReferences.GetType().Name;  
        }

        /// <summary>
        /// Maps the schedule's validity strings onto the controls: "" means a concrete date, shown
        /// in the picker with its radio button checked, and "Always" checks the Always button. Any
        /// other string leaves the radio buttons as they were.
        /// </summary>
        private void doStartEndDates(Schedule currentSchedule)
        {
 
            if (currentSchedule.ValidityStartDate == "")
            {
                try
                {
                    // The assignment throws ArgumentOutOfRangeException when the stored date lies
                    // outside the picker's MinDate–MaxDate, and today is shown instead. In both
                    // cases dtpStart_ValueChanged copies the shown value into StartDate.
                    dtpStart.Value = currentSchedule.StartDate;
                }// try
                catch (ArgumentOutOfRangeException)
                { // catch
                    dtpStart.Value = DateTime.Now;
                }// catch

                rbStartDate.Checked = true;
            }// if

            if (currentSchedule.ValidityEndDate == "")
            {
                try
                {
                    dtpEnd.Value = currentSchedule.EndDate;
                }// try
                catch (ArgumentOutOfRangeException)
                { // catch
                    dtpEnd.Value = DateTime.Now;
                }// catch


                rbEndDate.Checked = true;
            }// if

            // Checking rbStartAlways fires rbStartAlways_CheckedChanged, which disables the picker
            // and sets startDateAlways.
            rbStartAlways.Checked = (currentSchedule.ValidityStartDate == "Always") ? true : false;
            rbEndAlways.Checked = (currentSchedule.ValidityEndDate == "Always") ? true : false;
     
        }


        #endregion


        #region Event Handlers

        /// <summary>
        /// Any exception thrown while the form closes is swallowed, so the Close button never
        /// throws.
        /// </summary>
        private void CloseButton_Clicked(object sender, System.EventArgs e)
        {
            try
            {
                Close();
            } catch (Exception)
            {   

            }
        }

        // Returns the first list box on the selected tab page.
        private ListBox GetCurrentListBox()
        {
            // TabPages is ordered Properties, Weekly, Exception, as built in InitializeComponent.
            TabPage currentTab = tabControl1.TabPages[tabControl1.SelectedIndex];
            if (currentTab == null)
            {
                return null;
            }
                
            // Only direct children of the page are searched. On the pages built here, only the
            // Exception page has ListBox children, and lbSpecialEventDateList is returned because
            // it is added before seListBoxTimeValues.
            for (int i = 0; i < currentTab.Controls.Count; i++)
            {
                ListBox tmpListBox = currentTab.Controls[i] as ListBox;
                if (tmpListBox != null)
                {
                    return tmpListBox;
                }// if
            }// for
            return null;

        } // GetCurrentListBox

        /// <summary>
        /// Enables or disables our buttons for add, remove and edit time value.
        /// </summary>
        /// <param name="bAdd">enable or disable add</param>
        /// <param name="bRemove">enable or disable remove and edit</param>
        private void doEnabling(bool bAdd, bool bRemove)
        {
            btnAdd.Enabled = bAdd;
            btnRemove.Enabled = bRemove;
            // Edit shares Remove's flag because both act on a selected entry.
            btnEdit.Enabled = bRemove;

        }// doEnablig

        // Here we add either to the exception tab or the weekly tab after opening up the dialog.
        private void AddButtonHandler(object sender, EventArgs e)
        {
            TimeValueConfig dlg;
            BACnetTimeValue timeValue;

            // The weekly and exception tabs take over the whole action; the generic list-box path
            // runs only when neither flag is set.
            if (this.isWeeklyTab)
            {
                weeklyScheduleProperty.AddNewValue(currentSchedule);
                return;
            }
            if (this.isExceptionTab)
            {
                this.addExceptionValue(currentSchedule.exceptionScheduleModel.currentSpecialEvent);
                return;
            }

            ListBox listBoxToAddTimeValues = GetCurrentListBox(); 
            if (listBoxToAddTimeValues == null)
            {
                return;
            }

            // The dialog starts at the current time with a zero value of the schedule's object
            // reference data type.
            TimeValue defaultTimeValue = new TimeValue(DateTime.Now, new GenericBacnetValue(new BacnetValue(currentSchedule.ObjectReferenceDataType, 0)));
            dlg = new TimeValueConfig(currentSchedule.ObjectReferenceDataType,defaultTimeValue.Value) { Time = defaultTimeValue.Time };  
            dlg.ShowDialog(this);
            
            if (dlg.DialogResult == DialogResult.Cancel)
            {
                return;
            }
            
            // The new entry goes after the selection. With 3 items and index 2 selected, Count
            // equals 2 + 1, so it is appended; with index 0 selected, it is inserted at 1. With
            // items but no selection (-1), updateIndex + 1 is 0, so it is inserted at the top.
            int updateIndex = listBoxToAddTimeValues.Items.Count > 0 ? listBoxToAddTimeValues.SelectedIndex : 0;
            timeValue = new BACnetTimeValue();
            timeValue.Value = dlg.TimeValue.Value.Value;
            timeValue.Time = dlg.TimeValue.Time;

            if (listBoxToAddTimeValues.Items.Count == 0 || listBoxToAddTimeValues.Items.Count == updateIndex + 1)
            {
                ((BindingList<TimeValue>)listBoxToAddTimeValues.DataSource).Add(dlg.TimeValue);
            } // if 
            else
            {
                ((BindingList<TimeValue>)listBoxToAddTimeValues.DataSource).Insert(updateIndex + 1, dlg.TimeValue);
            } // else

            // After a successful add the list has at least one entry, so Remove and Edit are
            // enabled.
            doEnabling(true, true);
        }

        // end add button handler

        private void RemoveSpecialEventDate(ListBox lb)
        {
            if (lb == null)
            {
                return;
            }
            int currentIndex = lb.SelectedIndex;
            if (currentIndex < 0)
                return;
            // Guards against a selection index at or beyond the bound list's Count.
            if (((BindingList<SpecialEventDateBinding>)lb.DataSource).Count <= currentIndex)
                return;

            SpecialEventDateBinding dateBinding = (SpecialEventDateBinding)lb.SelectedItem;
            dateBinding.sem.timeValues.Clear();
            currentSchedule.exceptionScheduleModel.specialEvents.Remove(dateBinding.sem);
            ((BindingList<SpecialEventDateBinding>)lb.DataSource).RemoveAt(currentIndex);

            if (currentSchedule.exceptionScheduleModel.specialEvents.Count == 0)
            {
                currentSchedule.exceptionScheduleModel.currentSpecialEvent = null;
            }
        }

        /// <summary>
        /// Removes the selected TimeValue from the BindingList behind the given list box, which
        /// removes it from the schedule data as well; no selection or an index out of range does
        /// nothing.
        /// </summary>
        private void RemoveListBoxHelper(ListBox lb)
        {
            ListBox currentListBox = lb;
            if (currentListBox == null)
            {
                return;
            }
            int currentIndex = lb.SelectedIndex;
            // Return if nothing is selected
            if (currentIndex < 0 || ((BindingList<TimeValue>)lb.DataSource).Count <= currentIndex)
                return;
            ((BindingList<TimeValue>)lb.DataSource).RemoveAt(currentIndex);
        }

        private void RemoveButtonHandler(object sender, EventArgs e)
        {
            // The Weekly tab removes a weekly row; the Exception tab removes either a whole
            // special event or one of its time values, depending on which list had focus last.
            if (isWeeklyTab)
            {
                weeklyScheduleProperty.RemoveValue();
                return;
            }
            if (!isExceptionTab)
            {
                ListBox currentListBox = GetCurrentListBox();
                RemoveListBoxHelper(currentListBox);
                // Remove and Edit stay enabled only while the list still has entries.
                doEnabling(true, (currentListBox.Items.Count > 0));
                return;
            }

            if (currentItemIsStart)
            {
                RemoveSpecialEventDate(lbSpecialEventDateList);
            }
            else
            {
                RemoveListBoxHelper(seListBoxTimeValues);
            }

            // On the Exception tab Edit works on time values, so it needs at least one event and
            // one time value.
            btnEdit.Enabled = (lbSpecialEventDateList.Items.Count > 0 && seListBoxTimeValues.Items.Count > 0);
           
        }

        // end remove button handler

        // =========================== popups ======================================

        private void EditButtonHandler(object sender, EventArgs e)
        {
            
            // Edit routes the same way as Add. For the generic path, the selected list item is
            // replaced through the BindingList indexer, so the list box redraws that entry.
            if (isWeeklyTab)
            {
                weeklyScheduleProperty.EditValue(currentSchedule);
                return;
            }
            if (isExceptionTab)
            {
                updateExceptionTimeValue();
                return;
            }

            ListBox currentListBox = GetCurrentListBox(); 

            int selectedIndex = currentListBox.SelectedIndex;
            TimeValue timeInfo = ((BindingList<TimeValue>)currentListBox.DataSource)[selectedIndex];

            if (timeInfo == null)
                return;

            TimeValueConfig TimeValueConfigDialog;
            // A value tagged NULL reopens the dialog with the NULL type so it stays null; other
            // values use the schedule's reference data type.
            if (timeInfo.Value.Value.Tag == BacnetApplicationTags.BACNET_APPLICATION_TAG_NULL)
            {
                TimeValueConfigDialog = new TimeValueConfig(BacnetApplicationTags.BACNET_APPLICATION_TAG_NULL, timeInfo.Value) { Time = timeInfo.Time };
            }// if
            else
            {
                TimeValueConfigDialog = new TimeValueConfig(currentSchedule.ObjectReferenceDataType, timeInfo.Value) { Time = timeInfo.Time };
            }// else
            
            TimeValueConfigDialog.ShowDialog(this);

            if (TimeValueConfigDialog.DialogResult == DialogResult.Cancel)   
                return;

            ((BindingList<TimeValue>)currentListBox.DataSource)[selectedIndex] = TimeValueConfigDialog.TimeValue;
        }

        /// <summary>
        /// Edits the selected time value of the shown special event in place; nothing happens when
        /// no time value is selected.
        /// </summary>
        private void updateExceptionTimeValue()
        {
            int currentIndex;
            TimeValue timeVal;
            ListBox listBoxToAddTimeValues = seListBoxTimeValues;

            currentIndex =  listBoxToAddTimeValues.SelectedIndex;
            if (currentIndex == -1)
            {
                return;
            }

            // seListBoxTimeValues is bound by showCurrentSpecialEvent to the current event's
            // timeValues, so replacing the item changes that event.
            timeVal = ((BindingList<TimeValue>)listBoxToAddTimeValues.DataSource)[currentIndex];
            if (timeVal == null)
            {
                return;
            }

            
            TimeValueConfig TimeValueConfigDialog;
            if (timeVal.Value.Value.Tag ==  BacnetApplicationTags.BACNET_APPLICATION_TAG_NULL)
            {
                TimeValueConfigDialog = new TimeValueConfig(BacnetApplicationTags.BACNET_APPLICATION_TAG_NULL, timeVal.Value) { Time = timeVal.Time };
            }// if
            else
            {
                TimeValueConfigDialog = new TimeValueConfig(currentSchedule.ObjectReferenceDataType, timeVal.Value) {Time = timeVal.Time };
            }// else
            
            TimeValueConfigDialog.ShowDialog(this);

            if (TimeValueConfigDialog.DialogResult == DialogResult.Cancel)
                return;

            ((BindingList<TimeValue>)listBoxToAddTimeValues.DataSource)[currentIndex] = TimeValueConfigDialog.TimeValue;
        }// end function updateExceptionTimeValue

        /// <summary>
        /// Adds on the Exception tab and does nothing when the schedule has no object property
        /// references. When the time list has focus and events exist, only a time value is added.
        /// Otherwise the user picks a date or date range with the value, and a new special event is
        /// created for them.
        /// </summary>
        private void addExceptionValue(SpecialEventModel sem)
        {
            ListBox listBoxToAddTimeValues = seListBoxTimeValues; 

            if (currentSchedule.bindingListObjectPropertyReferences.Count <= 0)
            {
                return;
            }

            // When the time value list has the focus, the value is added to the selected special event.
            if (currentItemIsStart == false && lbSpecialEventDateList.Items.Count > 0)
            {
                addExceptionTimeValue();
                return;
            }

            TimeValue defaultTimeValue = new TimeValue(DateTime.Now, new GenericBacnetValue(new BacnetValue(currentSchedule.ObjectReferenceDataType, 0)));
            ExceptionTimeValueConfig dlg = new ExceptionTimeValueConfig(currentSchedule.ObjectReferenceDataType,defaultTimeValue.Value) { Time = defaultTimeValue.Time };
           
            //For Exception time series, date management is on:
            if (sem != null)
            {
                // The dialog starts as a single date or as a date range, matching the current
                // event's entry type; when there is no current event, it starts as a single date.
                switch (sem.calendarEntry.EntryType)
                {
                    case CalendarEntryModel.Type.Date:
                        dlg.SetAsDate(DateTime.Now);
                        break;
                    case CalendarEntryModel.Type.DateRange:
                        dlg.SetAsDateRange(DateTime.Now, DateTime.Now);
                        break;
                }// switch
            }// if
            else
            {
                dlg.SetAsDate(DateTime.Now);
            }// else
            
            dlg.ShowDialog(this);
  
            if (dlg.DialogResult == DialogResult.Cancel)
                return;

            // The special event date list has the focus or no special event exists, so a new special event is created
            if (currentItemIsStart || lbSpecialEventDateList.Items.Count == 0) { // if
                // A new event gets priority 50 as an unsigned BACnet value when there is no
                // current event; otherwise it copies the current event's priority and objectId.
                BACnetSpecialEvent newSpecialEvent = new BACnetSpecialEvent();
                newSpecialEvent.timeValues = new List<BACnetTimeValue>();

                if (sem == null) {
                        newSpecialEvent.Priority = new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, (uint)50);

                } else {
                        newSpecialEvent.Priority = sem.specialEvent.Priority;
                        newSpecialEvent.objectId = sem.specialEvent.objectId;
                }
                
                
                SpecialEventModel newSpecialEventModel = new SpecialEventModel(newSpecialEvent);

                // The new calendar entry starts with an empty Entries list; it is then assigned to
                // the model's calendarEntry.Entry and from there back to the model's
                // bacnetSpecialEvent.
                newSpecialEvent.calendarEntry = new BACnetCalendarEntry();
                newSpecialEvent.calendarEntry.Entries = new List<object>();

                newSpecialEventModel.calendarEntry.Entry = newSpecialEvent.calendarEntry;
                newSpecialEventModel.bacnetSpecialEvent.calendarEntry = newSpecialEventModel.calendarEntry.Entry;
                if (dlg.isDate == true)
                {
                    newSpecialEventModel.calendarEntry.EntryType = CalendarEntryModel.Type.Date;
                }
                else
                {
                    newSpecialEventModel.calendarEntry.EntryType = CalendarEntryModel.Type.DateRange;
                }

                if (newSpecialEventModel.calendarEntry.EntryType == CalendarEntryModel.Type.Date)
                {

                    newSpecialEventModel.calendarEntry.Date = dlg.Date;
                    this.currentSchedule.Dates.Add(new SpecialEventDateBinding(newSpecialEventModel,  newSpecialEventModel.calendarEntry.Date.ToShortDateString()));

                }// if
                else if (newSpecialEventModel.calendarEntry.EntryType == CalendarEntryModel.Type.DateRange)
                {
                    // The list is cleared first, so a new range event always holds exactly one
                    // range, the one entered in the dialog.
                    newSpecialEventModel.calendarEntry.dateRanges.Clear();

                    BacnetDateRange tmp;

                    tmp = new BacnetDateRange();
                    DateTime test = dlg.StartDate;
                    // BacnetDate stores the year as an offset from 1900 in a byte, so 2024 becomes
                    // 124; years after 2155 wrap, because the cast keeps only the low eight bits.
                    tmp.startDate = new BacnetDate((byte)(test.Year - 1900), (byte)test.Month, (byte)test.Day);
                    test = dlg.EndDate;
                    tmp.endDate = new BacnetDate((byte)(test.Year - 1900), (byte)test.Month, (byte)test.Day);
                    CalendarEntryModel.DateRangeModel tmpDateRange = new CalendarEntryModel.DateRangeModel(tmp);

                    newSpecialEventModel.calendarEntry.dateRanges.Add(tmpDateRange);

                    currentSchedule.Dates.Add(new SpecialEventDateBinding(newSpecialEventModel, tmpDateRange.ToString()));

                }// if

                // The new event becomes current and is appended. Selecting the last list entry
                // also fires lbInDateRange_SelectedIndexChanged. showCurrentSpecialEvent rebinds
                // seListBoxTimeValues to the new event's empty timeValues, so the value added
                // below lands in the new event.
                currentSchedule.exceptionScheduleModel.currentSpecialEvent = newSpecialEventModel;
                currentSchedule.exceptionScheduleModel.specialEvents.Add(newSpecialEventModel);

                lbSpecialEventDateList.SelectedIndex = lbSpecialEventDateList.Items.Count - 1;

                showCurrentSpecialEvent();

                btnRemove.Enabled = (lbSpecialEventDateList.Items.Count > 0);
                btnEdit.Enabled = (lbSpecialEventDateList.Items.Count > 0);
            }// if
            
            // For a newly created event the list is empty, so updateIndex is 0 and the value is
            // appended.
            int updateIndex = listBoxToAddTimeValues.Items.Count > 0 ? listBoxToAddTimeValues.SelectedIndex : 0;
            BACnetTimeValue timeValue = new BACnetTimeValue();
            timeValue.Value = dlg.TimeValue.Value.Value;
            timeValue.Time = dlg.TimeValue.Time;
            
            // if there's currently no value or the last TimeValue is selected,
            // add it to the end of the time value list.  Otherwise, insert it after the selected one.
            if (listBoxToAddTimeValues.Items.Count == 0 || listBoxToAddTimeValues.Items.Count == updateIndex + 1)
            {
                 ((BindingList<TimeValue>)listBoxToAddTimeValues.DataSource).Add(dlg.TimeValue);
            } // if 
            else
            {
                ((BindingList<TimeValue>)listBoxToAddTimeValues.DataSource).Insert(updateIndex + 1, dlg.TimeValue);
            } // else
        }

        /// <summary>
        /// Adds a time value to the special event currently shown, using the plain TimeValueConfig
        /// dialog; placement follows the same after-the-selection rule as AddButtonHandler.
        /// </summary>
        private void addExceptionTimeValue()
        {
            ListBox listBoxToAddTimeValues = seListBoxTimeValues;

            TimeValue defaultTimeValue = new TimeValue(DateTime.Now, new GenericBacnetValue(new BacnetValue(currentSchedule.ObjectReferenceDataType, 0)));

            TimeValueConfig dlg = new TimeValueConfig(currentSchedule.ObjectReferenceDataType,defaultTimeValue.Value) { Time = defaultTimeValue.Time };
            dlg.ShowDialog(this);

            if (dlg.DialogResult == DialogResult.Cancel)
                return;

            int updateIndex = listBoxToAddTimeValues.Items.Count > 0 ? listBoxToAddTimeValues.SelectedIndex : 0;
            BACnetTimeValue timeValue = new BACnetTimeValue();
            timeValue.Value = dlg.TimeValue.Value.Value;
            timeValue.Time = dlg.TimeValue.Time;
            
            // if there's currently no value or the last TimeValue is selected,
            // add it to the end of the time value list.  Otherwise, insert it after the selected one.
            if (listBoxToAddTimeValues.Items.Count == 0 || listBoxToAddTimeValues.Items.Count == updateIndex + 1)
            {
                ((BindingList<TimeValue>)listBoxToAddTimeValues.DataSource).Add(dlg.TimeValue);
            } // if 
            else
            {
                ((BindingList<TimeValue>)listBoxToAddTimeValues.DataSource).Insert(updateIndex + 1, dlg.TimeValue);
            } // else
          
        } // function addExceptionTimeValue
        
        private void TabPage_Selected(object sender, EventArgs e)
        {
            
            TabControl tab = sender as TabControl;
          
            if (tab == null)
            {
                return;
            }
          
            // The first tab change of any kind loads the weekly rows from the schedule once; the
            // checks repeated in the branches below never fire after this.
            if (!isWeeklyUpdated)
            {
                weeklyScheduleProperty.update(currentSchedule);
                isWeeklyUpdated = true;
            }

            // Tab 0 disables Add, Remove and Edit and returns before the tab flags are changed.
            if (tab.SelectedIndex == 0)
            {
                doEnabling(false, false);
                if (!isWeeklyUpdated)
                {
                    weeklyScheduleProperty.update(currentSchedule);
                    isWeeklyUpdated = true;
                }
                return;
            } // if
            
            if (tab.SelectedIndex == 1) 
            {
                isExceptionTab = false;
                isWeeklyTab = true;
               
                if (!isWeeklyUpdated)
                {
                    weeklyScheduleProperty.update(currentSchedule);
                    isWeeklyUpdated = true;
                }
                
                // Remove and Edit need at least one weekly row.
                doEnabling(true, (weeklyScheduleProperty.weeklyDaysViewEntries.Count > 0) );
                return;
            } // if
            if (tab.SelectedIndex == 2)
            {
                if (lbSpecialEventDateList.Items.Count > 0)
                { // if 
                   // Opening the Exception tab always selects the first special event and makes it
                   // current; setting SelectedIndex also fires lbInDateRange_SelectedIndexChanged.
                   lbSpecialEventDateList.SelectedIndex = 0;
                   currentSchedule.exceptionScheduleModel.currentSpecialEvent = ((SpecialEventDateBinding)lbSpecialEventDateList.SelectedItem).sem;
                } // if

                showCurrentSpecialEvent();

                isExceptionTab = true;
                isWeeklyTab = false;
                doEnabling(true, (lbSpecialEventDateList.Items.Count > 0));
                btnEdit.Enabled = (lbSpecialEventDateList.Items.Count > 0 && seListBoxTimeValues.Items.Count > 0);
            }
            else
            {
                isExceptionTab = false;
                isWeeklyTab = false;
            }

        } // TabPageSelected

        /// <summary>
        /// Rebuilds specialEventDates.Dates from the exception model. A single-date event gets one
        /// entry, using the full DateTime.ToString text. A range event gets one entry per range, so
        /// an event with two ranges appears twice.
        /// </summary>
        private void fillSpecialEventDates(ExceptionScheduleModel exceptionScheduleModel)
        {
            specialEventDates.Dates.Clear();
            foreach (SpecialEventModel sem in exceptionScheduleModel.specialEvents)
            {
                CalendarEntryModel calendarEntry = sem.calendarEntry;
                CalendarEntryModel.Type entryType = calendarEntry.EntryType;
                if (entryType == CalendarEntryModel.Type.Date)
                {
                    specialEventDates.Dates.Add(new SpecialEventDateBinding(sem, calendarEntry.Date.ToString()));
                }
                else if (entryType == CalendarEntryModel.Type.DateRange)
                {
                    foreach (CalendarEntryModel.DateRangeModel dateRange in calendarEntry.dateRanges)
                    {
                        specialEventDates.Dates.Add(new SpecialEventDateBinding(sem, dateRange.ToString()));
                    }
                }
            }
        }

        private void WriteButtonHandler(object sender, System.EventArgs e)
        {
            // Weekly rows are copied back first, so subscribers to Write see them.
            if (this.isWeeklyUpdated)
            {
                this.weeklyScheduleProperty.writeToSchedule(this.currentSchedule);
            }
            try
            {
                // Text that is not a number or too large for a uint leaves the previous
                // PriorityForWriting; range checking is done only in the TextChanged handler.
                currentSchedule.PriorityForWriting = Convert.ToUInt32(priorityForWritingTextBox.Text);
            }
            catch (FormatException) { }
            catch (OverflowException) { }

            OnWrite(System.EventArgs.Empty);

            // Refreshes the exception controls after subscribers have handled the write.
            showCurrentSpecialEvent();
        } // end WriteButtonHandler

        /// <summary>
        /// Always disables the start picker and sets startDateAlways. Switching back re-enables it
        /// and copies the picker's current value into StartDate.
        /// </summary>
        private void rbStartAlways_CheckedChanged(object sender, EventArgs e)
        {
            DateTimePicker dtp = dtpStart;

            dtp.Enabled = (rbStartAlways.Checked == false);
            currentSchedule.startDateAlways = (dtpStart.Enabled == false);
            if (dtpStart.Enabled)
            {
                currentSchedule.StartDate = dtpStart.Value;
            } // if
            
        } // end function

        /// <summary>
        /// Mirror of rbStartAlways_CheckedChanged for the end date.
        /// </summary>
        private void rbEndAlways_CheckedChanged(object sender, EventArgs e)
        {
            DateTimePicker dtp = dtpEnd;

            dtp.Enabled = (rbEndAlways.Checked == false);
            currentSchedule.endDateAlways = (dtpEnd.Enabled == false);
            if (dtpEnd.Enabled)
            {
                currentSchedule.EndDate = dtpEnd.Value;
            } // if

        } // end function

        /// <summary>
        /// Picker changes go into the schedule at once; the Write button is not needed for the
        /// in-memory schedule to change.
        /// </summary>
        private void dtpStart_ValueChanged(object sender, EventArgs e)
        {
            currentSchedule.StartDate = dtpStart.Value;
        } // end function

        private void dtpEnd_ValueChanged(object sender, EventArgs e)
        {
            currentSchedule.EndDate = dtpEnd.Value;
        } // end function


        /// <summary>
        /// Copies the Out of service check box into OutOfService; it is wired to the box's Click
        /// event.
        /// </summary>
        private void SwitchToCalendar(object sender, EventArgs e)
        {
            CheckBox cb = sender as CheckBox;

            currentSchedule.OutOfService = cb.Checked;
        } // SwitchToCalendar

        #endregion
        /// <summary>
        /// Holder for a binding list of SpecialEventDateBinding; the constructor starts it empty,
        /// so Dates is non-null unless the setter replaces it.
        /// </summary>
        public class SpecialEventDates
        {
            private System.ComponentModel.BindingList<SpecialEventDateBinding> _dates;
            public SpecialEventDates()
            {
                Dates = new BindingList<SpecialEventDateBinding>();
            }
            public System.ComponentModel.BindingList<SpecialEventDateBinding> Dates
            {
                get { return _dates; }
                set { _dates = value; }
            }
        }// End class SpecialEventDates
   
        public SpecialEventDates specialEventDates
        {
            get { return m_specialEventDates; }
            set { m_specialEventDates = value; }
        }

        /// <summary>
        /// Shows the current special event, or leaves the controls unchanged when there is none.
        /// Setting tbEventPriority.Text fires tbEventPriority_TextChanged, which stores the same
        /// value back if it is in 1–16.
        /// </summary>
        private void showCurrentSpecialEvent()
        {
            SpecialEventModel tmpSEM =  currentSchedule.exceptionScheduleModel.currentSpecialEvent;
            if (tmpSEM != null)
            {
                
                uint eventPriority = currentSchedule.exceptionScheduleModel.currentSpecialEvent.EventPriority;
                tbEventPriority.Text = eventPriority.ToString();

                seListBoxTimeValues.ValueMember = "TimeValueInformation";
                // Binding to the event's own timeValues list makes Add, Remove and Edit on
                // seListBoxTimeValues change that event directly.
                seListBoxTimeValues.DataSource = currentSchedule.exceptionScheduleModel.currentSpecialEvent.timeValues;
                seListBoxTimeValues.DisplayMember = "TimeValueInformation";

                // Now set what entry type it is (Calendar or Date Range)
                enableEntryTypeControls(currentSchedule.exceptionScheduleModel.currentSpecialEvent.calendarEntry.EntryType);
            }// if

        }

        private void disableCalendarOrDate(object sender, EventArgs e)
        {
            currentListBox = (ListBox)sender;
        }

        private void enableCalendarOrDate(object sender, EventArgs e)
        {
            currentListBox = (ListBox)sender;
        }

        /// <summary>
        /// Re-applies the panel enabling for the current event's entry type.
        /// </summary>
        private void clb_LostFocus2(object sender, EventArgs e)
        {
            enableEntryTypeControls(currentSchedule.exceptionScheduleModel.currentSpecialEvent.calendarEntry.EntryType);
        }
        
        /// <summary>
        /// Enables only the panel that matches the entry type and loads its pickers. A range event
        /// shows only its first range. Setting a picker fires sedtpDate_ValueChanged or
        /// doDateRangeStart/doDateRangeEnd, which write the same dates back and refresh the list
        /// text.
        /// </summary>
        private void enableEntryTypeControls(CalendarEntryModel.Type type)
        {
            if (type == CalendarEntryModel.Type.Date)
            {
                seDatePanel.Enabled = true;
                sePanelDateRange.Enabled = false;
                sedtpDate.Value = currentSchedule.exceptionScheduleModel.currentSpecialEvent.calendarEntry.Date;
            }
            else
            {
                if (type == CalendarEntryModel.Type.DateRange)
                {
                    seDatePanel.Enabled = false;
                    sePanelDateRange.Enabled = true;
                    var dateRanges = currentSchedule.exceptionScheduleModel.currentSpecialEvent.calendarEntry.dateRanges;
                    if (dateRanges != null && dateRanges.Count > 0)
                    {
                        sedtpStart.Value = dateRanges[0].start;
                        sedtpEnd.Value = dateRanges[0].end;
                    }// if
                }// if
            }// else
        }

        /// <summary>
        /// Stores the picked date in the current event and updates its list text in short-date
        /// form; nothing happens when there is no schedule, exception model or current event.
        /// </summary>
        private void sedtpDate_ValueChanged(object sender, EventArgs e)
        {
            if (currentSchedule == null ||
                currentSchedule.exceptionScheduleModel == null ||
                currentSchedule.exceptionScheduleModel.currentSpecialEvent == null)
            {
                return;
            }// if
            currentSchedule.exceptionScheduleModel.currentSpecialEvent.calendarEntry.Date = sedtpDate.Value;

            SpecialEventDateBinding sedb = currentSchedule.findDateBinding(currentSchedule.exceptionScheduleModel.currentSpecialEvent);
            
            if (sedb != null)
            {
                sedb.DateInfo = sedtpDate.Value.ToShortDateString();
                // Make sure the list shows the new text
                if (lbSpecialEventDateList.DataSource != null)
                {
                    // Clearing DisplayMember and setting it again makes the list box re-read
                    // DateInfo for every item and repaint.
                    lbSpecialEventDateList.DisplayMember = "";
                    lbSpecialEventDateList.DisplayMember = "DateInfo";
                }// if
            }// if


        }// function

        // There is two things that we have to update here.
        // a) Update the Date Range Information Display.
        // b) Update the actual data 
        private void updateDateRange(CalendarEntryModel.DateRangeModel dr)
        {
            // The binding is found by its event model; only its DateInfo text is changed here,
            // because the caller has already changed the range.
            SpecialEventDateBinding sedb = currentSchedule.findDateBinding(currentSchedule.exceptionScheduleModel.currentSpecialEvent);
            if (sedb != null)
            {
                sedb.DateInfo =  dr.ToString();
                // Make sure the list shows the new text
                if (lbSpecialEventDateList.DataSource != null)
                {
                    lbSpecialEventDateList.DisplayMember = "";
                    lbSpecialEventDateList.DisplayMember = "DateInfo";
                }// if
            }// if   

        }
        
        /// <summary>
        /// Edits the start of the first date range only; it does nothing when the current event has
        /// no ranges.
        /// </summary>
        private void doDateRangeStart(object sender, EventArgs e)
        {
            if (currentSchedule == null ||
                currentSchedule.exceptionScheduleModel == null ||
                currentSchedule.exceptionScheduleModel.currentSpecialEvent == null ||
                currentSchedule.exceptionScheduleModel.currentSpecialEvent.calendarEntry.dateRanges.Count <= 0) {
                return;
            }// if

            var dr = currentSchedule.exceptionScheduleModel.currentSpecialEvent.calendarEntry.dateRanges[0];
            dr.start = sedtpStart.Value;
             // Now lets update the Date Range info here
            updateDateRange(dr);
            
        }

        /// <summary>
        /// Edits the end of the first date range only, with the same guards as doDateRangeStart.
        /// </summary>
        private void doDateRangeEnd(object sender, EventArgs e)
        {
            if (currentSchedule == null || 
                currentSchedule.exceptionScheduleModel == null ||
                currentSchedule.exceptionScheduleModel.currentSpecialEvent == null ||
                currentSchedule.exceptionScheduleModel.currentSpecialEvent.calendarEntry.dateRanges.Count <= 0) {
                return;
            }// if

            var dr = currentSchedule.exceptionScheduleModel.currentSpecialEvent.calendarEntry.dateRanges[0];
            dr.end = sedtpEnd.Value;

            // Now lets update the Date Range info here
            updateDateRange(dr);
            
        }

        /// <summary>
        /// Selecting a date entry makes its special event current and rebinds the time value list;
        /// a null selection changes nothing.
        /// </summary>
        private void lbInDateRange_SelectedIndexChanged(object sender, EventArgs e)
        {
            SpecialEventDateBinding dr = (SpecialEventDateBinding)lbSpecialEventDateList.SelectedItem;
            if (dr != null)
            {
                currentSchedule.exceptionScheduleModel.currentSpecialEvent = ((SpecialEventDateBinding)lbSpecialEventDateList.SelectedItem).sem;
                showCurrentSpecialEvent();
            }// if

        }// lbInDateRange_SelectedIndexChanged


        /*
         *  Priority Field Validations 
         */
        private bool validateStartEndDates(string text)
        {
            bool valid = false;
            
            try
            {
                valid = (text == "NULL") || (Int32.Parse(text) >= 1 && Int32.Parse(text) <= 16);
            }
            catch (FormatException)
            {    
            }

            if (!valid)
            {
                MessageBox.Show("Valid input range is 1-16");
            }
            
            return valid;
        }
          
        //  Text box handlers for the priority text boxes
        private void DateTextBox_GotFocus(object sender, EventArgs e)
        {
            // The two priority text boxes share these focus and key handlers, which all forward to
            // the TextBoxKeyBoardHelper.
            textbox.TextBoxGotFocusHelper(sender, e);
        }

        private void DateTextBox_LostFocus(object sender, EventArgs e)
        {
            textbox.TextBoxLostFocusHelper(sender,e);
        }
        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            textbox.textBox_KeyDown(sender, e);
        } // TextBoxKeyDown


        // Text box on exception screen for event priority
        private void tbEventPriority_TextChanged(object sender, EventArgs e)
        {
            // Applies each keystroke. Empty text, non-numbers and values outside 1–16 are ignored
            // and keep the previous priority; typing "12" stores 1, then 12.
            if (currentSchedule == null  ||
                currentSchedule.exceptionScheduleModel == null ||  
                currentSchedule.exceptionScheduleModel.currentSpecialEvent == null)
            {
                return;
            }// if
          
            try
            {
                // Test to make sure is a valid Text box input
                uint tmpValue = (System.Convert.ToUInt32(tbEventPriority.Text));
            
                if ((tmpValue > ( uint) 0 ) && (tmpValue <= (uint)16))
                {
                    currentSchedule.exceptionScheduleModel.currentSpecialEvent.EventPriority = tmpValue;
                }
            }// try
            catch (FormatException){ }
            catch (OverflowException) { }

        }

        /// <summary>
        /// Same 1–16 rule for PriorityForWriting. There is no null check here: the first Text
        /// change comes from SetBindings, after currentSchedule is set.
        /// </summary>
        private void priorityForWritingTextBox_TextChanged(object sender, EventArgs e)
        {
            
            try
            {
                uint tmpValue = (System.Convert.ToUInt32(priorityForWritingTextBox.Text));

                if( ( tmpValue > (uint)0) && ( tmpValue <= (uint) 16)   )
                    currentSchedule.PriorityForWriting = tmpValue;
            }
            catch (FormatException) { }
            catch (OverflowException) { }
        }

        // writes weeklydaysnvelemnts to current schedule
        private void panelWeeklyEntries_Leave(object sender, EventArgs e)
        {
            // Copies weekly rows into the schedule whenever the panel loses focus, in addition to
            // the copy made by Write.
            weeklyScheduleProperty.writeToSchedule(currentSchedule);
        }

        private void lbSpecialEventDateList_GotFocus(object sender, EventArgs e)
        {
            // Focus on the date list makes Add create events and Remove delete whole events.
            currentItemIsStart = true;
        }

        private void seListBoxTimeValues_GotFocus(object sender, EventArgs e)
        {
            // Focus on the time value list makes Add and Remove act on single time values.
            currentItemIsStart = false;
        }

        private void EmptyEventHandler(object sender, EventArgs e)
        {

        }
        // Counts presses of the Z key and shows the count
        private void keyDown(object sender, KeyEventArgs e)
        {
            Keys key = e.KeyCode;

            if (key == Keys.Z)
            {
                counter += 1;
                MessageBox.Show(counter.ToString());
            }
        }
        #region kbdControl
        // handle keyboard navigation like the tester program does it
        private void kbHandleKeyDown(object sender, KeyEventArgs e)
        {
            // Asks sedtpDate to select the control after the sender: forward for Enter and
            // backward for any other key, counting only tab stops, including nested controls and
            // wrapping at the ends.
            sedtpDate.SelectNextControl((Control)sender, (e.KeyData == Keys.Enter), true, true, true);
        }

        #endregion 
  
        #region Base Panel

        ///<summary>
        /// Override the base class in order to perform cleanup tasks on closing
        /// the current panel.
        ///</summary>
        protected override void Dispose(bool disposing)
        {
            // Disposes the designer's components container, which holds the two BindingSources,
            // before the base form cleans up.
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }
        #endregion 

        #region Windows Form Designer generated code

        /// <summary>
        /// Designer layout. The tabs are added in the order Properties, Weekly, Exception, which
        /// the index checks in TabPage_Selected depend on. On the Exception page,
        /// lbSpecialEventDateList is added before seListBoxTimeValues, which decides what
        /// GetCurrentListBox returns.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tbProperties = new System.Windows.Forms.TabPage();
            this.label4 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.objectPropertyReferenceBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.dgObjectReferences = new System.Windows.Forms.DataGrid();
            this.dataGridTableStyle1 = new System.Windows.Forms.DataGridTableStyle();
            this.dataGridTextBoxColumn1 = new System.Windows.Forms.DataGridTextBoxColumn();
            this.dataGridTextBoxColumn2 = new System.Windows.Forms.DataGridTextBoxColumn();
            this.dataGridTextBoxColumn3 = new System.Windows.Forms.DataGridTextBoxColumn();
            this.label1 = new System.Windows.Forms.Label();
            this.priorityForWritingTextBox = new System.Windows.Forms.TextBox();
            this.outOfServiceCheckbox = new System.Windows.Forms.CheckBox();
            this.panel2 = new System.Windows.Forms.Panel();
            this.dtpEnd = new System.Windows.Forms.DateTimePicker();
            this.rbEndDate = new System.Windows.Forms.RadioButton();
            this.rbEndAlways = new System.Windows.Forms.RadioButton();
            this.panel1 = new System.Windows.Forms.Panel();
            this.dtpStart = new System.Windows.Forms.DateTimePicker();
            this.rbStartDate = new System.Windows.Forms.RadioButton();
            this.rbStartAlways = new System.Windows.Forms.RadioButton();
            this.tbWeekly = new System.Windows.Forms.TabPage();
            this.label15 = new System.Windows.Forms.Label();
            this.label14 = new System.Windows.Forms.Label();
            this.label13 = new System.Windows.Forms.Label();
            this.label12 = new System.Windows.Forms.Label();
            this.label11 = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.panelWeeklyEntries = new System.Windows.Forms.Panel();
            this.tbException = new System.Windows.Forms.TabPage();
            this.labelPriority = new System.Windows.Forms.Label();
            this.tbEventPriority = new System.Windows.Forms.TextBox();
            this.lbSpecialEventDateList = new System.Windows.Forms.ListBox();
            this.sePanelDateRange = new System.Windows.Forms.Panel();
            this.sedtpEnd = new System.Windows.Forms.DateTimePicker();
            this.sedtpStart = new System.Windows.Forms.DateTimePicker();
            this.label7 = new System.Windows.Forms.Label();
            this.seListBoxTimeValues = new System.Windows.Forms.ListBox();
            this.seDatePanel = new System.Windows.Forms.Panel();
            this.sedtpDate = new System.Windows.Forms.DateTimePicker();
            this.label6 = new System.Windows.Forms.Label();
            this.dateRangeBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.buttonClose = new System.Windows.Forms.Button();
            this.btnAdd = new System.Windows.Forms.Button();
            this.btnRemove = new System.Windows.Forms.Button();
            this.btnEdit = new System.Windows.Forms.Button();
            this.btnWrite = new System.Windows.Forms.Button();
            this.dataGridTextBoxColumn4 = new System.Windows.Forms.DataGridTextBoxColumn();
            this.tabControl1.SuspendLayout();
            this.tbProperties.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.objectPropertyReferenceBindingSource)).BeginInit();
            this.panel2.SuspendLayout();
            this.panel1.SuspendLayout();
            this.tbWeekly.SuspendLayout();
            this.tbException.SuspendLayout();
            this.sePanelDateRange.SuspendLayout();
            this.seDatePanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dateRangeBindingSource)).BeginInit();
            this.SuspendLayout();
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tbProperties);
            this.tabControl1.Controls.Add(this.tbWeekly);
            this.tabControl1.Controls.Add(this.tbException);
            this.tabControl1.Location = new System.Drawing.Point(1, 2);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(478, 236);
            this.tabControl1.TabIndex = 0;
            this.tabControl1.SelectedIndexChanged += new System.EventHandler(this.TabPage_Selected);
            // 
            // tbProperties
            // 
            this.tbProperties.Controls.Add(this.label4);
            this.tbProperties.Controls.Add(this.label3);
            this.tbProperties.Controls.Add(this.label2);
            this.tbProperties.Controls.Add(this.dgObjectReferences);
            this.tbProperties.Controls.Add(this.label1);
            this.tbProperties.Controls.Add(this.priorityForWritingTextBox);
            this.tbProperties.Controls.Add(this.outOfServiceCheckbox);
            this.tbProperties.Controls.Add(this.panel2);
            this.tbProperties.Controls.Add(this.panel1);
            this.tbProperties.Location = new System.Drawing.Point(4, 22);
            this.tbProperties.Name = "tbProperties";
            this.tbProperties.Size = new System.Drawing.Size(470, 210);
            this.tbProperties.Text = "Properties";
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(10, 80);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(120, 18);
            this.label4.Text = "Object References";
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(160, 0);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(140, 18);
            this.label3.Text = "Validity end date";
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(3, 3);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(140, 18);
            this.label2.Text = "Validity start date";
            // 
            // objectPropertyReferenceBindingSource
            // 
            this.objectPropertyReferenceBindingSource.DataSource = typeof(ObjectPropertyReference);
            // 
            // dgObjectReferences
            // 
            this.dgObjectReferences.BackgroundColor = System.Drawing.Color.FromArgb(128, 128, 128);
            this.dgObjectReferences.DataSource = this.objectPropertyReferenceBindingSource;
            this.dgObjectReferences.Location = new System.Drawing.Point(0, 100);
            this.dgObjectReferences.Name = "dgObjectReferences";
            this.dgObjectReferences.RowHeadersVisible = false;
            this.dgObjectReferences.Size = new System.Drawing.Size(468, 72);
            this.dgObjectReferences.TabIndex = 8;
            this.dgObjectReferences.TableStyles.Add(this.dataGridTableStyle1);
            // 
            // dataGridTableStyle1
            // 
            this.dataGridTableStyle1.GridColumnStyles.Add(this.dataGridTextBoxColumn1);
            this.dataGridTableStyle1.GridColumnStyles.Add(this.dataGridTextBoxColumn2);
            this.dataGridTableStyle1.GridColumnStyles.Add(this.dataGridTextBoxColumn3);
            this.dataGridTableStyle1.GridColumnStyles.Add(this.dataGridTextBoxColumn4);
            // 
            // dataGridTextBoxColumn1
            // 
            this.dataGridTextBoxColumn1.Format = "";
            this.dataGridTextBoxColumn1.FormatInfo = null;
            this.dataGridTextBoxColumn1.HeaderText = "Property";
            this.dataGridTextBoxColumn1.MappingName = "Property";
            this.dataGridTextBoxColumn1.Width = 120;
            // 
            // dataGridTextBoxColumn2
            // 
            this.dataGridTextBoxColumn2.Format = "";
            this.dataGridTextBoxColumn2.FormatInfo = null;
            this.dataGridTextBoxColumn2.HeaderText = "Instance";
            this.dataGridTextBoxColumn2.MappingName = "Instance";
            this.dataGridTextBoxColumn2.Width = 80;
            // 
            // dataGridTextBoxColumn3
            // 
            this.dataGridTextBoxColumn3.Format = "";
            this.dataGridTextBoxColumn3.FormatInfo = null;
            this.dataGridTextBoxColumn3.HeaderText = "Type";
            this.dataGridTextBoxColumn3.MappingName = "Type";
            this.dataGridTextBoxColumn3.Width = 100;
            // 
            // dataGridTextBoxColumn4
            // 
            this.dataGridTextBoxColumn4.Format = "";
            this.dataGridTextBoxColumn4.FormatInfo = null;
            this.dataGridTextBoxColumn4.HeaderText = "ObjectName";
            this.dataGridTextBoxColumn4.MappingName = "ObjectName";
            this.dataGridTextBoxColumn4.Width = 150;
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(320, 50);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(90, 18);
            this.label1.Text = "Priority for writing";
            // 
            // priorityForWritingTextBox
            // 
            this.priorityForWritingTextBox.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular);
            this.priorityForWritingTextBox.Location = new System.Drawing.Point(412, 48);
            this.priorityForWritingTextBox.Name = "priorityForWritingTextBox";
            this.priorityForWritingTextBox.Size = new System.Drawing.Size(56, 21);
            this.priorityForWritingTextBox.TabIndex = 3;
            this.priorityForWritingTextBox.TextChanged += new System.EventHandler(this.priorityForWritingTextBox_TextChanged);
            this.priorityForWritingTextBox.GotFocus += new System.EventHandler(this.DateTextBox_GotFocus);
            this.priorityForWritingTextBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.TextBox_KeyDown);
            this.priorityForWritingTextBox.LostFocus += new System.EventHandler(this.DateTextBox_LostFocus);
            // 
            // outOfServiceCheckbox
            // 
            this.outOfServiceCheckbox.Location = new System.Drawing.Point(320, 23);
            this.outOfServiceCheckbox.Name = "outOfServiceCheckbox";
            this.outOfServiceCheckbox.Size = new System.Drawing.Size(120, 18);
            this.outOfServiceCheckbox.TabIndex = 2;
            this.outOfServiceCheckbox.Text = "Out of service";
            this.outOfServiceCheckbox.Click += new System.EventHandler(this.SwitchToCalendar);
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.dtpEnd);
            this.panel2.Controls.Add(this.rbEndDate);
            this.panel2.Controls.Add(this.rbEndAlways);
            this.panel2.Location = new System.Drawing.Point(160, 22);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(150, 52);
            // 
            // dtpEnd
            // 
            this.dtpEnd.CustomFormat = "";
            this.dtpEnd.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular);
            this.dtpEnd.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.dtpEnd.Location = new System.Drawing.Point(23, 25);
            this.dtpEnd.Name = "dtpEnd";
            this.dtpEnd.Size = new System.Drawing.Size(120, 22);
            this.dtpEnd.TabIndex = 10;
            this.dtpEnd.ValueChanged += new System.EventHandler(this.dtpEnd_ValueChanged);
            // 
            // rbEndDate
            // 
            this.rbEndDate.Location = new System.Drawing.Point(3, 24);
            this.rbEndDate.Name = "rbEndDate";
            this.rbEndDate.Size = new System.Drawing.Size(27, 18);
            this.rbEndDate.TabIndex = 11;
            // 
            // rbEndAlways
            // 
            this.rbEndAlways.Location = new System.Drawing.Point(3, 1);
            this.rbEndAlways.Name = "rbEndAlways";
            this.rbEndAlways.Size = new System.Drawing.Size(70, 18);
            this.rbEndAlways.TabIndex = 9;
            this.rbEndAlways.Text = "Always";
            this.rbEndAlways.CheckedChanged += new System.EventHandler(this.rbEndAlways_CheckedChanged);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.dtpStart);
            this.panel1.Controls.Add(this.rbStartDate);
            this.panel1.Controls.Add(this.rbStartAlways);
            this.panel1.Location = new System.Drawing.Point(3, 23);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(150, 52);
            // 
            // dtpStart
            // 
            this.dtpStart.CustomFormat = "";
            this.dtpStart.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular);
            this.dtpStart.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.dtpStart.Location = new System.Drawing.Point(20, 27);
            this.dtpStart.Name = "dtpStart";
            this.dtpStart.Size = new System.Drawing.Size(128, 22);
            this.dtpStart.TabIndex = 7;
            this.dtpStart.ValueChanged += new System.EventHandler(this.dtpStart_ValueChanged);
            // 
            // rbStartDate
            // 
            this.rbStartDate.Location = new System.Drawing.Point(0, 22);
            this.rbStartDate.Name = "rbStartDate";
            this.rbStartDate.Size = new System.Drawing.Size(27, 18);
            this.rbStartDate.TabIndex = 6;
            // 
            // rbStartAlways
            // 
            this.rbStartAlways.Location = new System.Drawing.Point(0, 4);
            this.rbStartAlways.Name = "rbStartAlways";
            this.rbStartAlways.Size = new System.Drawing.Size(70, 18);
            this.rbStartAlways.TabIndex = 8;
            this.rbStartAlways.Text = "Always";
            this.rbStartAlways.CheckedChanged += new System.EventHandler(this.rbStartAlways_CheckedChanged);
            // 
            // tbWeekly
            // 
            this.tbWeekly.Controls.Add(this.label15);
            this.tbWeekly.Controls.Add(this.label14);
            this.tbWeekly.Controls.Add(this.label13);
            this.tbWeekly.Controls.Add(this.label12);
            this.tbWeekly.Controls.Add(this.label11);
            this.tbWeekly.Controls.Add(this.label10);
            this.tbWeekly.Controls.Add(this.label9);
            this.tbWeekly.Controls.Add(this.label8);
            this.tbWeekly.Controls.Add(this.label5);
            this.tbWeekly.Controls.Add(this.panelWeeklyEntries);
            this.tbWeekly.Location = new System.Drawing.Point(4, 22);
            this.tbWeekly.Name = "tbWeekly";
            this.tbWeekly.Size = new System.Drawing.Size(470, 210);
            this.tbWeekly.Text = "Weekly";
            // 
            // label15
            // 
            this.label15.Location = new System.Drawing.Point(60, 3);
            this.label15.Name = "label15";
            this.label15.Size = new System.Drawing.Size(56, 17);
            this.label15.Text = "Value";
            // 
            // label14
            // 
            this.label14.Location = new System.Drawing.Point(4, 3);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(52, 17);
            this.label14.Text = "Time";
            // 
            // label13
            // 
            this.label13.Location = new System.Drawing.Point(216, 3);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(16, 17);
            this.label13.Text = "S";
            // 
            // label12
            // 
            this.label12.Location = new System.Drawing.Point(200, 3);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(16, 17);
            this.label12.Text = "S";
            // 
            // label11
            // 
            this.label11.Location = new System.Drawing.Point(184, 3);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(16, 17);
            this.label11.Text = "F";
            // 
            // label10
            // 
            this.label10.Location = new System.Drawing.Point(168, 3);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(16, 17);
            this.label10.Text = "T";
            // 
            // label9
            // 
            this.label9.Location = new System.Drawing.Point(152, 3);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(16, 17);
            this.label9.Text = "W";
            // 
            // label8
            // 
            this.label8.Location = new System.Drawing.Point(136, 3);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(16, 17);
            this.label8.Text = "T";
            // 
            // label5
            // 
            this.label5.Location = new System.Drawing.Point(120, 3);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(16, 17);
            this.label5.Text = "M";
            // 
            // panelWeeklyEntries
            // 
            this.panelWeeklyEntries.AutoScroll = true;
            this.panelWeeklyEntries.Location = new System.Drawing.Point(4, 25);
            this.panelWeeklyEntries.Name = "panelWeeklyEntries";
            this.panelWeeklyEntries.Size = new System.Drawing.Size(462, 180);
            // 
            // tbException
            // 
            this.tbException.Controls.Add(this.labelPriority);
            this.tbException.Controls.Add(this.tbEventPriority);
            this.tbException.Controls.Add(this.lbSpecialEventDateList);
            this.tbException.Controls.Add(this.sePanelDateRange);
            this.tbException.Controls.Add(this.seListBoxTimeValues);
            this.tbException.Controls.Add(this.seDatePanel);
            this.tbException.Location = new System.Drawing.Point(4, 22);
            this.tbException.Name = "tbException";
            this.tbException.Size = new System.Drawing.Size(470, 210);
            this.tbException.Text = "Exception";
            // 
            // labelPriority
            // 
            this.labelPriority.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular);
            this.labelPriority.Location = new System.Drawing.Point(18, 5);
            this.labelPriority.Name = "labelPriority";
            this.labelPriority.Size = new System.Drawing.Size(80, 20);
            this.labelPriority.Text = "EventPriority";
            // 
            // tbEventPriority
            // 
            this.tbEventPriority.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular);
            this.tbEventPriority.Location = new System.Drawing.Point(100, 3);
            this.tbEventPriority.Name = "tbEventPriority";
            this.tbEventPriority.Size = new System.Drawing.Size(30, 21);
            this.tbEventPriority.TabIndex = 7;
            this.tbEventPriority.TextChanged += new System.EventHandler(this.tbEventPriority_TextChanged);
            this.tbEventPriority.GotFocus += new System.EventHandler(this.DateTextBox_GotFocus);
            this.tbEventPriority.KeyDown += new System.Windows.Forms.KeyEventHandler(this.TextBox_KeyDown);
            this.tbEventPriority.LostFocus += new System.EventHandler(this.DateTextBox_LostFocus);
            // 
            // lbSpecialEventDateList
            // 
            this.lbSpecialEventDateList.Location = new System.Drawing.Point(4, 56);
            this.lbSpecialEventDateList.Name = "lbSpecialEventDateList";
            this.lbSpecialEventDateList.Size = new System.Drawing.Size(120, 140);
            this.lbSpecialEventDateList.TabIndex = 5;
            this.lbSpecialEventDateList.SelectedIndexChanged += new System.EventHandler(this.lbInDateRange_SelectedIndexChanged);
            this.lbSpecialEventDateList.GotFocus += new System.EventHandler(this.lbSpecialEventDateList_GotFocus);
            // 
            // sePanelDateRange
            // 
            this.sePanelDateRange.Controls.Add(this.sedtpEnd);
            this.sePanelDateRange.Controls.Add(this.sedtpStart);
            this.sePanelDateRange.Controls.Add(this.label7);
            this.sePanelDateRange.Location = new System.Drawing.Point(272, 0);
            this.sePanelDateRange.Name = "sePanelDateRange";
            this.sePanelDateRange.Size = new System.Drawing.Size(196, 56);
            // 
            // sedtpEnd
            // 
            this.sedtpEnd.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular);
            this.sedtpEnd.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.sedtpEnd.Location = new System.Drawing.Point(90, 30);
            this.sedtpEnd.Name = "sedtpEnd";
            this.sedtpEnd.Size = new System.Drawing.Size(100, 22);
            this.sedtpEnd.TabIndex = 8;
            this.sedtpEnd.ValueChanged += new System.EventHandler(this.doDateRangeEnd);
            // 
            // sedtpStart
            // 
            this.sedtpStart.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular);
            this.sedtpStart.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.sedtpStart.Location = new System.Drawing.Point(90, 5);
            this.sedtpStart.Name = "sedtpStart";
            this.sedtpStart.Size = new System.Drawing.Size(100, 22);
            this.sedtpStart.TabIndex = 4;
            this.sedtpStart.ValueChanged += new System.EventHandler(this.doDateRangeStart);
            // 
            // label7
            // 
            this.label7.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular);
            this.label7.Location = new System.Drawing.Point(7, 5);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(80, 22);
            this.label7.Text = "DateRange";
            this.label7.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // seListBoxTimeValues
            // 
            this.seListBoxTimeValues.Location = new System.Drawing.Point(130, 56);
            this.seListBoxTimeValues.Name = "seListBoxTimeValues";
            this.seListBoxTimeValues.Size = new System.Drawing.Size(136, 140);
            this.seListBoxTimeValues.TabIndex = 3;
            this.seListBoxTimeValues.GotFocus += new System.EventHandler(this.seListBoxTimeValues_GotFocus);
            // 
            // seDatePanel
            // 
            this.seDatePanel.Controls.Add(this.sedtpDate);
            this.seDatePanel.Controls.Add(this.label6);
            this.seDatePanel.Location = new System.Drawing.Point(24, 26);
            this.seDatePanel.Name = "seDatePanel";
            this.seDatePanel.Size = new System.Drawing.Size(160, 30);
            // 
            // sedtpDate
            // 
            this.sedtpDate.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular);
            this.sedtpDate.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.sedtpDate.Location = new System.Drawing.Point(50, 6);
            this.sedtpDate.Name = "sedtpDate";
            this.sedtpDate.Size = new System.Drawing.Size(100, 22);
            this.sedtpDate.TabIndex = 1;
            this.sedtpDate.ValueChanged += new System.EventHandler(this.sedtpDate_ValueChanged);
            this.sedtpDate.KeyDown += new System.Windows.Forms.KeyEventHandler(this.kbHandleKeyDown);
            // 
            // label6
            // 
            this.label6.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular);
            this.label6.Location = new System.Drawing.Point(3, 6);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(44, 22);
            this.label6.Text = "Date";
            this.label6.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // dateRangeBindingSource
            // 
            this.dateRangeBindingSource.DataSource = typeof(DateRange);
            // 
            // buttonClose
            // 
            this.buttonClose.Location = new System.Drawing.Point(403, 244);
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.Size = new System.Drawing.Size(72, 24);
            this.buttonClose.TabIndex = 1;
            this.buttonClose.Text = "Close";
            this.buttonClose.Click += new System.EventHandler(this.CloseButton_Clicked);
            // 
            // btnAdd
            // 
            this.btnAdd.Location = new System.Drawing.Point(5, 244);
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Size = new System.Drawing.Size(72, 24);
            this.btnAdd.TabIndex = 2;
            this.btnAdd.Text = "Add";
            this.btnAdd.Click += new System.EventHandler(this.AddButtonHandler);
            // 
            // btnRemove
            // 
            this.btnRemove.Location = new System.Drawing.Point(82, 245);
            this.btnRemove.Name = "btnRemove";
            this.btnRemove.Size = new System.Drawing.Size(72, 24);
            this.btnRemove.TabIndex = 3;
            this.btnRemove.Text = "Remove";
            this.btnRemove.Click += new System.EventHandler(this.RemoveButtonHandler);
            // 
            // btnEdit
            // 
            this.btnEdit.Location = new System.Drawing.Point(159, 244);
            this.btnEdit.Name = "btnEdit";
            this.btnEdit.Size = new System.Drawing.Size(72, 24);
            this.btnEdit.TabIndex = 4;
            this.btnEdit.Text = "Edit";
            this.btnEdit.Click += new System.EventHandler(this.EditButtonHandler);
            // 
            // btnWrite
            // 
            this.btnWrite.Location = new System.Drawing.Point(236, 245);
            this.btnWrite.Name = "btnWrite";
            this.btnWrite.Size = new System.Drawing.Size(72, 24);
            this.btnWrite.TabIndex = 5;
            this.btnWrite.Text = "Write";
            this.btnWrite.Click += new System.EventHandler(this.WriteButtonHandler);
            // 
            // ScheduleProperties
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(480, 272);
            this.Controls.Add(this.btnWrite);
            this.Controls.Add(this.btnEdit);
            this.Controls.Add(this.btnRemove);
            this.Controls.Add(this.btnAdd);
            this.Controls.Add(this.buttonClose);
            this.Controls.Add(this.tabControl1);
            this.Name = "ScheduleProperties";
            this.Text = "ScheduleProperties";
            this.tabControl1.ResumeLayout(false);
            this.tbProperties.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.objectPropertyReferenceBindingSource)).EndInit();
            this.panel2.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.tbWeekly.ResumeLayout(false);
            this.tbException.ResumeLayout(false);
            this.sePanelDateRange.ResumeLayout(false);
            this.seDatePanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dateRangeBindingSource)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        /// <summary>
        /// Created in InitializeComponent and disposed in Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tbProperties;
        private System.Windows.Forms.DateTimePicker dtpEnd;
        private System.Windows.Forms.RadioButton rbEndDate;
        private System.Windows.Forms.RadioButton rbEndAlways;
        private System.Windows.Forms.DateTimePicker dtpStart;
        private System.Windows.Forms.RadioButton rbStartDate;
        private System.Windows.Forms.RadioButton rbStartAlways;
        private System.Windows.Forms.Button buttonClose;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Button btnAdd;
        private System.Windows.Forms.Button btnRemove;
        private System.Windows.Forms.Button btnEdit;
        private System.Windows.Forms.Button btnWrite;
        private System.Windows.Forms.CheckBox outOfServiceCheckbox;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox priorityForWritingTextBox;
        /// <summary>
        /// Design-time source for the grid; SetBindings replaces the grid's DataSource with the
        /// schedule's reference list.
        /// </summary>
        private System.Windows.Forms.BindingSource objectPropertyReferenceBindingSource;
        private System.Windows.Forms.DataGrid dgObjectReferences;
        private System.Windows.Forms.BindingSource dateRangeBindingSource;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TabPage tbException;
        private System.Windows.Forms.DateTimePicker sedtpDate;
        private System.Windows.Forms.Panel seDatePanel;
        private System.Windows.Forms.Label label6;
        /// <summary>
        /// Rebound by showCurrentSpecialEvent to the current special event's timeValues.
        /// </summary>
        private System.Windows.Forms.ListBox seListBoxTimeValues;
        private System.Windows.Forms.Panel sePanelDateRange;
        private System.Windows.Forms.DateTimePicker sedtpEnd;
        private System.Windows.Forms.DateTimePicker sedtpStart;
        private System.Windows.Forms.Label label7;
        /// <summary>
        /// Bound by SetBindings to currentSchedule.Dates, showing each binding's DateInfo.
        /// </summary>
        private System.Windows.Forms.ListBox lbSpecialEventDateList;
        private System.Windows.Forms.TextBox tbEventPriority;
        private System.Windows.Forms.Label labelPriority;
        private System.Windows.Forms.TabPage tbWeekly;
        /// <summary>
        /// Passed to weeklyScheduleProperty in the constructor, which places the weekly rows inside
        /// it.
        /// </summary>
        private System.Windows.Forms.Panel panelWeeklyEntries;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label15;
        private System.Windows.Forms.Label label14;
        private System.Windows.Forms.DataGridTableStyle dataGridTableStyle1;
        private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumn1;
        private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumn2;
        private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumn3;
        private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumn4;
    }
}
