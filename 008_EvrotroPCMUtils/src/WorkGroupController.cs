namespace EvroTro.PCM.Utils
{
    using System;
    using System.Collections.Generic;
    using Jayrock.Json;
    using EvroTro.CAS.Api;
    using EvroTro.CAS.Api.Workgroup;
    using EvroTro.CAS.Connection;
    using EvroTro.Tracing;

    /// <summary>
    /// Class WorkGroupController
    /// </summary>
    public class WorkGroupController : ICASEventSink, ISupportsBulkInitialize
    {
        /// <summary>
        /// The ms r_topic
        /// </summary>
        private static readonly string msr_topic = "workgroup";

        /// <summary>
        /// The ms_instance
        /// </summary>
        private static WorkGroupController ms_instance = null;

        /// <summary>
        /// The m_o model
        /// </summary>
        private WorkgroupModel m_oModel = new WorkgroupModel();

        /// <summary>
        /// The m_o client
        /// </summary>
        private CASClient m_oClient;

        /// <summary>
        /// Initializes a new instance of the <see cref="WorkGroupController"/> class.
        /// </summary>
        /// <param name="client">The client.</param>
        private WorkGroupController(CASClient client)
        {
            m_oClient = client;
        }

        #region delegates
        /// <summary>
        /// Occurs when [on self agent status change].
        /// </summary>
        public event EventHandler OnSelfAgentStatusChange;

        /// <summary>
        /// Occurs when [queues updated].
        /// </summary>
        public event EventHandler QueuesUpdated;

        /// <summary>
        /// Occurs when [agents updated].
        /// </summary>
        public event EventHandler AgentsUpdated;

        /// <summary>
        /// Occurs when [work groups updated].
        /// </summary>
        public event EventHandler WorkGroupsUpdated;

        /// <summary>
        /// Occurs when [queue configuration updated].
        /// </summary>
        public event IntEventHandler QueueConfigUpdated;

        /// <summary>
        /// Occurs when [queue statistics updated].
        /// </summary>
        public event IntEventHandler QueueStatsUpdated;

        /// <summary>
        /// Occurs when [agent statistics updated].
        /// </summary>
        public event IntEventHandler AgentStatsUpdated;

        #endregion

        /// <summary>
        /// Inits the instance.
        /// </summary>
        /// <param name="client">The client.</param>
        /// <returns>WorkGroupController.</returns>
        public static WorkGroupController InitInstance(CASClient client)
        {
            return ms_instance = new WorkGroupController(client);
        }

        /// <summary>
        /// Gets the instance.
        /// </summary>
        /// <value>The instance.</value>
        public static WorkGroupController Instance
        {
            get { return ms_instance; }
        }

        /// <summary>
        /// Dumps the configuration information.
        /// </summary>
        public void DumpConfigInfo()
        {
            string workGroupString = "";
            ShoreTrace.TraceLn("**WorkGroupMap Start - WorkGroupId-Name-Extn**");
            foreach (var item in WorkGroups)
            {
                workGroupString = workGroupString + item.ID + " = " + item.Name + " = " + item.Extension + ",";
            }

            ShoreTrace.TraceLn(workGroupString);
            ShoreTrace.TraceLn("**WorkGroupMap End**");

            ShoreTrace.TraceLn("**Agent Map start -AgentId-Name-Extn**");
            workGroupString = "";
            foreach (var val in m_oModel.Agents)
            {
                workGroupString = workGroupString + val.BuddyID + " = " + val.Name + " = " + val.Extension + ",";
            }

            ShoreTrace.TraceLn(workGroupString);
            ShoreTrace.TraceLn("**Agent Map End**");
        }

        /// <summary>
        /// Gets the work groups.
        /// </summary>
        /// <value>The work groups.</value>
        public List<WorkgroupData> WorkGroups => m_oModel.Workgroups;

        /// <summary>
        /// Gets the work groups no private.
        /// </summary>
        /// <value>The work groups no private.</value>
        public List<WorkgroupData> WorkGroupsNoPrivate => m_oModel.WorkgroupsNoPrivate;

        /// <summary>
        /// Gets the queues.
        /// </summary>
        /// <value>The queues.</value>
        public List<WGCCQueue> Queues => m_oModel.Queues;

        /// <summary>
        /// Gets the queues no private.
        /// </summary>
        /// <value>The queues no private.</value>
        public List<WGCCQueue> QueuesNoPrivate => m_oModel.QueuesNoPrivate;

        /// <summary>
        /// Gets the queue.
        /// </summary>
        /// <param name="nQueueID">The n queue identifier.</param>
        /// <returns>WGCCQueue.</returns>
        public WGCCQueue GetQueue(int nQueueID)
        {
            return m_oModel.GetQueue(nQueueID);
        }

        /// <summary>
        /// Gets the agent.
        /// </summary>
        /// <param name="nAgentID">The n agent identifier.</param>
        /// <returns>AgentBuddyData.</returns>
        public AgentBuddyData GetAgent(int nAgentID)
        {
            return m_oModel.GetAgent(nAgentID);
        }

        /// <summary>
        /// Determines whether this instance is work group member.
        /// </summary>
        /// <value><c>true</c> if this instance is work group member; otherwise, <c>false</c>.</value>
        public bool IsWorkgroupMember => m_oModel.IsWorkgroupMember;

        /// <summary>
        /// Determines whether this instance is work group member no private.
        /// </summary>
        /// <value><c>true</c> if this instance is work group member no private; otherwise, <c>false</c>.</value>
        public bool IsWorkgroupMemberNoPrivate => m_oModel.IsWorkgroupMemberNoPrivate;

        /// <summary>
        /// Gets a value indicating whether [allow workgroup set CHM].
        /// </summary>
        /// <value><c>true</c> if [allow workgroup set CHM]; otherwise, <c>false</c>.</value>
        public bool AllowWGSetCHM => m_oModel.IsActionValid(FlagsCASWGCCActions.SetCHM);

        /// <summary>
        /// Gets a value indicating whether [allow workgroup set thresholds].
        /// </summary>
        /// <value><c>true</c> if [allow workgroup set thresholds]; otherwise, <c>false</c>.</value>
        public bool AllowWGSetThresholds => m_oModel.IsActionValid(FlagsCASWGCCActions.SetQueueThresholds);

        /// <summary>
        /// Gets a value indicating whether [allow workgroup log in out].
        /// </summary>
        /// <value><c>true</c> if [allow workgroup log in out]; otherwise, <c>false</c>.</value>
        public bool AllowWGLoginLogout => m_oModel.IsActionValid(FlagsCASWGCCActions.Login) || m_oModel.IsActionValid(FlagsCASWGCCActions.Logout);

        /// <summary>
        /// Gets a value indicating whether [allow workgroup wrap up].
        /// </summary>
        /// <value><c>true</c> if [allow workgroup wrap up]; otherwise, <c>false</c>.</value>
        public bool AllowWGWrapUp => m_oModel.IsActionValid(FlagsCASWGCCActions.EnterWrap) || m_oModel.IsActionValid(FlagsCASWGCCActions.ExitWrap);

        /// <summary>
        /// Gets the state of the wg agent.
        /// </summary>
        /// <value>The state of the wg agent.</value>
        public WGAgentState WGAgentState => m_oModel.WGAgentState;

        /// <summary>
        /// Determines whether [is a queue ext] [the specified s ext].
        /// </summary>
        /// <param name="sExt">The s ext.</param>
        /// <returns><c>true</c> if [is a queue ext] [the specified s ext]; otherwise, <c>false</c>.</returns>
        public bool IsAQueueExt(string sExt)
        {
            return m_oModel.IsAQueueExt(sExt);
        }

        /// <summary>
        /// Gets the name for workgroup ext.
        /// </summary>
        /// <param name="sExt">The s ext.</param>
        /// <returns>System.String.</returns>
        public string GetNameForWorkgroupExt(string sExt)
        {
            return m_oModel.GetNameForWorkgroupExt(sExt);
        }

        /// <summary>
        /// Determines whether [is member of workgroup by ext] [the specified s ext].
        /// </summary>
        /// <param name="sExt">The s ext.</param>
        /// <returns><c>true</c> if [is member of workgroup by ext] [the specified s ext]; otherwise, <c>false</c>.</returns>
        public bool IsMemberOfWorkgroupByExt(string sExt)
        {
            return m_oModel.IsMemberOfWorkgroupByExt(sExt);
        }

        /// <summary>
        /// Determines whether [is member of workgroup by ext no private] [the specified s ext].
        /// </summary>
        /// <param name="sExt">The s ext.</param>
        /// <returns><c>true</c> if [is member of workgroup by ext no private] [the specified s ext]; otherwise, <c>false</c>.</returns>
        public bool IsMemberOfWorkgroupByExtNoPrivate(string sExt)
        {
            return m_oModel.IsMemberOfWorkgroupByExtNoPrivate(sExt);
        }

        /// <summary>
        /// Gets the bulk initialization subscriptions.
        /// </summary>
        /// <returns>A list of CAS Subscriptions</returns>
        public CASSubscription[] GetBulkInitializationSubscriptions()
        {
            return new CASSubscription[] { new CASSubscription(msr_topic, ">") };
        }

        /// <summary>
        /// Gets the bulk initialization requests.
        /// </summary>
        /// <returns>A set of json requests to get status</returns>
        public string[] GetBulkInitializationRequests()
        {
            var requests = new string[4]
            {
                CASWorkgroup.GetGroups(1), CASWorkgroup.GetQueues(),
                CASWorkgroup.GetActionsAndStatusJson(), CASWorkgroup.GetAgents(1, 65535)
            };

            ShoreTrace.TraceLn(ShoreTrace.Flags.Settings, "WorkGroupConfig.GetBulkInitializationRequests:List Start <<<<<<<<<<");
            foreach (string request in requests)
            {
                ShoreTrace.TraceLn(ShoreTrace.Flags.Settings, request);
            }

            ShoreTrace.TraceLn(ShoreTrace.Flags.Settings, "WorkGroupConfig.GetBulkInitializationRequests:List End >>>>>>>>>>");
            return requests;
        }

        /// <summary>
        /// Bulks the initialization response callback.
        /// </summary>
        /// <param name="response">The response.</param>
        /// <param name="o">The o.</param>
        public void BulkInitializationResponseCallback(ICASResponse response, object o)
        {
            ShoreTrace.TraceLn(ShoreTrace.Flags.Settings, "WorkGroupConfig.BulkInitializationResponseCallback: " + response?.JsonStr);
            if (response == null || msr_topic != response.Topic)
            {
                return;
            }

            JsonObject oJson = JsonUtilities.ParseJsonObject(response.JsonStr);
            if (null == oJson)
            {
                return;
            }

            switch (response.Message)
            {
                case "get-queues":
                    m_oModel.UpdateWGCCQueues(oJson["queues"] as JsonArray, JsonUtilities.JLong(oJson, "timestamp"));
                    OnQueuesUpdated(new EventArgs());
                    break;
                case "get-groups":
                    m_oModel.UpdateWGCCGroups(oJson["groups"] as JsonArray);
                    OnWorkGroupsUpdated(new EventArgs());
                    break;
                case "get-agents":
                    m_oModel.UpdateWGCCAgents(oJson["agents"] as JsonArray, JsonUtilities.JLong(oJson, "timestamp"));
                    OnAgentsUpdated(new EventArgs());
                    break;
                case "get-actions-and-status":
                    m_oModel.Actions = (FlagsCASWGCCActions)JsonUtilities.JInt(oJson, "actions");
                    m_oModel.AgentStatus = (WGCCAgentStatus)JsonUtilities.JInt(oJson, "status");
                    break;
            }
        }

        /// <summary>
        /// Posts the request.
        /// </summary>
        /// <param name="sJson">The s json.</param>
        /// <param name="callback">The callback.</param>
        private void PostRequest(string sJson, CASResponseCallback callback)
        {
            ShoreTrace.TraceLn(ShoreTrace.Flags.Settings, "WorkGroupConfig.PostRequest: " + sJson);
            m_oClient.PostRequest(sJson, callback);
        }

        /// <summary>
        /// Called when [process event].
        /// </summary>
        /// <param name="evt">The evt.</param>
        public void OnProcessEvent(ICASEvent evt)
        {
            JsonObject oJson = JsonUtilities.ParseJsonObject(evt.JsonStr);
            if (null == oJson)
            {
                return;
            }

            string thisTopic = JsonUtilities.JString(oJson, "topic");
            if (msr_topic != thisTopic)
            {
                return;
            }

            string thisMessage = JsonUtilities.JString(oJson, "message");
            switch (thisMessage)
            {
                case "queues-changed-evt":
                    ShoreTrace.TraceLn(ShoreTrace.Flags.Settings, "WorkGroupConfig.OnProcessEvent: " + evt.JsonStr);
                    m_oModel.UpdateWGCCQueues(oJson["queues"] as JsonArray, JsonUtilities.JLong(oJson, "timestamp"));
                    OnQueuesUpdated(new EventArgs());
                    break;
                case "groups-changed-evt":
                    ShoreTrace.TraceLn(ShoreTrace.Flags.Settings, "WorkGroupConfig.OnProcessEvent: " + evt.JsonStr);
                    m_oModel.UpdateWGCCGroups(oJson["groups"] as JsonArray);
                    OnWorkGroupsUpdated(new EventArgs());
                    break;
                case "agents-changed-evt":
                    ShoreTrace.TraceLn(ShoreTrace.Flags.Settings, "WorkGroupConfig.OnProcessEvent: " + evt.JsonStr);
                    m_oModel.UpdateWGCCAgents(oJson["agents"] as JsonArray, JsonUtilities.JLong(oJson, "timestamp"));
                    OnAgentsUpdated(new EventArgs());
                    break;
                case "group-membership-changed-evt":
                    ShoreTrace.TraceLn(ShoreTrace.Flags.Settings, "WorkGroupConfig.OnProcessEvent: " + evt.JsonStr);
                    break;
                case "group-config-changed-evt":
                    ShoreTrace.TraceLn(ShoreTrace.Flags.Settings, "WorkGroupConfig.OnProcessEvent: " + evt.JsonStr);
                    if (m_oModel.UpdateSingleWorkGroup(oJson))
                    {
                        OnWorkGroupsUpdated(new EventArgs());
                    }

                    break;
                case "queue-config-changed-evt":
                    ShoreTrace.TraceLn(ShoreTrace.Flags.Settings, "WorkGroupConfig.OnProcessEvent: " + evt.JsonStr);
                    int nQueueID = JsonUtilities.JInt(oJson, "queue-id");
                    string sQueueExt = JsonUtilities.JString(oJson, "queue-ext");
                    string sQueueName = JsonUtilities.JString(oJson, "name");
                    int nThresholdCalls = JsonUtilities.JInt(oJson, "warning-threshold-calls-in-queue");
                    int nThresholdWaitTime = JsonUtilities.JInt(oJson, "warning-threshold-wait-time");
                    if (m_oModel.UpdateQueueConfig(nQueueID, sQueueExt, sQueueName, nThresholdCalls, nThresholdWaitTime))
                    {
                        OnQueueConfigUpdated(new IntEventArgs(nQueueID));
                    }

                    break;
                case "queue-chm-changed-evt":
                    ShoreTrace.TraceLn(ShoreTrace.Flags.Settings, "WorkGroupConfig.OnProcessEvent: " + evt.JsonStr);
                    int nChmQueueID = JsonUtilities.JInt(oJson, "queue-id");
                    WorkgroupCHM eQueueCHM = (WorkgroupCHM)JsonUtilities.JInt(oJson, "chm");
                    if (m_oModel.UpdateQueueCHM(nChmQueueID, eQueueCHM))
                    {
                        OnQueueConfigUpdated(new IntEventArgs(nChmQueueID));
                    }

                    break;
                case "queue-stats-evt":
                    ShoreTrace.TraceLn(ShoreTrace.Flags.Settings, "WorkGroupConfig.OnProcessEvent: " + evt.JsonStr);
                    long timestamp = JsonUtilities.JLong(oJson, "timestamp");
                    int queueId = JsonUtilities.JInt(oJson, "queue-id");
                    if (m_oModel.UpdateQueueStats(queueId, JsonUtilities.JInt(oJson, "queued-call-count"), PCMUtilities.RelativeCASTimestampToDateTime(JsonUtilities.JLong(oJson, "timestamp-longest-queued"), timestamp), PCMUtilities.RelativeCASTimestampToDateTime(JsonUtilities.JLong(oJson, "timestamp-oldest-call"), timestamp)))
                    {
                        OnQueueStatsUpdated(new IntEventArgs(queueId));
                    }
                    break;
                case "agent-config-changed-evt":
                    ShoreTrace.TraceLn(ShoreTrace.Flags.Settings, "WorkGroupConfig.OnProcessEvent: " + evt.JsonStr);
                    if (m_oModel.UpdateSingleAgentConfig(oJson, JsonUtilities.JLong(oJson, "timestamp")))
                    {
                        OnAgentsUpdated(new EventArgs());
                    }

                    break;
                case "login-evt":
                    ShoreTrace.TraceLn(ShoreTrace.Flags.Settings, "WorkGroupConfig.OnProcessEvent: " + evt.JsonStr);
                    OnAgentStatus(JsonUtilities.JInt(oJson, "agent-id"), WGCCAgentStatus.LoggedInAll);
                    break;
                case "logout-evt":
                    ShoreTrace.TraceLn(ShoreTrace.Flags.Settings, "WorkGroupConfig.OnProcessEvent: " + evt.JsonStr);
                    OnAgentStatus(JsonUtilities.JInt(oJson, "agent-id"), WGCCAgentStatus.LoggedOut);
                    break;
                case "enter-wrap-up-evt":
                    ShoreTrace.TraceLn(ShoreTrace.Flags.Settings, "WorkGroupConfig.OnProcessEvent: " + evt.JsonStr);
                    OnAgentStatus(JsonUtilities.JInt(oJson, "agent-id"), WGCCAgentStatus.InWrapUp);
                    break;
                case "exit-wrap-up-evt":
                    ShoreTrace.TraceLn(ShoreTrace.Flags.Settings, "WorkGroupConfig.OnProcessEvent: " + evt.JsonStr);
                    OnAgentStatus(JsonUtilities.JInt(oJson, "agent-id"), WGCCAgentStatus.LoggedInAll);
                    break;
                case "actions-changed-evt":
                    ShoreTrace.TraceLn(ShoreTrace.Flags.Settings, "WorkGroupConfig.OnProcessEvent: " + evt.JsonStr);
                    m_oModel.Actions = (FlagsCASWGCCActions)JsonUtilities.JInt(oJson, "actions");
                    OnWorkGroupsUpdated(new EventArgs());
                    break;
                case "agent-presence-evt":
                    ShoreTrace.TraceLn(ShoreTrace.Flags.Settings, "WorkGroupConfig.OnProcessEvent: " + evt.JsonStr);

                    if (m_oModel.UpdateSingleAgentPresence(oJson, JsonUtilities.JLong(oJson, "timestamp")))
                    {
                        OnAgentStatsUpdated(new IntEventArgs(JsonUtilities.JInt(oJson, "agent-id")));
                    }

                    break;
            }
        }

        /// <summary>
        /// Called when [agent status].
        /// </summary>
        /// <param name="nAgentID">The n agent identifier.</param>
        /// <param name="status">The status.</param>
        private void OnAgentStatus(int nAgentID, WGCCAgentStatus status)
        {
            if (0 == nAgentID)
            {
                m_oModel.AgentStatus = status;
                if (OnSelfAgentStatusChange != null)
                {
                    OnSelfAgentStatusChange(this, new EventArgs());
                }

                nAgentID = m_oModel.SelfAgentID;
                if (-1 != nAgentID)
                {
                    m_oModel.UpdateAgentStatus(nAgentID, status);
                    OnAgentStatsUpdated(new IntEventArgs(nAgentID));
                }
            }
            else
            {
                m_oModel.UpdateAgentStatus(nAgentID, status);
                OnAgentStatsUpdated(new IntEventArgs(nAgentID));
            }
        }

        /// <summary>
        /// Sets the queue CHM.
        /// </summary>
        /// <param name="nQueueID">The n queue identifier.</param>
        /// <param name="eCHM">The e CHM.</param>
        /// <param name="callback">The callback.</param>
        public void SetQueueCHM(int nQueueID, WorkgroupCHM eCHM, CASResponseCallback callback)
        {
            PostRequest(CASWorkgroup.SetQueueCHM(nQueueID, (int)eCHM), callback);
        }

        /// <summary>
        /// Sets the queue threshold.
        /// </summary>
        /// <param name="nQueueID">The n queue identifier.</param>
        /// <param name="nWarningThresholdCallsInQueue">The n warning threshold calls in queue.</param>
        /// <param name="nWarningThresholdWaitTime">The n warning threshold wait time.</param>
        /// <param name="callback">The callback.</param>
        public void SetQueueThreshold(int nQueueID, int nWarningThresholdCallsInQueue, int nWarningThresholdWaitTime, CASResponseCallback callback)
        {
            PostRequest(CASWorkgroup.SetQueueThresholds(nQueueID, nWarningThresholdCallsInQueue, nWarningThresholdWaitTime), callback);
        }

        /// <summary>
        /// Sets the wg agent status.
        /// </summary>
        /// <param name="status">The status.</param>
        /// <param name="callback">The callback.</param>
        public void SetWGAgentStatus(WGAgentState status, CASResponseCallback callback)
        {
            SetWGAgentStatus(0, status, callback);
        }

        /// <summary>
        /// Sets the wg agent status.
        /// </summary>
        /// <param name="nId">The n identifier.</param>
        /// <param name="status">The status.</param>
        /// <param name="callback">The callback.</param>
        public void SetWGAgentStatus(int nId, WGAgentState status, CASResponseCallback callback)
        {
            string req = string.Empty;
            switch (status)
            {
                case WGAgentState.LoggedIn:
                    if (m_oModel.IsActionValid(FlagsCASWGCCActions.ExitWrap))
                    {
                        req = CASWorkgroup.GetExitWrapUpJson(nId);
                    }
                    else
                    {
                        req = CASWorkgroup.GetLoginJson(nId, 0);
                    }

                    break;
                case WGAgentState.LoggedOut:
                    req = CASWorkgroup.GetLogoutJson(nId, 0);
                    break;
                case WGAgentState.WrapUp:
                    req = CASWorkgroup.GetEnterWrapUpJson(nId, null);
                    break;
            }

            if (!string.IsNullOrEmpty(req))
            {
                PostRequest(req, callback);
            }
        }

        /// <summary>
        /// Records the call.
        /// </summary>
        /// <param name="bd">The bd.</param>
        /// <param name="bStart">if set to <c>true</c> [b start].</param>
        /// <param name="callback">The callback.</param>
        public void RecordCall(BuddyData bd, bool bStart, BooleanEventHandler callback)
        {
            string sjson = "";
            if (bStart)
            {
                sjson = CASWorkgroup.GetRecordCallJson(bd.BuddyID);
            }
            else
            {
                sjson = CASWorkgroup.GetStopRecordCallJson(bd.BuddyID);
            }

            PostRequest(sjson, delegate(ICASResponse response, object o)
            {
                ShoreTrace.TraceLn(ShoreTrace.Flags.Settings, "WorkGroupController.RecordCall: " + response.JsonStr);
                if (response.Success)
                {
                    callback(this, new BooleanEventArgs(success: true));
                }
                else
                {
                    callback(this, new BooleanEventArgs(success: false));
                }
            });
        }

        #region event handling

        /// <summary>
        /// Raises the <see cref="E:WorkGroupsUpdated" /> event.
        /// </summary>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        protected virtual void OnWorkGroupsUpdated(EventArgs e)
        {
            WorkGroupsUpdated?.Invoke(this, e);
        }

        /// <summary>
        /// Raises the <see cref="E:QueuesUpdated" /> event.
        /// </summary>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        protected virtual void OnQueuesUpdated(EventArgs e)
        {
            QueuesUpdated?.Invoke(this, e);
        }

        /// <summary>
        /// Raises the <see cref="E:AgentsUpdated" /> event.
        /// </summary>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        protected virtual void OnAgentsUpdated(EventArgs e)
        {
            AgentsUpdated?.Invoke(this, e);
        }

        /// <summary>
        /// Raises the <see cref="E:QueueConfigUpdated" /> event.
        /// </summary>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        protected virtual void OnQueueConfigUpdated(IntEventArgs e)
        {
            QueueConfigUpdated?.Invoke(this, e);
        }

        /// <summary>
        /// Raises the <see cref="E:QueueStatsUpdated" /> event.
        /// </summary>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        protected virtual void OnQueueStatsUpdated(IntEventArgs e)
        {
            QueueStatsUpdated?.Invoke(this, e);
        }

        /// <summary>
        /// Raises the <see cref="E:AgentStatsUpdated" /> event.
        /// </summary>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        protected virtual void OnAgentStatsUpdated(IntEventArgs e)
        {
            AgentStatsUpdated?.Invoke(this, e);
        }

        #endregion event handling
    }
}
