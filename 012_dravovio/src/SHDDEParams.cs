namespace dravovio
{
    using System.Web.Script.Serialization;

    public class DDEParams
    {
        public string DDEServer { get; set; }
        public string DDETopic { get; set; }
        public string DDECommand { get; set; }
    }

    class SHDDEParams
    {
        public static DDEParams DeSerializeJSS(string data)
        {
            if (data.Length == 0) {
                return null;
            }
            JavaScriptSerializer js = new JavaScriptSerializer();
            return js.Deserialize<DDEParams>(data);
        }
    }
}
