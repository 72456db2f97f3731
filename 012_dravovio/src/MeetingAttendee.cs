namespace dravovio
{
    public class MeetingAttendee
    {
        public string name { get; set; }
        public string avalibility { get; set; }
        public string email { get; set; }
        public string avatarUrl { get; set; }
    }
}
