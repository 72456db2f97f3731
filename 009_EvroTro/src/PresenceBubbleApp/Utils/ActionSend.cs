/*
 * An action for the parent process, which started this program with a JSON login action on its
 * command line: the action's name and its payload, written as one JSON line on standard output.
 */
using Jayrock.Json;

namespace PresenceBubbleApp.Utils
{
    public class ActionSend
    {
        /// <summary>
        /// Office asked to call a contact; the call itself is placed through PCMTapi.
        /// </summary>
        public const string MANHATTAN_ACTION_INIT_CALL = "init-call";

        /// <summary>
        /// Office asked for an IM conversation; the payload holds the addresses, separated by semicolons.
        /// </summary>
        public const string MANHATTAN_ACTION_INIT_CONVERSATION = "init-conversation";

        private readonly string m_sAction;
        private readonly string m_sPayload;

        public ActionSend(string sAction, string sPayload)
        {
            m_sAction = sAction;
            m_sPayload = sPayload;
        }

        /// <summary>
        /// The line sent: {"action":"...","payload":"..."}, as the parent's login action is written.
        /// </summary>
        public override string ToString()
        {
            JsonObject jo = new JsonObject();
            jo.Put("action", m_sAction);
            jo.Put("payload", m_sPayload);
            return jo.ToString();
        }
    }
}
