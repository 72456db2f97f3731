namespace dravovio
{
    public class MeetingFile
    {
        public string filename { get; set; }
        public string url { get; set; }
    }
}
