/*
 * Models BACnet schedule special events in two parallel forms and copies edits back into the
 * wrapped BACnetSpecialEvent objects. SpecialEvent, Period, CalendarEntry and DateRange hold plain
 * DateTime lists. SpecialEventModel, CalendarEntryModel and DateRangeModel wrap BACnet objects and
 * read or write through them. Each update() method clears the wrapped event's time values, refills
 * them in list order from its TimeValue list, and then rewrites its calendar entries.
 * ExceptionScheduleModel holds a list of SpecialEventModel instances plus a separately set current
 * one.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO.BACnet;

namespace Peldevio.ApplicationFramework.CustomerExtensions.BACnetSchedule.BACnetScheduleControlCF
{
	public class SpecialEvent
	{
		public SpecialEvent()
		{
            // Both lists exist from construction, but bacnetSpecialEvent stays null until it is
            // assigned, so update() cannot run before then.
            timeValues = new BindingList<TimeValue>();
            Period = new Period();
        }
        // time values for this event
        private BindingList<TimeValue> et;
        public BindingList<TimeValue> timeValues { set { et = value; } get { return et; } }
        // The period of special event
        // Either date, dateRange or weekNDay
        private Period eu;
        public Period Period { set { eu = value; } get { return eu; } }        
        
        private BACnetSpecialEvent ev;
        public BACnetSpecialEvent bacnetSpecialEvent { get { return ev; }
                                                      set { ev = value; } }

        // Bacnet
        public BacnetweekNDay weekNDay;

        // Priority of the event
        public uint eventPriority;

        /// <summary>
        /// Precondition: bacnetSpecialEvent and its timeValues and calendarEntry.Entries must be
        /// non-null. Clearing both lists before refilling them means that calling update twice
        /// gives the same result rather than duplicate entries.
        /// </summary>
        public void update() { 
            // Add all timevalues into the special event
            bacnetSpecialEvent.timeValues.Clear();
            foreach(TimeValue t in timeValues){
                bacnetSpecialEvent.timeValues.Add(t.bacnetTimeValue);
            }

            // Add the period in the special event
            bacnetSpecialEvent.calendarEntry.Entries.Clear();

            // Dates are first collected in this local entry and then copied into the special
            // event's own list.
            BACnetCalendarEntry entry = new BACnetCalendarEntry();
            entry.Entries = new List<object>();
            // Only the first date or first date range is written; later list items are not sent,
            // and a weekNDay period adds nothing.
            CalendarEntry.Type type = Period.entry.type;

            switch (type) {
                case CalendarEntry.Type.date:
                    if (Period.entry.dates.Count > 0)
                    {
                        DateTime t = Period.entry.dates[0];
                        // BACnet stores the year as an offset from 1900, so 2024 becomes 124. The
                        // byte cast keeps only the low eight bits, so years outside 1900–2155 do
                        // not come back as the same year.
                        BacnetDate date = new BacnetDate((byte)(t.Year - 1900), (byte)t.Month, (byte)t.Day);
                        entry.Entries.Add(date);
                    }
                    
                break;
                case CalendarEntry.Type.dateRange :
                    if (Period.entry.dateRanges.Count > 0)
                    {
                        DateRange t = Period.entry.dateRanges[0];
                        BacnetDate start = new BacnetDate((byte)(t.start.Year - 1900), (byte)t.start.Month, (byte)t.start.Day);
                        BacnetDate end = new BacnetDate((byte)(t.end.Year - 1900), (byte)t.end.Month, (byte)t.end.Day);
                        // Start and end are converted the same way, and their order is not
                        // checked.
                        entry.Entries.Add(new BacnetDateRange(start, end));
                    }
                    
                break;    
                case CalendarEntry.Type.weekNDay :
                    break;
            }

            // Nothing is added when no date or range was found, so the special event then
            // carries an empty list.
            foreach (object o in entry.Entries)
                bacnetSpecialEvent.calendarEntry.Entries.Add(o);
        }
    }

    /// <summary>
    /// update() reads only entry; calendarReference is carried along but not written by it.
    /// </summary>
    public class Period
    {
        private CalendarEntry ew;
        public CalendarEntry entry { set { ew = value; } get { return ew; } }
        private BacnetObjectId ex;
        public BacnetObjectId calendarReference { set { ex = value; } get { return ex; } }

        public Period() { entry = new CalendarEntry(); }
    }

    public class DateRange
    {
        private DateTime ey;
        public DateTime start { get { return ey; }
                               set { ey = value; } }

        private DateTime ez;
        public DateTime end   { get { return ez; } 
                               set { ez = value; } }
    }
    /// <summary>
    /// type decides which list SpecialEvent.update reads. Both lists always exist, and the one that
    /// does not match type is ignored.
    /// </summary>
    public class CalendarEntry{
        
        // The type of this entry
        private Type fa;
        public Type type { set { fa = value; } get { return fa; } }
        
        // Lists of dates or date/time ranges
        public BindingList<DateTime> dates;

        public BindingList<DateRange> dateRanges;

        public enum Type
        {
            date ,
            dateRange ,
            weekNDay
        }

        public CalendarEntry()
        {
            dates = new BindingList<DateTime>();
            dateRanges = new BindingList<DateRange>();
        }
    }
	public class SpecialEventModel
	{   
        // Bacnet class for interfacing with the server

        public BACnetSpecialEvent bacnetSpecialEvent;

        /// <summary>
        /// The time values and calendar model start empty rather than being filled from se. Calling
        /// update() before timeValues is filled therefore empties se's time values.
        /// </summary>
        public SpecialEventModel(BACnetSpecialEvent se){
           bacnetSpecialEvent = se;

                calendarEntry = new CalendarEntryModel();
                timeValues = new BindingList<TimeValue>();
        }

        public BACnetSpecialEvent specialEvent { get { return bacnetSpecialEvent; }
                                                set { bacnetSpecialEvent = value; } }

        // The priority of this BACnetSpecialEvent
        // returns 16 if no priority, else returns the priority level
        public uint EventPriority
        {
            get {
                // An unsigned tag is cast directly. A real value goes through Convert.ToUInt32,
                // which rounds to the nearest integer, so 3.6 gives 4. Any other tag, including no
                // priority, yields 16.
                BacnetApplicationTags tag = bacnetSpecialEvent.Priority.Tag;
                uint priority = 16;
                
                // Determine if the object has the desired properties
                if(tag == BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT){
                    priority = (uint)bacnetSpecialEvent.Priority.Value;
                }
                else if(tag == BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL){
                    priority = Convert.ToUInt32(bacnetSpecialEvent.Priority.Value);
                }
            return priority;
            }
            set{
                // Values outside 1–16 are silently ignored and leave the stored priority
                // unchanged.
                if (value >= 1 && value <= 16)
                bacnetSpecialEvent.Priority = new BacnetValue(value);
            }
        }

        // The calendar entry for this special event
        private CalendarEntryModel fb;
        public CalendarEntryModel calendarEntry { set { fb = value; } get { return fb; } }

        private BacnetObjectId fc;
        public BacnetObjectId calendarReference {set { fc = value; } get { return fc; } }

        // time values for this event
        private BindingList<TimeValue> fd;
        public BindingList<TimeValue> timeValues { set { fd = value; } get { return fd; } }

        /// <summary>
        /// Time values are replaced as in SpecialEvent.update. Calendar entries change only for
        /// DATERANGE with at least one range, and then the list holds just the first range. DATE
        /// and WEEKNDAY leave the event's entries as they were.
        /// </summary>
        public void update()
        {
            // Add all timevalues into the special event
            bacnetSpecialEvent.timeValues.Clear();
            foreach(TimeValue t in timeValues){
                bacnetSpecialEvent.timeValues.Add(t.bacnetTimeValue);
            }

            CalendarEntryModel.Type type = calendarEntry.EntryType;
            switch(type)
            {
                case CalendarEntryModel.Type.DATERANGE:
                if(calendarEntry.dateRanges.Count > 0){
                    // Clear the current list entries currently in the calender entry
                    bacnetSpecialEvent.calendarEntry.Entries.Clear();
                    
                    CalendarEntryModel.DateRangeModel firstDateRange = calendarEntry.dateRanges[0];
                    // The wrapped range is added, so any edits made through DateRangeModel.start
                    // and end are what gets written.
                    bacnetSpecialEvent.calendarEntry.Entries.Add(firstDateRange.dateRange);
                }
                break;
                case CalendarEntryModel.Type.DATE:
                case CalendarEntryModel.Type.WEEKNDAY:
                    break;
            }
        }
    }

    public class CalendarEntryModel
    {
  
        // Holds a date entry or an entry of date ranges
        private BACnetCalendarEntry fe;
        public BACnetCalendarEntry Entry
        {
            get { return fe; }
            set {
                // Entries are scanned in order, and each date range is appended to dateRanges,
                // which is not cleared first; assigning Entry again appends the ranges again. The
                // first BacnetDate ends the scan and sets DATE. For [range A, date D, range B],
                // dateRanges gets A, the type is DATE, and B is never read.
                this.fe = value;

                object dateEntry = null;
                foreach(object o in fe.Entries){
                    if(o is BacnetDateRange){
                        EntryType = Type.DATERANGE;
                        DateRangeModel range = new DateRangeModel((BacnetDateRange)o);
                        dateRanges.Add(range);
                    }
                    else if(o is BacnetDate){
                        EntryType = Type.DATE;
                        dateEntry = o;
                        break;
                    }
                }
                if (dateEntry != null)
                {
                    BacnetDate date = (BacnetDate)dateEntry;
                    // This goes through the Date setter, which clears fe.Entries and puts back
                    // only this date. The example above therefore rewrites the assigned object's
                    // list to just [D].
                    Date = date.toDateTime();
                }
            }
        }

        public enum Type
        {
            DATE,
            DATERANGE,
            WEEKNDAY,

            // Other names the schedule properties dialog uses for the same values.
            Date = DATE,
            DateRange = DATERANGE
        }
        public CalendarEntryModel(Type type)
        {
            dateRanges = new BindingList<DateRangeModel>();
            EntryType = type;
        }
        /// <summary>
        /// EntryType defaults to DATE and fe stays null, so Date's getter and setter throw until
        /// Entry is assigned.
        /// </summary>
        public CalendarEntryModel()
        {
            dateRanges = new BindingList<DateRangeModel>();
        }
        private Type ff;
        // set this equal to the type of the entry 
        // either DATE , DATERANGE , WEEKNDAY
        public Type EntryType { get { return ff; } set { ff = value; } }

        // get the date of the calendar Entry
        // show the first date in the Entries list
        public DateTime Date
        {
            get {                    
                // Only the first entry is read, and it is cast to BacnetDate, so a non-date first
                // entry throws. A non-DATE type or an empty list returns the current time, which
                // callers cannot tell apart from a real date.
                if (EntryType == Type.DATE) {
                    if (fe.Entries != null)
                    {
                        if (fe.Entries.Count > 0)
                        {
                            BacnetDate date = (BacnetDate)fe.Entries[0];
                            return date.toDateTime();
                        }
                    }
                }
                return DateTime.Now; // Empty Date
            }
            set {
                // Any list content is replaced by a single date, with the same 1900 year offset,
                // and the type is forced to DATE. dateRanges is left untouched.
                if(fe.Entries == null){
                    fe.Entries = new List<object>();
                }
                fe.Entries.Clear();
                BacnetDate bdate = new BacnetDate((byte)(value.Year-1900), (byte)value.Month, (byte)value.Day);                                                                      
                fe.Entries.Add(bdate);
                EntryType = Type.DATE;
            }
        }
        private BindingList<DateRangeModel> fg;
        public BindingList<DateRangeModel> dateRanges { set { fg = value; } get { return fg; } }
        
        /// <summary>
        /// Presents a BacnetDateRange as DateTime start and end values. Reads use toDateTime, and
        /// writes build a new BacnetDate with the 1900 year offset.
        /// </summary>
        public class DateRangeModel
        {
            // orignal BACnetDateRange
            private BacnetDateRange fh;
            public BacnetDateRange dateRange
            {
                get { return fh; }
                set { fh = value; }
            }
            public DateRangeModel(BacnetDateRange range)
            {
                dateRange = range;
            }
            public DateTime start
            {
                get { return dateRange.startDate.toDateTime(); }
                set {
                    BacnetDate date = new BacnetDate((byte)(value.Year-1900), (byte)value.Month,(byte)value.Day);
                    fh.startDate = date;
                }
            }
            public DateTime end
            {
                get { return dateRange.endDate.toDateTime(); }
                set
                {
                    BacnetDate date = new BacnetDate((byte)(value.Year-1900), (byte)value.Month, (byte)value.Day);
                    fh.endDate = date;
                }
            }
            public override string ToString()
            {
                // Both dates use the current culture's short date format, joined by " - ".
                return start.ToShortDateString() + " - " + end.ToShortDateString();
            }
        }
    }
    /// <summary>
    /// currentSpecialEvent is set on its own; nothing requires it to be one of the items in
    /// specialEvents.
    /// </summary>
    public class ExceptionScheduleModel
    {
        public ExceptionScheduleModel()
        {
            specialEvents = new BindingList<SpecialEventModel>();
        }

        // list of BacnetSpecialEvents in this object
        private BindingList<SpecialEventModel> fi;
        public BindingList<SpecialEventModel> specialEvents
        {
            set { fi = value; }
            get { return fi; }
        }
        
        private SpecialEventModel fj;
        public SpecialEventModel currentSpecialEvent { set { fj = value; }
                                                    get { return fj; }
                                                }
    }
}
