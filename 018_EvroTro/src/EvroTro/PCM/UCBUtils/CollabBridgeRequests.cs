/*
 * Builds the compact JSON command strings for a collaboration bridge session: login, logout,
 * conference request, bridge-info query and conference release. Each static method writes a single
 * object with Jayrock's JsonTextWriter, naming the command in its "message" member, and returns
 * the text. These strings carry no topic, timestamp or sequence ids, unlike objects stamped by
 * JsonUtilities.AddRequestHeaders.
 */
using Jayrock.Json.Conversion;
using Jayrock.Json;
using EvroTro.CAS.Api;

namespace EvroTro.PCM.UCBUtils
{
    public class CollabBridgeRequests
    {
        /// <summary>
        /// login request string
        /// </summary>
        /// <param name="session">session holding the user id, user name, ticket and browser IP</param>
        /// <returns>CAS Login command string</returns>
        public static string GetLoginStringEx(CollabBridgeSession session)
        {
            string sJson = null;

            // The text is read with ToString before the writer is closed and disposed by the using
            // block.
            using (JsonTextWriter oJsonWriter = new JsonTextWriter())
            {
                oJsonWriter.WriteStartObject();
                oJsonWriter.WriteMember("message");
                oJsonWriter.WriteString("login");
                oJsonWriter.WriteMember("user-id");
                oJsonWriter.WriteString(session.UserID);
                oJsonWriter.WriteMember("user-name");
                oJsonWriter.WriteString(session.UserName);
                oJsonWriter.WriteMember("ticket");
                oJsonWriter.WriteString(session.TicketBase64);
                oJsonWriter.WriteMember("encoded");
                // encoded is sent as the string "true", not as a JSON boolean, unlike the boolean
                // members of the conference request.
                oJsonWriter.WriteString("true");
                oJsonWriter.WriteMember("browser-ip");
                oJsonWriter.WriteString(session.BrowserIP);
                oJsonWriter.WriteEndObject();
                sJson = oJsonWriter.ToString();
                oJsonWriter.Close();
            }

            return sJson;
        }

        /// <summary>
        /// Sends only the message member.
        /// </summary>
        public static string GetLogoutString()
        {
            string sJson = null;

            using (JsonTextWriter oJsonWriter = new JsonTextWriter())
            {
                oJsonWriter.WriteStartObject();
                oJsonWriter.WriteMember("message");
                oJsonWriter.WriteString("logout");
                oJsonWriter.WriteEndObject();
                sJson = oJsonWriter.ToString();
                oJsonWriter.Close();
            }

            return sJson;
        }

        public static string GetMakeMeConfString()
        {
            string sJson = null;

            using (JsonTextWriter oJsonWriter = new JsonTextWriter())
            {
                oJsonWriter.WriteStartObject();
                oJsonWriter.WriteMember("message");
                oJsonWriter.WriteString("request-conf");
                oJsonWriter.WriteMember("teleconf");
                // teleconf and scheduled are real JSON booleans, both false, and mtg-type is fixed
                // to panel; with no parameters, every call returns identical text.
                oJsonWriter.WriteBoolean(false);
                oJsonWriter.WriteMember("scheduled");
                oJsonWriter.WriteBoolean(false);
                oJsonWriter.WriteMember("mtg-type");
                oJsonWriter.WriteString("panel");
                oJsonWriter.WriteEndObject();
                sJson = oJsonWriter.ToString();
                oJsonWriter.Close();
            }

            return sJson;
        }

        public static string GetBridgeInfoString()
        {
            string sJson = null;

            using (JsonTextWriter oJsonWriter = new JsonTextWriter())
            {
                oJsonWriter.WriteStartObject();
                oJsonWriter.WriteMember("message");
                oJsonWriter.WriteString("get-bridge-info");
                oJsonWriter.WriteEndObject();
                sJson = oJsonWriter.ToString();
                oJsonWriter.Close();
            }

            return sJson;
        }

        public static string ToJSONStringDelete(string MeetingID, bool bTriggerDBUpdate)
        {
            string sJson = null;

            using (JsonTextWriter oJsonWriter = new JsonTextWriter())
            {
                oJsonWriter.WriteStartObject();
                oJsonWriter.WriteMember("message");
                oJsonWriter.WriteString("release-conf");
                oJsonWriter.WriteMember("mtg-id");
                oJsonWriter.WriteString(MeetingID);

                // May need to send notifications
                if (bTriggerDBUpdate)
                {
                    // db-trigger is written only when the flag is set, again as the string "true";
                    // when the flag is false the member is left out entirely rather than sent as
                    // false.
                    oJsonWriter.WriteMember("db-trigger");
                    oJsonWriter.WriteString("true");
                }
                oJsonWriter.WriteEndObject();
                // Unlike the other builders, this one does not call Close itself; the using block
                // still disposes the writer after the text has been read.
                sJson = oJsonWriter.ToString();
            }

            return sJson;
        }
    }  
}
