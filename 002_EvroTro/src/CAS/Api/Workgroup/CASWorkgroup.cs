/*
 * Builds workgroup topic requests for agent sessions, queues, groups, presence alerts and call
 * recording. Every method creates a new JsonObject, stamps headers through JsonUtilities, adds its
 * fields and serializes, so each call takes one sequence number. The session and listing builders
 * treat 0 and empty strings as "not given" and omit those keys. The setters and recording builders
 * always write their values.
 */
using Jayrock.Json;
using EvroTro.CAS.Api;


namespace EvroTro.CAS.Api.Workgroup
{
    public static class CASWorkgroup
    {
        #region Helper Methods
        private static void AddRequestHeaders(JsonObject jo, string sMessage)
        {
            JsonUtilities.AddRequestHeaders(jo, "workgroup", sMessage);
        }
        #endregion

        #region Methods
        /// <summary>
        /// Header-only request with no parameters.
        /// </summary>
        public static string GetActionsAndStatusJson()
        {
            JsonObject jo = new JsonObject();

            AddRequestHeaders(jo, "get-actions-and-status");

            return jo.ToString();
        }

        /// <summary>
        /// A zero agent or group ID leaves that key out; for example, (5, 0) sends only agent-id 5.
        /// </summary>
        public static string GetLoginJson(int nAgentID, int nGroupID)
        {
            JsonObject jo = new JsonObject();

            AddRequestHeaders(jo, "login");

            if (nAgentID != 0)
                jo.Put("agent-id", nAgentID);

            if (nGroupID != 0)
                jo.Put("group-id", nGroupID);

            return jo.ToString();
        }

        /// <summary>
        /// Follows the same omission rules as login.
        /// </summary>
        public static string GetLogoutJson(int nAgentID, int nGroupID)
        {
            JsonObject jo = new JsonObject();

            AddRequestHeaders(jo, "logout");

            if (nAgentID != 0)
                jo.Put("agent-id", nAgentID);

            if (nGroupID != 0)
                jo.Put("group-id", nGroupID);

            return jo.ToString();
        }

        /// <summary>
        /// The code key is dropped when null or empty.
        /// </summary>
        public static string GetReleaseJson(int nAgentID, string sCode)
        {
            JsonObject jo = new JsonObject();

            AddRequestHeaders(jo, "release");

            if (nAgentID != 0)
                jo.Put("agent-id", nAgentID);

            if (!string.IsNullOrEmpty(sCode))
                jo.Put("code", sCode);

            return jo.ToString();
        }

        public static string GetResumeJson(int nAgentID)
        {
            JsonObject jo = new JsonObject();

            AddRequestHeaders(jo, "resume");

            if (nAgentID != 0)
                jo.Put("agent-id", nAgentID);

            return jo.ToString();
        }

        public static string GetEnterWrapUpJson(int nAgentID, string sCode)
        {
            JsonObject jo = new JsonObject();

            AddRequestHeaders(jo, "enter-wrap-up");

            if (nAgentID != 0)
                jo.Put("agent-id", nAgentID);

            if (!string.IsNullOrEmpty(sCode))
                jo.Put("code", sCode);

            return jo.ToString();
        }

        public static string GetExitWrapUpJson(int nAgentID)
        {
            JsonObject jo = new JsonObject();

            AddRequestHeaders(jo, "exit-wrap-up");

            if (nAgentID != 0)
                jo.Put("agent-id", nAgentID);

            return jo.ToString();
        }

        public static string GetQueues()
        {
            JsonObject jo = new JsonObject();

            AddRequestHeaders(jo, "get-queues");

            return jo.ToString();
        }

        /// <summary>
        /// flags is sent only when nonzero.
        /// </summary>
        public static string GetGroups(int nFlags)
        {
            JsonObject jo = new JsonObject();

            AddRequestHeaders(jo, "get-groups");

            if (nFlags != 0)
                jo.Put("flags", nFlags);

            return jo.ToString();
        }

        public static string GetGroupMembership()
        {
            JsonObject jo = new JsonObject();

            AddRequestHeaders(jo, "get-group-membership");

            return jo.ToString();
        }

        /// <summary>
        /// Each filter is left out when 0, so (0, 0) sends only the headers.
        /// </summary>
        public static string GetAgents(int nPresType, int nFlags)
        {
            JsonObject jo = new JsonObject();

            AddRequestHeaders(jo, "get-agents");

            if (nPresType != 0)
                jo.Put("pres-type", nPresType);

            if (nFlags != 0)
                jo.Put("flags", nFlags);

            return jo.ToString();
        }

        /// <summary>
        /// Uses the get-agents message like GetAgents, but agent-id is always written, even when 0.
        /// </summary>
        public static string GetAgentDetails(int nAgentID, int nPresType)
        {
            JsonObject jo = new JsonObject();

            AddRequestHeaders(jo, "get-agents");

            jo.Put("agent-id", nAgentID);

            if (nPresType != 0)
                jo.Put("pres-type", nPresType);

            return jo.ToString();
        }

        /// <summary>
        /// All three values are always sent, including zeros.
        /// </summary>
        public static string SetQueueThresholds(int nQueueID, int nWarningThresholdCallsInQueue, int nWarningThresholdWaitTime)
        {
            JsonObject jo = new JsonObject();

            AddRequestHeaders(jo, "set-queue-thresholds");

            jo.Put("queue-id", nQueueID);
            jo.Put("warning-threshold-calls-in-queue", nWarningThresholdCallsInQueue);
            jo.Put("warning-threshold-wait-time", nWarningThresholdWaitTime);

            return jo.ToString();
        }

        /// <summary>
        /// Both the queue ID and chm are always written.
        /// </summary>
        public static string SetQueueCHM(int nQueueID, int nCHM)
        {
            JsonObject jo = new JsonObject();

            AddRequestHeaders(jo, "set-queue-chm");

            jo.Put("queue-id", nQueueID);
            jo.Put("chm", nCHM);

            return jo.ToString();
        }

        /// <summary>
        /// Both values are always sent, and snooze-minutes is passed through unchanged.
        /// </summary>
        public static string SetPresenceAlert(int nAgentID, int nSnoozeMinutes)
        {
            JsonObject jo = new JsonObject();

            AddRequestHeaders(jo, "set-presence-alert");

            jo.Put("agent-id", nAgentID);
            jo.Put("snooze-minutes", nSnoozeMinutes);

            return jo.ToString();
        }

        /// <summary>
        /// The unsigned token is cast to long for the JSON value, so tokens above long.MaxValue
        /// become negative; for example, ulong.MaxValue is sent as -1.
        /// </summary>
        public static string CancelPresenceAlert(ulong ulAlertToken)
        {
            JsonObject jo = new JsonObject();

            AddRequestHeaders(jo, "cancel-presence-alert");

            jo.Put("alert-token", (long)ulAlertToken);

            return jo.ToString();
        }

        /// <summary>
        /// Unlike SetQueueCHM, the value goes under the key mode, not chm.
        /// </summary>
        public static string SetAgentCHM(int nAgentId, int nCHM)
        {
            JsonObject jo = new JsonObject();

            AddRequestHeaders(jo, "set-agent-chm");

            jo.Put("agent-id", nAgentId);
            jo.Put("mode", nCHM);

            return jo.ToString();
        }
        /// <summary>
        /// agent-id is always sent, even when 0, unlike in the session builders.
        /// </summary>
        public static string GetRecordCallJson(int nAgentId)
        {
            JsonObject jo = new JsonObject();

            AddRequestHeaders(jo, "record");

            jo.Put("agent-id", nAgentId);

            return jo.ToString();
        }

        /// <summary>
        /// Pairs with GetRecordCallJson, using the same field under the stop-record message.
        /// </summary>
        public static string GetStopRecordCallJson(int nAgentId)
        {
            JsonObject jo = new JsonObject();

            AddRequestHeaders(jo, "stop-record");

            jo.Put("agent-id", nAgentId);

            return jo.ToString();
        }

        #endregion
    }
}
