namespace dravovio
{
    using System.Web.Script.Serialization;

    public class ContactParams
    {
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string PhoneNumber { get; set; }
        public string UniqueNativeID { get; set; }
        public string EmailAddress { get; set; }
    }

    class SHContact
    {
        public static ContactParams DeSerializeJSS(string data)
        {
            if (data.Length == 0) {
                return null;
            }
            JavaScriptSerializer js = new JavaScriptSerializer();
            return js.Deserialize<ContactParams>(data);
        }
    }
}
