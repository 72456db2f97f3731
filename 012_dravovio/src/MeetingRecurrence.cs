namespace dravovio
{
    using System;

    public class MeetingRecurrence
    {
        public string type { get; set; }
        public DateTime startDate { get; set; }
        public DateTime endDate { get; set; }
        public bool noEndDate { get; set; }

        public int dayOfWeek;

        public int WeekNumber;
    }
}
