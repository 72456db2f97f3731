namespace dravovio
{
    public class MeetingAgendaItem
    {
        public string name { get; set; }
        public int time { get; set; }
        public int percent { get; set; }
        public string color { get; set; }
    }
}
