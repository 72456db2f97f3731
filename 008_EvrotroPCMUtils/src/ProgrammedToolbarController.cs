/*
 * Keeps a local copy of the server's programmed toolbars in step with a CAS connection and raises
 * .NET events when that copy changes. During bulk initialization the controller supplies one
 * get-toolbars request and two subscriptions on the "client-toolbar" topic. The reply arrives
 * through BulkInitializationResponseCallback and is parsed by ReadProgrammedToolbar,
 * ReadToolbarButton and ReadButtonStatus into data objects that replace the model's contents.
 * Later server events reach OnProcessEvent, which sends each one by message name to a Process
 * method; that method updates the shared ProgrammedToolbarModel first and then raises the matching
 * event. PerformServerAction is the only outgoing call, and its reply is only traced.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jayrock.Json;
using EvroTro.CAS.Api;
using EvroTro.CAS.Api.Toolbars;
using EvroTro.CAS.Connection;
using EvroTro.CAS.Definitions;
using EvroTro.PCM.Utils;
using EvroTro.Tracing;

namespace EvroTro.PCM.Utils
{
    /// <summary>
    /// Class to handle Programmed Toolbar on CAS and including CAS BulkInitialization.
    /// </summary>
    public class ProgrammedToolbarController : ICASEventSink, ISupportsBulkInitialize, IDisposable
    {
        /// <summary>
        /// Topic used in two places: it filters incoming events and responses, and it builds both
        /// bulk subscriptions. Anything on another topic is ignored.
        /// </summary>
        public static readonly string msr_sTopicName = "client-toolbar";


        #region Singleton
        /// <summary>
        /// Stays null until InitInstance runs, so Instance returns null before then.
        /// </summary>
        private static ProgrammedToolbarController ms_instance = null;
        public static ProgrammedToolbarController Instance
        {
            get
            {
                return ms_instance;
            }
        }

        /// <summary>
        /// Every call builds a new controller with an empty model and no event subscribers, and
        /// replaces the one Instance returns.
        /// </summary>
        public static void InitInstance(CASClient client)
        {
            ms_instance = new ProgrammedToolbarController(client);
        }
        #endregion

        #region Events
        /// <summary>
        /// Each event below is raised only after the model has been changed, so a handler that
        /// reads ProgrammedToolbars sees the new state.
        /// </summary>
        public event ProgrammedToolbarsRefreshEventHandler ProgrammedToolbarsRefreshed;
        public event ProgrammedToolbarEventHandler ProgrammedToolbarUpdated;
        public event ProgrammedToolbarIDEventHandler ProgrammedToolbarDeleted;
        public event ProgrammedToolbarButtonEventHandler ProgrammedToolbarButtonStatusChanged;
        public event ProgrammedToolbarButtonEventHandler ProgrammedToolbarButtonAlerted;
        /// <summary>
        /// Despite its name, this event carries the whole toolbar and is raised when a toolbar's
        /// hidden flag changes, not a button's.
        /// </summary>
        public event ProgrammedToolbarEventHandler ProgrammedToolbarButtonHiddenChanged;
        #endregion

        /// <summary>
        /// The single store of toolbar state. It locks internally, so the controller adds no
        /// locking of its own.
        /// </summary>
        private ProgrammedToolbarModel m_model = new ProgrammedToolbarModel();
        private CASClient m_oClient;
        protected ProgrammedToolbarController(CASClient client)
        {
            m_oClient = client;
        }

        /// <summary>
        /// The model builds a new list on each read, so callers get a snapshot they can enumerate
        /// while updates continue. The toolbar objects in it are the model's own instances.
        /// </summary>
        public List<ProgrammedToolbarData> ProgrammedToolbars
        {
            get
            {
                return m_model.ProgrammedToolbars;
            }
        }

        /// <summary>
        /// Reply handler for PerformServerAction: it only writes the raw JSON to the trace and
        /// changes no state.
        /// </summary>
        private void OnPerformServerAction(ICASResponse response, object o)
        {
            ShoreTrace.TraceLn(ShoreTrace.Flags.eDefault, "ProgrammedToolbarController.OnPerformServerAction: " + response.JsonStr);
        }

        /// <summary>
        /// Perform a server action.
        /// </summary>
        /// <param name="nToolbarID">Toolbar ID (from ProgrammedButtonData).</param>
        /// <param name="nButtonID">Button index (from ProgrammedButtonData).</param>
        /// <param name="sCallID">Call ID for the action (current call being acted upon).</param>
        /// <param name="sTarget">Target of the action or empty string.</param>
        public void PerformServerAction(int nToolbarID, int nButtonID, string sCallID, string sTarget)
        {
            // The CASToolbars helper builds the request JSON from the four arguments.
            string sRequest = EvroTro.CAS.Api.Toolbars.CASToolbars.PerformServerActionJSON(nToolbarID, nButtonID, sCallID, sTarget);
            ShoreTrace.TraceLn(ShoreTrace.Flags.eUILog, "[ProgrammedToolbarController]PerformServerAction: request=" + sRequest);
            // The server's reply is handed to OnPerformServerAction instead of being parsed here.
            m_oClient.PostRequest(sRequest, OnPerformServerAction);
        }

        /// <summary>
        /// Raised only when at least one handler is attached. The other On methods below follow the
        /// same pattern and are virtual, so subclasses can intercept them.
        /// </summary>
        protected virtual void OnProgrammedToolbarsRefreshed(ProgrammedToolbarsRefreshEventArgs e)
        {
            if (ProgrammedToolbarsRefreshed != null)
            {
                ProgrammedToolbarsRefreshed(this, e);
            }
        }

        protected virtual void OnProgrammedToolbarUpdated(ProgrammedToolbarEventArgs e)
        {
            if (ProgrammedToolbarUpdated != null)
            {
                ProgrammedToolbarUpdated(this, e);
            }
        }

        protected virtual void OnProgrammedToolbarDeleted(ProgrammedToolbarIDEventArgs e)
        {
            if (ProgrammedToolbarDeleted != null)
            {
                ProgrammedToolbarDeleted(this, e);
            }
        }

        protected virtual void OnProgrammedToolbarButtonStatusChanged(ProgrammedToolbarButtonEventArgs e)
        {
            if (ProgrammedToolbarButtonStatusChanged != null)
            {
                ProgrammedToolbarButtonStatusChanged(this, e);
            }
        }

        protected virtual void OnProgrammedToolbarButtonAlerted(ProgrammedToolbarButtonEventArgs e)
        {
            if (ProgrammedToolbarButtonAlerted != null)
            {
                ProgrammedToolbarButtonAlerted(this, e);
            }
        }

        protected virtual void OnProgrammedToolbarButtonHiddenChanged(ProgrammedToolbarEventArgs e)
        {
            if (ProgrammedToolbarButtonHiddenChanged != null)
            {
                ProgrammedToolbarButtonHiddenChanged(this, e);
            }
        }

        /// <summary>
        /// Builds a status from optional JSON keys. Any key that is absent leaves that property at
        /// the ButtonStatus default. A null joStatus returns an empty status, never null, which
        /// later callers rely on. lTSEvent is the event's own timestamp and serves as the base for
        /// the relative connect times.
        /// </summary>
        private ProgrammedToolbarButtonData.ButtonStatus ReadButtonStatus(JsonObject joStatus, long lTSEvent)
        {
            ProgrammedToolbarButtonData.ButtonStatus oStatus = new ProgrammedToolbarButtonData.ButtonStatus();
            if (joStatus != null)
            {
                if (joStatus.Contains("flags"))
                {
                    oStatus.Flags = (ProgrammedToolbarButtonData.ButtonStatus.ButtonStatusFlags)JsonUtilities.JInt(joStatus, "flags");
                }

                if (joStatus.Contains("state-detail"))
                {
                    oStatus.StateDetail = (ProgrammedToolbarButtonData.ButtonStatus.ButtonStateDetail)JsonUtilities.JInt(joStatus, "state-detail");
                }

                if (joStatus.Contains("name"))
                {
                    oStatus.Name = JsonUtilities.JString(joStatus, "name");
                }

                if (joStatus.Contains("chm"))
                {
                    oStatus.CHM = (CallHandlingMode)JsonUtilities.JInt(joStatus, "chm");
                }

                if (joStatus.Contains("chn"))
                {
                    oStatus.CHN = JsonUtilities.JString(joStatus, "chn");
                }

                // A missing or non-array "call-info" skips the call list. Entries inside it that
                // are not JSON objects are skipped one by one.
                JsonArray joArrChain = joStatus["call-info"] as JsonArray;
                if (joArrChain != null)
                {
                    foreach (object oCall in joArrChain)
                    {
                        JsonObject joCall = oCall as JsonObject;
                        if (joCall != null)
                        {
                            // "timestamp-connect" is relative to the event timestamp. It is turned
                            // into an absolute DateTime against lTSEvent and then into ticks
                            // before it is stored on the call entry.
                            oStatus.AddCall(new ProgrammedToolbarButtonData.ButtonStatus.IndividualCallInfo(JsonUtilities.JString(joCall, "call-id"), JsonUtilities.JString(joCall, "conn-name"), JsonUtilities.JString(joCall, "conn-number"), (CallState)JsonUtilities.JInt(joCall, "state"), PCMUtilities.DateTimeToTick(PCMUtilities.RelativeCASTimestampToDateTime(JsonUtilities.JLong(joCall, "timestamp-connect"), lTSEvent)), JsonUtilities.JBool(joCall, "primary")));
                        }
                    }
                }
            }

            return oStatus;
        }

        /// <summary>
        /// Maps one button JSON object onto the ProgrammedToolbarButtonData constructor, casting
        /// numeric fields to their enums. A null input returns null, and callers treat null as
        /// "skip this entry".
        /// </summary>
        private ProgrammedToolbarButtonData ReadToolbarButton(JsonObject jo, long lTSEvent)
        {
            if (jo != null)
            {
                ProgrammedToolbarButtonData oButton = new ProgrammedToolbarButtonData(JsonUtilities.JInt(jo, "toolbar-id"),
                                                                                      JsonUtilities.JInt(jo, "button-index"),
                                                                                      JsonUtilities.JString(jo, "label"),
                                                                                      (ProgrammedToolbarButtonData.ButtonFlags)JsonUtilities.JInt(jo, "flags"),
                                                                                      (FunctionID)JsonUtilities.JInt(jo, "function"),
                                                                                      JsonUtilities.JString(jo, "target"),
                                                                                      JsonUtilities.JString(jo, "mailbox"),
                                                                                      JsonUtilities.JInt(jo, "call-stack-position"),
                                                                                      JsonUtilities.JInt(jo, "ring-delay"),
                                                                                      (CallHandlingMode)JsonUtilities.JInt(jo, "chm"),
                                                                                      (AudioPath)JsonUtilities.JInt(jo, "audio-path"),
                                                                                      (FunctionID)JsonUtilities.JInt(jo, "function-conn"),
                                                                                      (FunctionID)JsonUtilities.JInt(jo, "function-idle"),
                                                                                      JsonUtilities.JString(jo, "command-string"),
                                                                                      JsonUtilities.JString(jo, "server-string"),
                                                                                      JsonUtilities.JString(jo, "topic-string"),
                                                                                      JsonUtilities.JString(jo, "working-directory"),
                                                                                      JsonUtilities.JString(jo, "url"),
                                                                                      JsonUtilities.JString(jo, "group-name"),
                                                                                      JsonUtilities.JString(jo, "agent-id"),
                                                                                      (ProgrammedToolbarButtonData.ShowCID)JsonUtilities.JInt(jo, "show-cid"),
                                                                                      JsonUtilities.JString(jo, "code"),
                                                                                      (CallAction)JsonUtilities.JULong(jo, "call-actions"));
                // Uses the nested "status" object with the same event timestamp. When it is
                // missing, the button still gets a non-null, empty status.
                oButton.SetStatus(ReadButtonStatus(jo["status"] as JsonObject, lTSEvent));
                return oButton;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Reads a toolbar's id, name, global and hidden flags, and then its buttons. A null input
        /// returns null so the caller can skip it.
        /// </summary>
        private ProgrammedToolbarData ReadProgrammedToolbar(JsonObject jo, long lTSEvent)
        {
            if (jo != null)
            {
                ProgrammedToolbarData oData = new ProgrammedToolbarData(JsonUtilities.JInt(jo, "toolbar-id"),
                                                                        JsonUtilities.JString(jo, "name"),
                                                                        JsonUtilities.JBool(jo, "global"),
                                                                        JsonUtilities.JBool(jo, "hidden"));
                // SetButtons runs only when "buttons" is an array. Otherwise the toolbar keeps
                // whatever button list its constructor gave it.
                JsonArray joArrButtons = jo["buttons"] as JsonArray;
                if (joArrButtons != null)
                {
                    List<ProgrammedToolbarButtonData> listButtons = new List<ProgrammedToolbarButtonData>();
                    // Entries that are not JSON objects come back null from ReadToolbarButton and
                    // are dropped. The order of the remaining buttons follows the array.
                    foreach (object oButton in joArrButtons.ToArray())
                    {
                        ProgrammedToolbarButtonData oCompleteButton = ReadToolbarButton(oButton as JsonObject, lTSEvent);
                        if (oCompleteButton != null)
                        {
                            listButtons.Add(oCompleteButton);
                        }
                    }

                    oData.SetButtons(listButtons);
                }

                return oData;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Handles the full snapshot from the get-toolbars reply. One top-level "timestamp" is
        /// shared by every button in every toolbar. If "toolbars" is missing or not an array, the
        /// model is left untouched and no event fires.
        /// </summary>
        private void ProcessGetToolbars(string sJson)
        {
            JsonObject jo = JsonUtilities.ParseJsonObject(sJson);
            if (jo != null)
            {
                long lTSEvent = JsonUtilities.JLong(jo, "timestamp");
                JsonArray joArrPT = jo["toolbars"] as JsonArray;
                if (joArrPT != null)
                {
                    List<ProgrammedToolbarData> listToolbars = new List<ProgrammedToolbarData>();
                    foreach (object oPT in joArrPT.ToArray())
                    {
                        ProgrammedToolbarData oCompleteToolbar = ReadProgrammedToolbar(oPT as JsonObject, lTSEvent);
                        if (oCompleteToolbar != null)
                        {
                            listToolbars.Add(oCompleteToolbar);
                        }
                    }
                    // Replaces the whole model. The same list instance is then passed to the
                    // refresh event, so handlers see exactly what was stored.
                    m_model.SetProgrammedToolbars(listToolbars);

                    OnProgrammedToolbarsRefreshed(new ProgrammedToolbarsRefreshEventArgs(listToolbars));
                }
            }
        }

        /// <summary>
        /// A toolbar-updated event carries a complete toolbar. The model replaces any stored
        /// toolbar with the same id, or adds it if the id is new.
        /// </summary>
        private void ProcessToolbarUpdate(string sJson)
        {
            JsonObject joEvent = JsonUtilities.ParseJsonObject(sJson);
            if (joEvent != null)
            {
                ProgrammedToolbarData oData = ReadProgrammedToolbar(joEvent["toolbar"] as JsonObject, JsonUtilities.JLong(joEvent, "timestamp"));
                if (oData != null)
                {
                    m_model.UpdateProgrammedToolbar(oData);

                    OnProgrammedToolbarUpdated(new ProgrammedToolbarEventArgs(oData));
                }
            }
        }

        /// <summary>
        /// Treats toolbar id 0 as "no toolbar". With id 0 neither the model change nor the event
        /// happens.
        /// </summary>
        private void ProcessToolbarDeletion(string sJson)
        {
            JsonObject joEvent = JsonUtilities.ParseJsonObject(sJson);
            if (joEvent != null)
            {
                int nToolbarID = JsonUtilities.JInt(joEvent, "toolbar-id");
                if (nToolbarID != 0)
                {
                    m_model.DeleteProgrammedToolbar(nToolbarID);

                    OnProgrammedToolbarDeleted(new ProgrammedToolbarIDEventArgs(nToolbarID));
                }
            }
        }

        /// <summary>
        /// The model change is attempted first. The event is raised only if the toolbar exists
        /// after that, so an id the model has never seen produces no event.
        /// </summary>
        private void ProcessToolbarHidden(string sJson)
        {
            JsonObject joEvent = JsonUtilities.ParseJsonObject(sJson);
            if (joEvent != null)
            {
                int nToolbarID = JsonUtilities.JInt(joEvent, "toolbar-id");
                bool bHidden = JsonUtilities.JBool(joEvent, "hidden");
                m_model.UpdateProgrammedToolbarHidden(nToolbarID, bHidden);
                ProgrammedToolbarData oData = m_model.GetProgrammedToolbar(nToolbarID);
                if (oData != null)
                {
                    OnProgrammedToolbarButtonHiddenChanged(new ProgrammedToolbarEventArgs(oData));
                }
            }
        }

        /// <summary>
        /// ReadButtonStatus never returns null, so a status always reaches the model. The model
        /// ignores a zero toolbar id or a zero button index. The event is raised whenever the
        /// button can be found, and that lookup does not depend on whether the update ran.
        /// </summary>
        private void ProcessToolbarStatus(string sJson)
        {
            JsonObject joEvent = JsonUtilities.ParseJsonObject(sJson);
            if (joEvent != null)
            {
                int nToolbarID = JsonUtilities.JInt(joEvent, "toolbar-id");
                int nButton = JsonUtilities.JInt(joEvent, "button-index");
                ProgrammedToolbarButtonData.ButtonStatus oStatus = ReadButtonStatus(joEvent["button-status"] as JsonObject, JsonUtilities.JLong(joEvent, "timestamp"));
                m_model.UpdateProgrammedToolbarButtonStatus(nToolbarID, nButton, oStatus);
                ProgrammedToolbarButtonData oData = m_model.GetProgrammedToolbarButton(nToolbarID, nButton);
                if (oData != null)
                {
                    OnProgrammedToolbarButtonStatusChanged(new ProgrammedToolbarButtonEventArgs(oData));
                }
            }
        }

        /// <summary>
        /// Alerts change no state. The event just carries the button as it is currently stored, and
        /// nothing is raised if the toolbar or button is unknown.
        /// </summary>
        private void ProcessToolbarAlert(string sJson)
        {
            JsonObject joEvent = JsonUtilities.ParseJsonObject(sJson);
            if (joEvent != null)
            {
                int nToolbarID = JsonUtilities.JInt(joEvent, "toolbar-id");
                int nButton = JsonUtilities.JInt(joEvent, "button-index");
                ProgrammedToolbarButtonData oData = m_model.GetProgrammedToolbarButton(nToolbarID, nButton);
                if (oData != null)
                {
                    OnProgrammedToolbarButtonAlerted(new ProgrammedToolbarButtonEventArgs(oData));
                }
            }
        }

        /// <summary>
        /// Only the "get-toolbars" reply on this topic is handled. Any other message, or any other
        /// topic, is dropped.
        /// </summary>
        private void ProcessRequestResponse(ICASResponse response)
        {
            if (response != null && msr_sTopicName.Equals(response.Topic))
            {
                string sRequest = response.Message;
                if (sRequest == "get-toolbars")
                {
                    ProcessGetToolbars(response.JsonStr);
                }
            }
        }

        /// <summary>
        /// Entry point for subscribed server events. Each known message name maps to one Process
        /// method, and unknown messages are ignored. Button status and alert events are traced
        /// under eUIDetail, while the others use eDefault.
        /// </summary>
        public void OnProcessEvent(ICASEvent e)
        {
            if (e != null && msr_sTopicName.Equals(e.Topic))
            {
                string sMessage = e.Message;

                if (sMessage == "toolbar-updated-evt")
                {
                    ShoreTrace.TraceLn(ShoreTrace.Flags.eDefault, "[ProgrammedToolbarController]OnProcessEvent: " + e.JsonStr);
                    ProcessToolbarUpdate(e.JsonStr);
                }
                else if (sMessage == "toolbar-deleted-evt")
                {
                    ShoreTrace.TraceLn(ShoreTrace.Flags.eDefault, "[ProgrammedToolbarController]OnProcessEvent: " + e.JsonStr);
                    ProcessToolbarDeletion(e.JsonStr);
                }
                else if (sMessage == "toolbar-hidden-evt")
                {
                    ShoreTrace.TraceLn(ShoreTrace.Flags.eDefault, "[ProgrammedToolbarController]OnProcessEvent: " + e.JsonStr);
                    ProcessToolbarHidden(e.JsonStr);
                }
                else if (sMessage == "toolbar-button-status-evt")
                {
                    ShoreTrace.TraceLn(ShoreTrace.Flags.eUIDetail, "[ProgrammedToolbarController]OnProcessEvent: " + e.JsonStr);
                    ProcessToolbarStatus(e.JsonStr);
                }
                else if (sMessage == "toolbar-button-alert-evt")
                {
                    ShoreTrace.TraceLn(ShoreTrace.Flags.eUIDetail, "[ProgrammedToolbarController]OnProcessEvent: " + e.JsonStr);
                    ProcessToolbarAlert(e.JsonStr);
                }
            }
        }

        /// <summary>
        /// Bulk initialization sends exactly one request, the get-toolbars query. Its reply comes
        /// back through BulkInitializationResponseCallback.
        /// </summary>
        public string[] GetBulkInitializationRequests()
        {
            return new string[] { CASToolbars.GetToolbarsJSON(true) };
        }

        public CASSubscription[] GetBulkInitializationSubscriptions()
        {
            // Two subscriptions on the same topic, one for "config" and one for "status". The
            // events that OnProcessEvent handles arrive through them.
            return new CASSubscription[] { new CASSubscription(msr_sTopicName, "config"), new CASSubscription(msr_sTopicName, "status") };
        }

        /// <summary>
        /// Traces the raw reply, then lets ProcessRequestResponse filter it by topic and message.
        /// </summary>
        public void BulkInitializationResponseCallback(ICASResponse response, object oParams)
        {
            ShoreTrace.TraceLn(ShoreTrace.Flags.eDefault, "ProgrammedToolbarController.BulkInitializationResponseCallback: " + response.JsonStr);
            ProcessRequestResponse(response);
        }

        /// <summary>
        /// Holds nothing to release. The client, the model and any attached event handlers are left
        /// as they are.
        /// </summary>
        public void Dispose()
        {

        }
    }
}
