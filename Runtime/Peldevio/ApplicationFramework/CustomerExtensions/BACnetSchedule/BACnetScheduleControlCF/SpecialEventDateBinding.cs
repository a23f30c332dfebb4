/*
 * Pairs a special event model with its date text, so Schedule.findDateBinding can find that text
 * by event reference.
 */
namespace Peldevio.ApplicationFramework.CustomerExtensions.BACnetSchedule.BACnetScheduleControlCF
{
    public class SpecialEventDateBinding
    {
        public SpecialEventModel sem;

        string dateInfo_;

        public SpecialEventDateBinding(SpecialEventModel sem, string dateInfo)
        {
            this.sem = sem;
            this.DateInfo = dateInfo;
        }

        public string DateInfo
        {
            get { return this.dateInfo_; }
            set { this.dateInfo_ = value; }
        }
    }
}
