using Jayrock.Json;
using EvroTro.CAS.Api;

namespace EvroTro.CAS.Api.XMPP
{
    public static class CASXMPP
    {
        static void AddRequestHeaders(JsonObject jo, string sMessage)
        {
            JsonUtilities.AddRequestHeaders(jo, "xmpp", sMessage);
        }

        /// <summary>
        /// Builds a request that sends message msg.
        /// </summary>
        public static string Send(string sMsg)
        {
            JsonObject jo = new JsonObject();
            AddRequestHeaders(jo, "send");
            jo.Put("msg", sMsg);

            return (jo.ToString());
        }

        /// <summary>
        /// Builds a request that disconnects the XMPP client.
        /// </summary>
        public static string Disconnect()
        {
            JsonObject jo = new JsonObject();
            AddRequestHeaders(jo, "disconnect");

            return (jo.ToString());
        }
    }
}
