namespace dravovio
{
    public class PstnNumbers
    {
        public string countryCode { get; set; }
        public string pstnNumber { get; set; }
    }
}
