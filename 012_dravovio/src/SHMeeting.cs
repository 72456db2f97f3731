using System;
using System.IO;
using System.Web.Script.Serialization;

namespace dravovio
{
    public class SHMeeting
    {
        public static Stream GenerateStreamFromString(string s)
        {
            var stream = new MemoryStream();
            var writer = new StreamWriter(stream);
            writer.Write(s);
            writer.Flush();
            stream.Position = 0;
            return stream;
        }

        // .NET elements
        public static MeetingParams DeSerializeJSS(string data)
        {
            if (data.Length == 0)
                return null;

            JavaScriptSerializer jss = new JavaScriptSerializer();

            return jss.Deserialize<MeetingParams>(data);
        }

        public static void test()
        {
            string data = File.ReadAllText("args.txt");
            MeetingParams mp = DeSerializeJSS(data);
            Console.WriteLine(mp);
        }
    }
}
