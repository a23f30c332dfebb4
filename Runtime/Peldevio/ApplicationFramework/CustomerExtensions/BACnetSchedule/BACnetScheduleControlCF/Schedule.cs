/*
 * Holds the editable state of one BACnet schedule object: seven weekday entries, the referenced
 * object properties, exception time entries, validity dates, write priority, out-of-service flag
 * and the bindings between special events and their date text. The constructor builds every
 * collection and sets all defaults, so a new instance is ready for use without further setup. The
 * collections are BindingList instances, which raise change notifications when items are added or
 * removed. Special-event date text is looked up by passing the event model to findDateBinding,
 * which searches Dates.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO.BACnet;

namespace Peldevio.ApplicationFramework.CustomerExtensions.BACnetSchedule.BACnetScheduleControlCF
{
    public class Schedule
    {

        public BindingList<ObjectPropertyReference> bindingListObjectPropertyReferences
        {
            get { return this.bindingListObjectPropertyReferences_ ; }
            set { this.bindingListObjectPropertyReferences_ = value; }
        }

        public BindingList<TimeValue> exceptionTimeEntries
        {
            get { return this.exceptionTimeEntries_; }
            set { this.exceptionTimeEntries_ = value; }
        }


        public BacnetApplicationTags ObjectReferenceDataType
        {
            get { return this.objectReferenceDataType_; }
            set { this.objectReferenceDataType_ = value; }
        }

        
        /// <summary>
        /// Creates seven separate WeekDay objects so the Monday to Sunday getters never return
        /// null, and tags the object id as a schedule with the given instance number. StartDate and
        /// EndDate keep the DateTime default, and both "always" flags stay false; these are not
        /// linked to the "Always" validity strings.
        /// </summary>
        public Schedule(string name, uint instance)
        {
            this.weekDays_ = new WeekDay[7];
            for (int i = 0; i < 7; i++)
                this.weekDays_[i] = new WeekDay();

            this.objectId = new BacnetObjectId(BacnetObjectTypes.OBJECT_SCHEDULE, instance);

            this.ObjectReferences_ = new List<BacnetDeviceObjectPropertyReference>();
            this.bindingListObjectPropertyReferences = new BindingList<ObjectPropertyReference>();

            this.Name = name;

            // Values written to referenced properties default to a signed integer tag until a
            // caller chooses another type.
            this.ObjectReferenceDataType = BacnetApplicationTags.BACNET_APPLICATION_TAG_SIGNED_INT;

            this.exceptionTimeEntries = new BindingList<TimeValue>();
            this.ValidityStartDate = "Always";
            this.ValidityEndDate = "Always";
            // Goes through the property setter, which accepts 16 as in range.
            this.PriorityForWriting = 16;

            this.exceptionScheduleModel = new ExceptionScheduleModel();

            this.Dates = new BindingList<SpecialEventDateBinding>();

        }


        /// <summary>
        /// Index 0 is Monday and index 6 is Sunday, as the day getters below show.
        /// </summary>
        private WeekDay[] weekDays_;
        private DateTime StartDate_;
        private DateTime EndDate_;

        public BacnetObjectId objectId;
        private BindingList<ObjectPropertyReference> bindingListObjectPropertyReferences_;
        private BindingList<TimeValue> exceptionTimeEntries_;

        private BacnetApplicationTags objectReferenceDataType_;
        /// <summary>
        /// Exposed only through a get-only property, but callers receive the list itself and can
        /// add or remove references.
        /// </summary>
        IList<BacnetDeviceObjectPropertyReference> ObjectReferences_;
        uint PriorityForWriting_;
        string objectName_;
        string description_;
        string name_;
        string validityStartDate_;
        string validityEndDate_;

        bool startdateAlways_;
        bool enddateAlways_;

        bool outOfService_;

        ExceptionScheduleModel exceptionScheduleModel_;
        BindingList<SpecialEventDateBinding> dates_;

        public string ObjectName
        {
            get { return this.objectName_; }
            set { this.objectName_ = value; }
        }
        public string Description
        {
            get { return this.description_; }
            set { this.description_ = value; }
        }

        public IList<BacnetDeviceObjectPropertyReference> ObjectReferences
        {
            get { return this.ObjectReferences_; }
        }

        public string Name
        {
            get { return this.name_; }
            set { this.name_ = value; }
        }
        public string ValidityStartDate
        {
            get { return this.validityStartDate_; }
            set { this.validityStartDate_ = value; }
        }

        public string ValidityEndDate
        {
            get { return this.validityEndDate_; }
            set { this.validityEndDate_ = value; }
        }

        /// <summary>
        /// Returns the backing array rather than a copy, so replacing an element changes what the
        /// matching day getter returns.
        /// </summary>
        public WeekDay[] WeekDays
        {
            get { return this.weekDays_; }
        }
        public WeekDay Monday
        {
            get { return this.weekDays_[0]; }
        }
        public WeekDay Tuesday
        {
            get { return this.weekDays_[1]; }
        }
        public WeekDay Wednesday
        {
            get { return this.weekDays_[2]; }
        }
        public WeekDay Thursday
        {
            get { return this.weekDays_[3]; }
        }
        public WeekDay Friday
        {
            get { return this.weekDays_[4]; }
        }
        public WeekDay Saturday
        {
            get { return this.weekDays_[5]; }
        }
        public WeekDay Sunday
        {
            get { return this.weekDays_[6]; }
        }


        public DateTime StartDate
        {
            get { return this.StartDate_; }
            set { this.StartDate_ = value; }
        }

        public DateTime EndDate
        {
            get { return this.EndDate_; }
            set { this.EndDate_ = value; }
        }

        public bool startDateAlways
        {
            get { return this.startdateAlways_; }
            set { this.startdateAlways_ = value; }
        }

        public bool endDateAlways
        {
            get { return this.enddateAlways_; }
            set { this.enddateAlways_ = value; }
        }

        /// <summary>
        /// BACnet write priorities run from 1 to 16. Out-of-range values are not rejected; they
        /// fall back to 16, the lowest priority. For example, setting 0 or 20 stores 16, while
        /// setting 8 stores 8.
        /// </summary>
        public uint PriorityForWriting
        {
            get { return this.PriorityForWriting_; }
            set
            {
                if (value < 1 || value > 16)
                {
                    this.PriorityForWriting_ = 16;
                }
                else
                {
                    this.PriorityForWriting_ = value;
                }
            }
        }

        public bool OutOfService
        {
            get { return this.outOfService_; }
            set { this.outOfService_ = value; }
        }

        public ExceptionScheduleModel exceptionScheduleModel
        {
            get { return this.exceptionScheduleModel_; }
            set { this.exceptionScheduleModel_ = value; }
        }

        public BindingList<SpecialEventDateBinding> Dates
        {
            get { return this.dates_; }
            set { this.dates_ = value; }
        }

        /// <summary>
        /// Searches linearly and returns the first binding whose sem is the same instance, or null
        /// if none matches. The casts to object force a reference comparison, so two different but
        /// equal-looking models never match. If Dates has been set to null, the foreach throws.
        /// </summary>
        public SpecialEventDateBinding findDateBinding(SpecialEventModel specialEventModel)
        {
            foreach (SpecialEventDateBinding d in Dates)
            {
                if ((object)d.sem == (object)specialEventModel)
                {
                    return d;
                }
            }

            return null;
        }
    }
}
