using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Jayrock.Json;

namespace EvroTro.CAS.Api.Telephony {
  public static class CASTelephony {

    #region JSON Fragment Methods for the CASTelephony Class
    private static void AddRequestHeaders(JsonObject jo, string sMessage) {
      JsonUtilities.AddRequestHeaders(jo, "tel", sMessage);
    }

    #region Get calls
    /// <summary>
    /// Create a "get-ext-props" request JSON string.
    /// </summary>
    /// <returns>The JSON string message for an RPC request to get extension properties (example below).
    /// {"to":"tel","message":"get-ext-props"}</returns>
    public static string GetExtPropsJson() {
      JsonObject jo = new JsonObject();
      AddRequestHeaders(jo, "get-ext-props");
      return jo.ToString();
    }

    /// <summary>
    /// Create a "get-soft-phone-params" request JSON string.
    /// </summary>
    /// <returns>The JSON string message for an RPC request to get soft-phone parameters (example below).
    /// {"to":"tel","message":"get-soft-phone-params"}</returns>
    public static string GetSoftPhoneParamsJson() {
      JsonObject jo = new JsonObject();
      AddRequestHeaders(jo, "get-soft-phone-params");
      return jo.ToString();
    }

    /// <summary>
    /// Create a "get-video-params" request JSON string.
    /// </summary>
    /// <returns>The JSON string message for an RPC request to get video parameters (example below).
    /// {"to":"tel","message":"get-video-params"}</returns>
    public static string GetVideoParamsJson() {
      JsonObject jo = new JsonObject();
      AddRequestHeaders(jo, "get-video-params");
      return jo.ToString();
    }

    /// <summary>
    /// Create a "set-default-trunk-access-code request JSON string.
    /// </summary>
    /// <param name="tac">Code to include with all dialed numbers.</param>
    /// <returns>JSON string mesage of a set-default-trunk-access-code RPC request.</returns>
    public static string GetSetDefaultTACJson(int tac) {
      JsonObject jo = new JsonObject();
      AddRequestHeaders(jo, "set-default-trunk-access-code");
      jo.Put("default-trunk-access-code", tac);
      return jo.ToString();
    }

    /// <summary>
    /// Create a "get-calls" request JSON string.
    /// </summary>
    /// <returns>The JSON message for an RPC request to get the calls on the user's phone (example below).
    ///{"to":"tel","message":"get-calls"}</returns>
    public static string GetCallsJson() {
      return GetCallsJson(null);
    }

    /// <summary>
    /// Create a "get-calls" request JSON string.
    /// </summary>
    /// <param name="sExt">Extension of the calls to be returned. If extension is null or empty 
    /// the CAS for the user's extension is used.</param>
    /// <returns>The JSON message for an RPC request to get the calls on the user's phone (example below).
    ///{"to":"tel","message":"get-calls","ext":123}</returns>
    public static string GetCallsJson(string sExt) {
      JsonObject jo = new JsonObject();
      AddRequestHeaders(jo, "get-calls");
      if (!string.IsNullOrEmpty(sExt)) {
        jo.Put("ext", sExt);
      }
      return jo.ToString();
    }

    /// <summary>
    /// Create a "get-calls-pickable" request JSON string
    /// </summary>
    /// <param name="sExt">Extension whose ringing call will be picked up.</param>
    /// <returns>The JSON message for an RPC request to get the calls that can be picked on the sExt (example below).
    ///{"to":"tel","message":"get-calls-pickable","ext":123}</returns>
    public static string GetGetCallsPickableJson(string sExt) {
      JsonObject jo = new JsonObject();
      AddRequestHeaders(jo, "get-calls-pickable");
      jo.Put("ext", sExt);
      return jo.ToString();
    }
    /// <summary>
    /// Create a "get-calls-unparkable" request JSON string.
    /// </summary>
    /// <param name="sExt">Extension whose call will be unparked.</param>
    /// <returns>The JSON message for an RPC request to get the calls that can be unparked on the sExt (example below).
    ///{"to":"tel","message":"get-calls-unparkable","ext":123}</returns>
    public static string GetGetCallsUnparkableJson(string sExt) {
      JsonObject jo = new JsonObject();
      AddRequestHeaders(jo, "get-calls-unparkable");
      jo.Put("ext", sExt);
      return jo.ToString();
    }
    #endregion

    #region make/guided call transfer variants
    /// <summary>
    /// Create a "make-call" request JSON string.
    /// </summary>
    /// <param name="sDest">Phone number of the call recipient.</param>
    /// <param name="sNameHint">Caller identification to be display on the recipient's phone.</param>
    /// <param name="nCallType">Caller classification (e.g., local, long distance, etc.).</param>
    /// <param name="bGuidedConfTransfer">
    /// If true, put the active, connected call in Guided Transfer mode. This allows the
    /// other party used in the future as a target for a conference call or a transfer.
    /// It does not initiate the conference or transfer.
    /// </param>
    /// <returns>The JSON message for an RPC request to initiate an outbound phone call (example below).
    ///{"to":"tel","message":"make-call","dest":15555550100,"name-hint":"Alex"}</returns>
    public static string GetMakeCallJson(string sDest, string sNameHint, int nCallType, bool bGuidedConfTransfer) {
      JsonObject jo = new JsonObject();
      AddRequestHeaders(jo, "make-call");
      jo.Put("dest", sDest);
      if (!string.IsNullOrEmpty(sNameHint)) {
        jo.Put("name-hint", sNameHint);
      }
      if (nCallType != 0) {
        jo.Put("call-type", nCallType);
      }
      if (bGuidedConfTransfer) {
        jo.Put("guided-conf-transfer", true);
      }
      return jo.ToString();
    }

    /// <summary>
    /// Create a "make-call-mb" request JSON string.
    /// </summary>
    /// <param name="sDest">Phone number of the voice mail box to call.</param>
    /// <param name="bGuidedConfTransfer">
    /// If true, put the active, connected call in Guided Transfer mode. This allows the
    /// other party used in the future as a target for a conference call or a transfer.
    /// It does not initiate the conference or transfer.
    /// </param>
    /// <returns>The JSON message for an RPC request to call a voice mail box (example below).
    ///{"to":"tel","message":"make-call-mb","dest":15555550100}</returns>
    public static string GetMakeCallMailboxJson(string sDest, bool bGuidedConfTransfer) {
      JsonObject jo = new JsonObject();
      AddRequestHeaders(jo, "make-call-mb");
      jo.Put("dest", sDest);
      if (bGuidedConfTransfer) {
        jo.Put("guided-conf-transfer", true);
      }
      return jo.ToString();
    }
    #endregion

    #region Barge/Monitor/Coach variants
    /// <summary>
    /// Create a "barge" request JSON string.
    /// </summary>
    /// <param name="sDest">Phone number to barge into (phone is busy and on a call).</param>
    /// <returns>The JSON message for an RPC request to barge into an existing call (example below).
    /// {"to":"tel","message":"barge","dest":99999}</returns>
    public static string GetBargeInJson(string sDest) {
      JsonObject jo = new JsonObject();
      AddRequestHeaders(jo, "barge");
      jo.Put("dest", sDest);
      return jo.ToString();
    }

    /// <summary>
    /// Create a "sil-mon" request JSON string.
    /// </summary>
    /// <param name="sDest">Phone number to silently monitor (phone is busy and on a call).</param>
    /// <returns>The JSON message for an RPC request to silently monitor another phone (example below).
    /// {"to":"tel","message":"sil-mon","dest":99999}</returns>
    public static string GetSilentMonitorJson(string sDest) {
      JsonObject jo = new JsonObject();
      AddRequestHeaders(jo, "sil-mon");
      jo.Put("dest", sDest);
      return jo.ToString();
    }

    /// <summary>
    /// Create a "sil-coach" request JSON string.
    /// </summary>
    /// <param name="sDest">Phone number to silent coach (phone is busy and on a call).</param>
    /// <returns>The JSON message for an RPC request to silent coach another phone (example below).
    /// {"to":"tel","message":"sil-coach","dest":99999}</returns>
    public static string GetSilentCoachJson(string sDest) {
      JsonObject jo = new JsonObject();
      AddRequestHeaders(jo, "sil-coach");
      jo.Put("dest", sDest);
      return jo.ToString();
    }
    #endregion

    #region pickup/unpark/intercom variants
    /// <summary>
    /// Create a "pickup" request JSON string.
    /// </summary>
    /// <param name="sDest">Phone number to pickup (phone is ringing).</param>
    /// <returns>The JSON message for an RPC request to pickup a ringing call (example below).
    ///{"to":"tel","message":"pickup","dest":99999}</returns>
    public static string GetPickupAddressJson(string sDest) {
      JsonObject jo = new JsonObject();
      AddRequestHeaders(jo, "pickup");
      jo.Put("dest", sDest);
      return jo.ToString();
    }

    /// <summary>
    /// Create a "unpark" request JSON string.
    /// </summary>
    /// <param name="sDest">Phone number to unpark (the phone has a parked call to dial).</param>
    /// <returns>The JSON message for an RPC request to unpark a call (example below).
    ///{"to":"tel","message":"unpark","dest":99999}</returns>
    public static string GetUnparkAddressJson(string sDest) {
      JsonObject jo = new JsonObject();
      AddRequestHeaders(jo, "unpark");
      jo.Put("dest", sDest);
      return jo.ToString();
    }

    /// <summary>
    /// Create a "pickup-unpark" request JSON string.
    /// </summary>
    /// <param name="sDest">Phone number to pickup or unpark.</param>
    /// <param name="nPreference">If preference is zero, pickup
    /// the ringing or unpark the recording call. If preference is 1, unpark the
    /// monitored call. If preference is 2, unpark a park-paged call.</param>
    /// <returns>The JSON message for an RPC request to pickup a ringing call or unpark an existing call (example below).
    ///{"to":"tel","message":"pickup-unpark","dest":99999}</returns>
    public static string GetPickupOrUnparkAddressJson(string sDest, int nPreference) {
      JsonObject jo = new JsonObject();
      AddRequestHeaders(jo, "pickup-unpark");
      jo.Put("dest", sDest);
      if (nPreference != 0) {
        jo.Put("preference", nPreference);
      }
      return jo.ToString();
    }

    /// <summary>
    /// Create a "pickup-nb" request JSON string.
    /// </summary>
    /// <returns>The JSON message for an RPC to pickup a ringing night bell call (example below).
    ///{"to":"tel","message":"pickup-nb"}</returns>
    public static string GetPickupNightBellJson() {
      JsonObject jo = new JsonObject();
      AddRequestHeaders(jo, "pickup-nb");
      return jo.ToString();
    }

    /// <summary>
    /// Create a "pickup-call" request JSON string.
    /// </summary>
    /// <param name="sDest">Phone number to pickup (phone is ringing).</param>
    /// <param name="sCallID">GUID of call to pickup.</param>
    /// <returns>The JSON message for an RPC request to pickup a ringing call (example below).
    /// {"to":"tel","message":"pickup-call","dest":99999,"call-id":"5000000-1000000-5000000-199999"}</returns>
    public static string GetPickupCallJson(string sDest, string sCallID) {
      JsonObject jo = new JsonObject();
      AddRequestHeaders(jo, "pickup-call");
      jo.Put("dest", sDest);
      jo.Put("call-id", sCallID);
      return jo.ToString();
    }

    /// <summary>
    /// Create a "unpark-call" request JSON string.
    /// </summary>
    /// <param name="sDest">Phone number to unpark (a parked call to dial).</param>
    /// <param name="sCallID">GUID of call to unpark.</param>
    /// <returns>The JSON message for an RPC request to unpark a call (example below).
    /// {"to":"tel","message":"unpark-call","dest":99999,"call-id":"5000000-1000000-5000000-199999"}</returns>
    public static string GetUnparkCallJson(string sDest, string sCallID) {
      JsonObject jo = new JsonObject();
      AddRequestHeaders(jo, "unpark-call");
      jo.Put("dest", sDest);
      jo.Put("call-id", sCallID);
      return jo.ToString();
    }

    /// <summary>
    /// Create a "pickup-unpark-call" request JSON string.
    /// </summary>
    /// <param name="sDest">Phone number to pickup or unpark.</param>
    /// <param name="sCallID">GUID of call to pickup or unpark.</param>
    /// <returns>The JSON message for an RPC request to pickup a ringing call or unpark an existing call (example below).
    ///{"to":"tel","message":"pickup-unpark-call","dest":99999,"call-id":"5000000-1000000-5000000-199999"}</returns>
    public static string GetPickupOrUnparkCallJson(string sDest, string sCallID) {
      JsonObject jo = new JsonObject();
      AddRequestHeaders(jo, "pickup-unpark-call");
      jo.Put("dest", sDest);
      jo.Put("call-id", sCallID);
      return jo.ToString();
    }

    /// <summary>
    /// Create an "overhead-page" request JSON string.
    /// </summary>
    /// <returns>The JSON message for an RPC request to start an overhead page (example below).
    /// {"to":"tel","message":"overhead-page"}</returns>
    public static string GetOverheadPageJson() {
      JsonObject jo = new JsonObject();
      AddRequestHeaders(jo, "overhead-page");
      return jo.ToString();
    }
    #endregion

   /// <summary>
    /// Create a "answer" request JSON string.
    /// </summary>
    /// <param name="sCallID">GUID of call to dial out.</param>
    /// <returns>The JSON message for an RPC request to answer a call (example below).
    ///{"to":"tel","message":"answer","call-id":"5000000-1000000-5000000-199999"}</returns>
    public static string GetAnswerCallJson(string sCallID) {
      JsonObject jo = new JsonObject();
      AddRequestHeaders(jo, "answer");
      jo.Put("call-id", sCallID);
      return jo.ToString();
    }

    #region Hold variants
    /// <summary>
    /// Create a "hold" request JSON string.
    /// </summary>
    /// <param name="sCallID">GUID of call to dial out.</param>
    /// <returns>The JSON message for an RPC request to put a call on hold (example below).
    ///{"to":"tel","message":"hold","call-id":"5000000-1000000-5000000-199999"}</returns>
    public static string GetHoldCallJson(string sCallID) {
      JsonObject jo = new JsonObject();
      AddRequestHeaders(jo, "hold");
      jo.Put("call-id", sCallID);
      return jo.ToString();
    }

    /// <summary>
    /// Create a "hold" request JSON string for one party of a call.
    /// </summary>
    /// <param name="sCallID">GUID of the call.</param>
    /// <param name="nPartyID">The leg or party ID of the party to put on hold.</param>
    /// <returns>The JSON message for an RPC request to put a party on hold (example below).
    /// {"to":"tel","message":"hold","call-id":"5000000-1000000-5000000-199999","party-id":99}</returns>
    public static string GetHoldPartyJson(string sCallID, int nPartyID) {
      JsonObject jo = new JsonObject();
      AddRequestHeaders(jo, "hold");
      jo.Put("call-id", sCallID);
      jo.Put("party-id", nPartyID);
      return jo.ToString();
    }
    #endregion

    #region Drop variants
    /// <summary>
    /// Create a "drop" request JSON string.
    /// </summary>
    /// <param name="sCallID">GUID of call to dial out.</param>
    /// <returns>The JSON message for an RPC request to drop a call (example below).
    /// {"to":"tel","message":"drop","call-id":"5000000-1000000-5000000-199999"}</returns>
    public static string GetDropCallJson(string sCallID) {
      return GetDropCallJson(sCallID, false);
    }

    /// <summary>
    /// Create a "drop" variant request JSON string.
    /// </summary>
    /// <param name="sCallID">GUID of call to dial out.</param>
    /// <param name="bNoQueryContinue">Pass no-query-continue with value to true.</param>
    /// <returns>The JSON message for an RPC request to drop a call (example below).
    /// {"to":"tel","message":"drop","call-id":"5000000-1000000-5000000-199999","no-query-continue":true}</returns>
    public static string GetDropCallJson(string sCallID, bool bNoQueryContinue) {
      JsonObject jo = new JsonObject();
      AddRequestHeaders(jo, "drop");
      jo.Put("call-id", sCallID);
      jo.Put("no-query-continue", bNoQueryContinue);
      return jo.ToString();
    }

    /// <summary>
    /// Create a "drop-party" request JSON string.
    /// </summary>
    /// <param name="sCallID">GUID of call to dial out.</param>
    /// <param name="nPartyID">The leg or party ID of the party to drop from a conference.</param>
    /// <returns>The JSON message for an RPC request to drop a call (example below).
    /// {"to":"tel","message":"drop-party","call-id":"5000000-1000000-5000000-199999","party-id":99}</returns>
    public static string GetDropPartyJson(string sCallID, int nPartyID){
      JsonObject jo = new JsonObject();
      AddRequestHeaders(jo, "drop-party");
      jo.Put("call-id", sCallID);
      jo.Put("party-id", nPartyID);
      return jo.ToString();
    }
    #endregion

    #region Mute variants
    /// <summary>
    /// Create a "mute-party" request JSON string.
    /// </summary>
    /// <param name="sCallID">GUID of call to dial out.</param>
    /// <param name="nPartyID">The leg or party ID of the party to dial out.</param>
    /// <returns>The JSON message for an RPC request to mute-party (example below).
    /// {"to":"tel","message":"mute-party","call-id":"5000000-1000000-5000000-199999","party-id":99}</returns>
    public static string GetMutePartyJson(string sCallID, int nPartyID) {
      JsonObject jo = new JsonObject();
      AddRequestHeaders(jo, "mute-party");
      jo.Put("call-id", sCallID);
      jo.Put("party-id", nPartyID);
      return jo.ToString();
    }

    /// <summary>
    /// Create a "unmute-party" request JSON string.
    /// </summary>
    /// <param name="sCallID">GUID of call to dial out.</param>
    /// <param name="nPartyID">The leg or party ID of the party to dial out.</param>
    /// <returns>The JSON message for an RPC request to unmute-party (example below).
    /// {"to":"tel","message":"unmute-party","call-id":"5000000-1000000-5000000-199999","party-id":99}</returns>
    public static string GetUnmutePartyJson(string sCallID, int nPartyID) {
      JsonObject jo = new JsonObject();
      AddRequestHeaders(jo, "unmute-party");
      jo.Put("call-id", sCallID);
      jo.Put("party-id", nPartyID);
      return jo.ToString();
    }
    #endregion

    #region To VM or AA variants
    /// <summary>
    /// Create a "to-vm" request JSON string.
    /// </summary>
    /// <param name="sCallID">GUID of call to dial out.</param>
    /// <returns>The JSON message for an RPC request to immediately transfer a call to VM (example below).
    /// {"to":"tel","message":"to-vm","call-id":"5000000-1000000-5000000-199999"}</returns>
    public static string GetToVMCallJson(string sCallID) {
      return GetToVMCallJson(sCallID, false);
    }

    /// <summary>
    /// Create a "to-vm" variant request JSON string.
    /// </summary>
    /// <param name="sCallID">GUID of call to dial out.</param>
    /// <param name="bNoQueryContinue">Pass no-query-continue with value to true.</param>
    /// <returns>The JSON message for an RPC request to immediately transfer a call to VM (example below).
    /// {"to":"tel","message":"to-vm","call-id":"5000000-1000000-5000000-199999","no-query-continue":true}</returns>
    public static string GetToVMCallJson(string sCallID, bool bNoQueryContinue) {
      JsonObject jo = new JsonObject();
      AddRequestHeaders(jo, "to-vm");
      jo.Put("call-id", sCallID);
      jo.Put("no-query-continue", bNoQueryContinue);
      return jo.ToString();
    }

    /// <summary>
    /// Create a "to-aa" request JSON string.
    /// </summary>
    /// <param name="sCallID">GUID of call to dial out.</param>
    /// <returns>The JSON message for an RPC request to immediately transfer a call to AA (example below).
    /// {"to":"tel","message":"to-aa","call-id":"5000000-1000000-5000000-199999"}</returns>
    public static string GetToAACallJson(string sCallID) {
      return GetToAACallJson(sCallID, false);
    }

    /// <summary>
    /// Create a "to-aa" variant request JSON string.
    /// </summary>
    /// <param name="sCallID">GUID of call to dial out.</param>
    /// <param name="bNoQueryContinue">Pass no-query-continue with value to true.</param>
    /// <returns>The JSON message for an RPC request to immediately transfer a call to AA (example below).
    /// {"to":"tel","message":"to-aa","call-id":"5000000-1000000-5000000-199999","no-query-continue":true}</returns>
    public static string GetToAACallJson(string sCallID, bool bNoQueryContinue) {
      JsonObject jo = new JsonObject();
      AddRequestHeaders(jo, "to-aa");
      jo.Put("call-id", sCallID);
      jo.Put("no-query-continue", bNoQueryContinue);
      return jo.ToString();
    }
    #endregion

    #region transfer/transfer-to-* variants
    /// <summary>
    /// Create a "transfer" request JSON string.
    /// </summary>
    /// <param name="sCallID">GUID of call to dial out.</param>
    /// <param name="sDest">The new phone number (leg) for the connected call. The other leg is dropped.</param>
    /// <param name="sNameHint">Name to associate with the new phone number (leg)</param>
    /// <param name="nCallType">Classification for the new outbound call (long distance, local, etc.).</param>
    /// <param name="bBlind">True for blind transfer, false to allow pre-transfer interaction with the party.</param>
    /// <param name="sVideoSDP">
    /// If the originating call is a video call, and the video session is to be transferred to 
    /// the new destination number, set sVideoSDP to the video session descriptor. Otherwise it
    /// should be empty or null.
    /// </param>
    /// <returns>The JSON message for an RPC request to transfer one call into the other destination (example below).
    /// {"to":"tel","message":"transfer","call-id":"5000000-1000000-5000000-199999","dest":15555550100}</returns>
    public static string GetTransferCallJson(string sCallID, string sDest, string sNameHint, int nCallType, bool bBlind,
      string sVideoSDP) {
      JsonObject jo = new JsonObject();
      AddRequestHeaders(jo, "transfer");
      jo.Put("call-id", sCallID);
      jo.Put("dest", sDest);
      if (!string.IsNullOrEmpty(sNameHint)) {
        jo.Put("name-hint", sNameHint);
      }
      if (nCallType != 0) {
        jo.Put("call-type", nCallType);
      }
      jo.Put("blind", bBlind);
      if (!string.IsNullOrEmpty(sVideoSDP)) {
        jo.Put("video-sdp", sVideoSDP);
      }
      return jo.ToString();
    }

    /// <summary>
    /// Create a "transfer-to-mb" request JSON string.
    /// </summary>
    /// <param name="sCallID">GUID of call to dial out.</param>
    /// <param name="sDest">The Number of the voice mail server to transfer the call to.</param>
    /// <returns>The JSON message for an RPC request to transfer one call to a voice mailbox (example below).
    /// {"to":"tel","message":"transfer-to-mb","call-id":"5000000-1000000-5000000-199999","dest":15555550100}</returns>
    public static string GetTransferToMailboxJson(string sCallID, string sDest) {
      JsonObject jo = new JsonObject();
      AddRequestHeaders(jo, "transfer-to-mb");
      jo.Put("call-id", sCallID);
      jo.Put("dest", sDest); 
      return jo.ToString();
    }
    #endregion

    #region conference variants
    /// <summary>
    /// Conference a third leg into an existing conversation.
    /// </summary>
    /// <param name="sCallID">GUID of call to dial out.</param>
    /// <param name="sDest">The the Number of the phone to conference in.</param>
    /// <param name="sNameHint">Name to associate with the new phone number (leg)</param>
    /// <param name="nCallType">Classification for the new outbound call (long distance, local, etc.).</param>
    /// <param name="bBlind">Not all phones support blind conferencing. When bBlind is set to false the existing call
    /// is put on hold momentarily until either the blind transfer is made or the transfer is canceled. Some phones
    /// may report an error condition in the first case.</param>
    /// <returns>The JSON message for an RPC request to conference in another phone (example below).
    /// {"to":"tel","message":"conference","call-id":"5000000-1000000-5000000-199999","dest":15555550100}</returns>
    public static string GetConferenceCallJson(string sCallID, string sDest, string sNameHint, int nCallType, bool bBlind) {
      JsonObject jo = new JsonObject();
      AddRequestHeaders(jo, "conference");
      jo.Put("call-id", sCallID);
      jo.Put("dest", sDest);
      if (!string.IsNullOrEmpty(sNameHint)) {
        jo.Put("name-hint", sNameHint);
      }
      if (nCallType != 0) {
        jo.Put("call-type", nCallType);
      }
      jo.Put("blind", bBlind);
      return jo.ToString();
    }

    /// <summary>
    /// Conference multiple legs into an existing conversation.
    /// </summary>
    /// <param name="sCallID">GUID of call to dial out.</param>
    /// <param name="bBlind">Not all phones support blind conferencing. When bBlind is set to false the existing call
    /// is put on hold momentarily until either the conference is initiated or the transfer canceled. Some phones
    /// may report an error condition in the first case.</param>
    /// <param name="dictDestsNameHints">
    /// Dictionary containing the phone numbers to include in the conference and the respective name hints
    /// for each.
    /// </param>
    /// <returns>The JSON message for an RPC request to conference in the given parties.</returns>
    public static string GetConferenceMultipleCallsJson(string sCallID, bool bBlind, Dictionary<string, string> dictDestsNameHints) {
      JsonArray ja = new JsonArray();
      if (dictDestsNameHints != null) {
        JsonObject jo;
        string sNameHint;
        foreach (string sDest in dictDestsNameHints.Keys) { // dests
          sNameHint = dictDestsNameHints[sDest];
          jo = new JsonObject();
          jo.Put("dest", sDest);
          if (!string.IsNullOrEmpty(sNameHint)) {
            jo.Put("name-hint", sNameHint);
          }
          ja.Add(jo);
        }
      }
      JsonObject jo2 = new JsonObject();
      AddRequestHeaders(jo2, "conference-multi");
      jo2.Put("call-id", sCallID);
      jo2.Put("blind", bBlind);
      jo2.Put("parties", ja);

      return jo2.ToString();
    }

    /// <summary>
    /// Complete or cancel the transfer of a conversation using a blind request JSON string.
    /// </summary>
    /// <param name="bComplete">
    /// True to complete the transfer, otherwise, cancel it.
    /// </param>
    /// <returns>The JSON message for an RPC request to complete or cancel a conference/transfer (example below).
    /// {"to":"tel","message":"complete-conf-transfer","complete":true}</returns>
    public static string GetCompleteTransferConferenceJson(bool bComplete) {
      JsonObject jo = new JsonObject();
      AddRequestHeaders(jo, "complete-conf-transfer");
      jo.Put("complete", bComplete);
      return jo.ToString();
    }
    #endregion

    #region Transfer/Conference to existing/connected variants

    /// <summary>
    /// Create a "continue-call-action" request JSON string.
    /// </summary>
    /// <param name="nRequest"></param>
    /// <param name="bComplete"></param>
    /// <returns></returns>
    public static string GetContinueCallActionJson(int nRequest, bool bComplete) {
      JsonObject jo = new JsonObject();
      AddRequestHeaders(jo, "continue-call-action");
      jo.Put("request", nRequest);
      jo.Put("complete", bComplete);
      return jo.ToString();
    }

    /// <summary>
    /// Create a "transfer-to-existing" request JSON string.
    /// </summary>
    /// <param name="sCallIDFrom">GUID of existing call to serve as "from" party.</param>
    /// <param name="sCallIDTo">GUID of the existing call to serve as the "to" party.</param>
    /// <returns>The JSON message for an RPC request to transfer a connected call to an existing call (example below).
    /// {"to":"tel","message":"transfer-to-existing","call-id-from":"5000000-1000000-5000000-199998","call-id-to":"5000000-1000000-5000000-199999"}</returns>
    public static string GetTransferToExistingJson(string sCallIDFrom, string sCallIDTo) { // from x to y
      JsonObject jo = new JsonObject();
      AddRequestHeaders(jo, "transfer-to-existing");
      jo.Put("call-id-from", sCallIDFrom);
      jo.Put("call-id-to", sCallIDTo);
      return jo.ToString();
    }

    /// <summary>
    /// Create a "transfer-to-connected" request JSON string.
    /// </summary>
    /// <param name="sCallID">The current call GUID used by the performer of the transfer
    /// as the "from" party in the transfer.</param>
    /// <param name="bCancelGuidedConfTransfer">If true, the guided goferenced/transfer mode is 
    /// cancelled right after the transfer is completed. When false, it is the caller's 
    /// responsibility to turn off the guided mode.</param>
    /// <returns>The JSON message for an RPC request to transfer a connected call to another connected call (example below).
    /// {"to":"tel","message":"transfer-to-connected","call-id":"5000000-1000000-5000000-199998"}</returns>
    public static string GetTransferToConnectedJson(string sCallID, bool bCancelGuidedConfTransfer) {
      JsonObject jo = new JsonObject();
      AddRequestHeaders(jo, "transfer-to-connected");
      jo.Put("call-id", sCallID);
      if (bCancelGuidedConfTransfer) {
        jo.Put("cancel-guided-conf-transfer", true);
      }
      return jo.ToString();
    }
       
    /// <summary>
    /// Create a "join-with-existing" request JSON string.
    /// </summary>
    /// <param name="sCallIDAdd">GUID of new call to join to existing call.</param>
    /// <param name="sCallIDExisting">GUID of existing call to join new call to.</param>
    /// <returns>The JSON message for an RPC request to join a new call with an existing call (example below).
    /// {"to":"tel","message":"join-with-existing","call-id-add":"5000000-1000000-5000000-199998",
    /// "call-id-existing":"5000000-1000000-5000000-199999"}</returns>
    public static string GetJoinWithExistingJson(string sCallIDAdd, string sCallIDExisting) {
      JsonObject jo = new JsonObject();
      AddRequestHeaders(jo, "join-with-existing");
      jo.Put("call-id-add", sCallIDAdd);
      jo.Put("call-id-existing", sCallIDExisting);
      return jo.ToString();
    }

    /// <summary>
    /// Create a "join-with-conn" request JSON string.
    /// </summary>
    /// <param name="sCallID">The current call GUID, and the performer of the join.</param>
    /// <param name="bCancelGuidedConfTransfer">If true, guided conf/transfer mode is cancelled 
    /// after the join is complete. When false, the caller must turn off the guided mode themselves.</param>
    /// <returns>The JSON message for an RPC request to join two connected calls (example below).
    /// {"to":"tel","message":"join-with-conn","call-id":"5000000-1000000-5000000-199998"}</returns>
    public static string GetJoinWithConnectedJson(string sCallID, bool bCancelGuidedConfTransfer) {
      JsonObject jo = new JsonObject();
      AddRequestHeaders(jo, "join-with-conn");
      jo.Put("call-id", sCallID);
      if (bCancelGuidedConfTransfer) {
        jo.Put("cancel-guided-conf-transfer", true);
      }
      return jo.ToString();
    }

    #endregion

    #region park variants

    /// <summary>
    /// Create a "park" request JSON string.
    /// </summary>
    /// <param name="sCallID">GUID of call to dial out.</param>
    /// <param name="sDest">The Number of the phone to park the call to.</param>
    /// <returns>The JSON message for an RPC request to park a call (example below).
    /// {"to":"tel","message":"park","call-id":"5000000-1000000-5000000-199999","dest":15555550100}</returns>
    public static string GetParkCallJson(string sCallID, string sDest) {
      JsonObject jo = new JsonObject();
      AddRequestHeaders(jo, "park");
      jo.Put("call-id", sCallID);
      jo.Put("dest", sDest);
      return jo.ToString();
    }

    /// <summary>
    /// Create a "park-page" request JSON string.
    /// </summary>
    /// <param name="sCallID">GUID of call to dial out.</param>
    /// <param name="sDest">The Number of the phone to park the call to.</param>
    /// <returns>The JSON message for an RPC request to park a call and send overhead page (example below).
    /// {"to":"tel","message":"park-page","call-id":"5000000-1000000-5000000-199999","dest":15555550100}</returns>
    public static string GetParkAndPageJson(string sCallID, string sDest) {
      JsonObject jo = new JsonObject();
      AddRequestHeaders(jo, "park-page");
      jo.Put("call-id", sCallID);
      jo.Put("dest", sDest);
      return jo.ToString();
    }

    /// <summary>
    /// Create a "park-intercom" request JSON string.
    /// </summary>
    /// <param name="sCallID">GUID of call to dial out.</param>
    /// <param name="sDest">The Number of the phone to park the call to using intercom channel.</param>
    /// <returns>The JSON message for an RPC request to park a call and notify over intercom (example below).
    /// {"to":"tel","message":"park-intercom","call-id":"5000000-1000000-5000000-199999","dest":15555550100}</returns>
    public static string GetParkAndIntercomJson(string sCallID, string sDest) {
      JsonObject jo = new JsonObject();
      AddRequestHeaders(jo, "park-intercom");
      jo.Put("call-id", sCallID);
      jo.Put("dest", sDest);
      return jo.ToString();
    }

    #endregion

    #region barge-into-mon and silmon-coached variants

    /// <summary>
    /// Create a "barge-into-mon" request JSON string.
    /// </summary>
    /// <param name="sCallID">GUID of monitored or coach-monitored call to barge into.</param>
    /// <returns>The JSON message for an RPC request to barge into a monitored call or upgrade a coached
    /// call to monitoring with barge-in (example below).
    /// {"to":"tel","message":"barge-into-mon","call-id":"5000000-1000000-5000000-199999"}</returns>
    public static string GetBargeIntoMonitoredJson(string sCallID) {
      JsonObject jo = new JsonObject();
      AddRequestHeaders(jo, "barge-into-mon");
      jo.Put("call-id", sCallID);
      return jo.ToString();
    }

    /// <summary>
    /// Create a "silmon-coached" request JSON string.
    /// </summary>
    /// <param name="sCallID">GUID of coached call to silent monitor or monitored
    /// call to coach.</param>
    /// <returns>The JSON message for an RPC request to start silent monitoring a
    /// coached call or to start coaching a monitored call.
    /// (example below).
    /// {"to":"tel","message":"silmon-coached","call-id":"5000000-1000000-5000000-199999"}</returns>
    public static string GetSilentMonitorOnCallJson(string sCallID) {
      JsonObject jo = new JsonObject();
      AddRequestHeaders(jo, "silmon-coached");
      jo.Put("call-id", sCallID);
      return jo.ToString();
    }

    /// <summary>
    /// Create a "coach-monitored" request JSON string.
    /// </summary>
    /// <param name="sCallID">GUID of monitored call to coach.</param>
    /// <returns>The JSON message for an RPC request to start coaching a monitored call
    /// (example below).
    /// {"to":"tel","message":"coach-monitored","call-id":"5000000-1000000-5000000-199999"}</returns>
    public static string GetSilentCoachOnCallJson(string sCallID) {
      JsonObject jo = new JsonObject();
      AddRequestHeaders(jo, "coach-monitored");
      jo.Put("call-id", sCallID);
      return jo.ToString();
    }

    /// <summary>
    /// Create a "consult-supervisor" request JSON string.
    /// </summary>
    /// <param name="sCallID">GUID of a call that must be currently being silently monitored or 
    /// coached by the user.</param>
    /// <returns>The JSON message for an RPC request upgrade a silent monitor or silent coach call to a consult.
    /// (example below).
    /// {"to":"tel","message":"consult-supervisor","call-id":"5000000-1000000-5000000-199999"}</returns>
    public static string GetSilentCoachConsultJson(string sCallID) {
      JsonObject jo = new JsonObject();
      AddRequestHeaders(jo, "consult-supervisor");
      jo.Put("call-id", sCallID);
      return jo.ToString();
    }

    /// <summary>
    /// Create a "resume-coached" request JSON string.
    /// </summary>
    /// <param name="sCallID">GUID of a call that must be currently being silently monitored for silent coaching
    /// by the user.</param>
    /// <returns>The JSON message for an RPC request to resume a coached call with another consult call.
    /// (example below).
    /// {"to":"tel","message":"resume-coached","call-id":"5000000-1000000-5000000-199999"}</returns>
    public static string GetSilentCoachResumeJson(string sCallID) {
      JsonObject jo = new JsonObject();
      AddRequestHeaders(jo, "resume-coached");
      jo.Put("call-id", sCallID);
      return jo.ToString();
    }
    #endregion

    #region mute/unmute call variants

    /// <summary>
    /// Create a "mute-call" request JSON string.
    /// </summary>
    /// <param name="sCallID">The current CallId.</param>
    /// <param name="nPartyID">party-id is currently ignored and can be omitted.</param>
    /// <returns>JSON string message for an RPC request to mute current call (example below).
    /// {"to":"tel","message":"mute-call","call-id":"5000000-1000000-5000000-199999"}</returns>
    public static string GetMuteCallJson(string sCallID, int nPartyID) {
      JsonObject jo = new JsonObject();
      AddRequestHeaders(jo, "mute-call");
      jo.Put("call-id", sCallID);
      jo.Put("party-id", nPartyID);
      return jo.ToString();
    }

    /// <summary>
    /// Create a "unmute-call" request JSON string.
    /// </summary>
    /// <param name="sCallID">The current CallId.</param>
    /// <param name="nPartyID">party-id is currently ignored and can be omitted.</param>
    /// <returns>JSON string message for an RPC request to unmute current call (example below).
    /// {"to":"tel","message":"unmute-call","call-id":"5000000-1000000-5000000-199999"}</returns>
    public static string GetUnmuteCallJson(string sCallID, int nPartyID) {
      JsonObject jo = new JsonObject();
      AddRequestHeaders(jo, "unmute-call");
      jo.Put("call-id", sCallID);
      jo.Put("party-id", nPartyID);
      return jo.ToString();
    }
    #endregion

    /// <summary>
    /// Create a "record" request JSON string.
    /// </summary>
    /// <param name="sCallID">The current CallId.</param>
    /// <param name="sExt">The user's primary extension, the one that is under the RecordOnDemand policy.</param>
    /// <param name="sRecMailbox">Mailbox to receive the recording, omitted when empty.</param>
    /// <returns>JSON string message for an RPC request to record the current call (example below).
    /// {"to":"tel","message":"record","call-id":"5000000-1000000-5000000-199999","ext":123}</returns>
    public static string GetRecordCallJson(string sCallID, string sExt, string sRecMailbox) {
      JsonObject jo = new JsonObject();
      AddRequestHeaders(jo, "record");
      jo.Put("call-id", sCallID);
      jo.Put("ext", sExt);
      if (!String.IsNullOrEmpty(sRecMailbox)) {
        jo.Put("rec-mb", sRecMailbox);
      }
      return jo.ToString();
    }

    /// <summary>
    /// Create a "stop-record" request JSON string.
    /// </summary>
    /// <param name="sCallID">The current CallId.</param>
    /// <param name="sExt">The user's primary extension, the one that is under the RecordOnDemand policy.</param>
    /// <returns>JSON string message for an RPC request to stop recording the current call (example below).
    /// {"to":"tel","message":"stop-record","call-id":"5000000-1000000-5000000-199999","ext":123}</returns>
    public static string GetStopRecordCallJson(string sCallID, string sExt) {
      JsonObject jo = new JsonObject();
      AddRequestHeaders(jo, "stop-record");
      jo.Put("call-id", sCallID);
      jo.Put("ext", sExt);
      return jo.ToString();
    }

    #region centrex-flash variants
    /// <summary>
    /// Create a "centrex-flash" request JSON string.
    /// </summary>
    /// <param name="sCallID">GUID of existing call.</param>
    /// <returns>The JSON message for an RPC request to issue Centrex Flash (example below).
    /// {"to":"tel","message":"centrex-flash","call-id":"5000000-1000000-5000000-199999"}</returns>
    public static string GetCentrexFlashJson(string sCallID) {
      return GetCentrexFlashJson(sCallID, 0);
    }

    /// <summary>
    /// Create a "centrex-flash" variant request JSON string.
    /// </summary>
    /// <param name="sCallID">GUID of existing call.</param>
    /// <param name="nDurationMS">Flash duration in mS.</param>
    /// <returns>The JSON message for an RPC request to issue a Centrex Flash (example below).
    /// {"to":"tel","message":"centrex-flash","call-id":"5000000-1000000-5000000-199999"}</returns>
    public static string GetCentrexFlashJson(string sCallID, int nDurationMS) {
      JsonObject jo = new JsonObject();
      AddRequestHeaders(jo, "centrex-flash"); 
      jo.Put("call-id", sCallID);
      if (nDurationMS > 0) {
        jo.Put("duration-ms", nDurationMS);
      }
      return jo.ToString();
    }
    #endregion

    /// <summary>
    /// Create a "send-digits" request JSON string.
    /// </summary>
    /// <param name="sCallID">GUID of existing call.</param>
    /// <param name="sDigits">DTMF digits to be sent (enclosed in quotes).</param>
    /// <returns>The JSON message for an RPC request to send DTMF digits (example below).
    /// {"to":"tel","message":"send-digits","call-id":"5000000-1000000-5000000-199999"}</returns>
    public static string GetSendDigitsJson(string sCallID, string sDigits) {
      JsonObject jo = new JsonObject();
      AddRequestHeaders(jo, "send-digits");
      jo.Put("call-id", sCallID);
      jo.Put("digits", sDigits);
      return jo.ToString();
    }

    /// <summary>
    /// Create a "set-call-note:" JSON string request (already in use)
    /// </summary>
    /// <param name="sCallID">Existing CallGuid.</param>
    /// <param name="sNote">Description of call.</param>
    /// <param name="sTargetExt"></param>
    /// <returns></returns>
    public static string GetSetCallNoteJson(string sCallID, string sNote, string sTargetExt) {
      JsonObject jo = new JsonObject();
      AddRequestHeaders(jo, "set-call-note");
      jo.Put("call-id", sCallID);
      jo.Put("note", sNote);
      if (!string.IsNullOrEmpty(sTargetExt)) {
        jo.Put("ext", sTargetExt);
      }
      return jo.ToString();
    }

    /// <summary>
    /// Create a "set-call-conversation-id" JSON RPC request (already being used)
    /// </summary>
    /// <param name="sCallID"></param>
    /// <param name="sConvID"></param>
    /// <param name="sTargetExt"></param>
    /// <returns></returns>
    public static string SetConversationIDJson(string sCallID, string sConvID, string sTargetExt) {
      JsonObject jo = new JsonObject();
      AddRequestHeaders(jo, "set-call-conversation-id");
      jo.Put("call-id", sCallID);
      jo.Put("conversation-id", sConvID);
      if (!string.IsNullOrEmpty(sTargetExt)) {
        jo.Put("ext", sTargetExt);
      }
      return jo.ToString();
    }

    /// <summary>
    /// Create a "append-to-call-note" JSON RPC client request string (already being used)
    /// </summary>
    /// <param name="sCallID"></param>
    /// <param name="sNote"></param>
    /// <param name="sTargetExt"></param>
    /// <returns></returns>
    public static string GetAppendToCallNoteJson(string sCallID, string sNote, string sTargetExt) {
      JsonObject jo = new JsonObject();
      AddRequestHeaders(jo, "append-to-call-note");
      jo.Put("call-id", sCallID);
      jo.Put("note", sNote);
      if (!string.IsNullOrEmpty(sTargetExt)) {
        jo.Put("ext", sTargetExt);
      }
      return jo.ToString();
    }

    /// <summary>
    /// Create a "set-acct-code" json request string.
    /// </summary>
    /// <param name="sCallID">GUID of the call.</param>
    /// <param name="sCode">Account code to set.</param>
    /// <returns></returns>
    public static string GetSetAccountCodeJson(string sCallID, string sCode) {
      JsonObject jo = new JsonObject();
      AddRequestHeaders(jo, "set-acct-code");
      jo.Put("call-id", sCallID);
      jo.Put("code", sCode);
      return jo.ToString();
    }

    /// <summary>
    /// Create a "set-acct-code-on-call" json request string.
    /// </summary>
    /// <param name="sCallID">GUID of the existing call.</param>
    /// <param name="sCode">Account code to set.</param>
    /// <param name="sFriendly">Friendly name of the account code.</param>
    /// <param name="sInputCode">Account code as entered.</param>
    /// <returns></returns>
    public static string GetSetAccountCodeOnExistingCallJson(string sCallID, string sCode,
      string sFriendly, string sInputCode) {
      JsonObject jo = new JsonObject();
      AddRequestHeaders(jo, "set-acct-code-on-call");
      jo.Put("call-id", sCallID);
      jo.Put("code", sCode);
      jo.Put("friendly", sFriendly);
      jo.Put("input-code", sInputCode);
      return jo.ToString();
    }

    /// <summary>
    /// Create a "set-presence-alert" json request string.
    /// </summary>
    /// <param name="sCallID">GUID of the call, omitted when empty.</param>
    /// <returns></returns>
    public static string GetSetPresenceAlertJson(string sCallID) { 
      JsonObject jo = new JsonObject();
      AddRequestHeaders(jo, "set-presence-alert");
      if (!string.IsNullOrEmpty(sCallID)) {
        jo.Put("call-id", sCallID);
      }
      return jo.ToString();
    }

    /// <summary>
    /// Create a "cleanup-soft-phone" json string.
    /// </summary>
    /// <param name="nCleanupSoftPhoneType">Used to request a specific soft phone instance.</param>
    /// <param name="sCleanupSoftPhoneID">Request a specific soft phone instance when non-empty.</param>
    /// <returns>JSON string that can be used to invoke the "cleanup-soft-phone" action."</returns>
    public static string GetCleanupSoftPhoneJson(int nCleanupSoftPhoneType, string sCleanupSoftPhoneID) {
      JsonObject jo = new JsonObject();
      AddRequestHeaders(jo, "cleanup-soft-phone");
      jo.Put("soft-phone-type", nCleanupSoftPhoneType);
      jo.Put("soft-phone-id", sCleanupSoftPhoneID);
      return jo.ToString();
    }

    /// <summary>
    /// Create a "assign-home" json string.
    /// </summary>
    /// <param name="nCleanupSoftPhoneType">Used to request a specific soft phone instance.</param>
    /// <param name="sCleanupSoftPhoneID">Request a specific soft phone instance when non-empty.</param>
    /// <returns>JSON string that can be used to invoke the "assign-home" action."</returns>
    public static string GetAssignToPrimaryJson(int nCleanupSoftPhoneType, string sCleanupSoftPhoneID) {
      JsonObject jo = new JsonObject();
      AddRequestHeaders(jo, "assign-home");
      jo.Put("cleanup-soft-phone-type", nCleanupSoftPhoneType);
      jo.Put("cleanup-soft-phone-id", sCleanupSoftPhoneID);
      return jo.ToString();
    }

    public static string GetAssignToPrimaryJson() {
      JsonObject jo = new JsonObject();
      AddRequestHeaders(jo, "assign-home");
      return jo.ToString();
    }

    public static string GetAssignToPhoneJson(int nPortID, string sIPAddress) {
      JsonObject jo = new JsonObject();
      AddRequestHeaders(jo, "assign-to-phone");
      if (nPortID > 0) {
        jo.Put("port-id", nPortID);
      }
      if (!string.IsNullOrEmpty(sIPAddress)) {
        jo.Put("ip-address", sIPAddress);
      }
      return jo.ToString();
    }

    public static string GetAssignToSoftPhoneJson(int nSoftPhoneType, int nTimeoutSecs, string sSoftPhoneID) {
      JsonObject jo = new JsonObject();
      AddRequestHeaders(jo, "assign-soft-phone");
      jo.Put("soft-phone-type", nSoftPhoneType);
      if (nTimeoutSecs > 0) {
        jo.Put("timeout-secs", nTimeoutSecs);
      }
      if (!string.IsNullOrEmpty(sSoftPhoneID)) {
        jo.Put("soft-phone-id", sSoftPhoneID);
      }
      return jo.ToString();
    }

    public static string GetUnassignJson() {
      JsonObject jo = new JsonObject();
      AddRequestHeaders(jo, "unassign");
      return jo.ToString();
    }

    public static string GetAssignExternalJson(string sExternalNumber) {
      return (GetAssignExternalJson(sExternalNumber, EvroTro.CAS.Definitions.UserPhonesItem.None, null));
    }

    public static string GetAssignExternalJson(string sExternalNumber, EvroTro.CAS.Definitions.UserPhonesItem item, string sLabel) {
      JsonObject jo = new JsonObject();
      AddRequestHeaders(jo, "assign-external");
      if (!string.IsNullOrEmpty(sExternalNumber)) {
        jo.Put("external-number", sExternalNumber);
      }
      
      switch (item) {
        case EvroTro.CAS.Definitions.UserPhonesItem.FillEmpty:
        case EvroTro.CAS.Definitions.UserPhonesItem.Mobile:
        case EvroTro.CAS.Definitions.UserPhonesItem.Home:
        case EvroTro.CAS.Definitions.UserPhonesItem.Label1:
        case EvroTro.CAS.Definitions.UserPhonesItem.Label2:
        case EvroTro.CAS.Definitions.UserPhonesItem.Label3:
        case EvroTro.CAS.Definitions.UserPhonesItem.Label4:
        case EvroTro.CAS.Definitions.UserPhonesItem.Label5:
          jo.Put("field-label-type", (int)item);
          break;
      }

      if (!string.IsNullOrEmpty(sLabel)) {
        jo.Put("field-label", sLabel);
      }

      return jo.ToString();
    }

    /// <summary>
    /// Create an "assign-external-make-call" request JSON string.
    /// </summary>
    /// <param name="sNumber">Destination phone for the outbound call.as they were dialed.</param>
    /// <param name="sNameHint">Name hint to send to the destination phone with the CID.</param>
    /// <param name="nCallType">Call classification parameter.</param>
    /// <param name="sAssignTo">Phone number to assign to the user.</param>
    /// <param name="bLimitOneCall">
    /// Allow the assigned external number to create one incoming call if set to true. 
    /// In this case the assigned external number will be unassigned the moment it disconnects.</param>
    /// <returns>JSON string that can be used to invoke the "assign-external-make-call" action."</returns>
    public static string GetAssignExternalAndMakeCallJson(string sNumber, string sNameHint, int nCallType, string sAssignTo,
      bool bLimitOneCall) {
      JsonObject jo = new JsonObject();
      AddRequestHeaders(jo, "assign-external-make-call");
      jo.Put("dest", sNumber);
      jo.Put("name-hint", sNameHint);
      jo.Put("call-type", nCallType);
      jo.Put("external-number", sAssignTo);
      jo.Put("limit-one-call", bLimitOneCall);
      return jo.ToString();
    }

    public static string GetMutePhoneJson() {
      JsonObject jo = new JsonObject();
      AddRequestHeaders(jo, "mute-phone");
      return jo.ToString();
    }


    public static string GetUnmutePhoneJson() {
      JsonObject jo = new JsonObject();
      AddRequestHeaders(jo, "unmute-phone");
      return jo.ToString();
    }

    /// <summary>
    /// Create a "set-call-named-values" json string.
    /// </summary>
    /// <param name="sCallID"></param>
    /// <param name="dictNameValues"></param>
    /// <returns></returns>
    public static string GetSetNameValuesJson(string sCallID, Dictionary<string, object> dictNameValues) {
      JsonObject joNV = new JsonObject();
      foreach (string sName in dictNameValues.Keys) { // add the name/values to a jsonobject
        joNV.Put(sName, dictNameValues[sName]);
      }
      JsonObject jo = new JsonObject();
      AddRequestHeaders(jo, "set-call-named-values");
      jo.Put("call-id", sCallID);
      jo.Put("named-values", joNV);
      return jo.ToString();
    }

    public static string GetResetMissedCallCountJson() {
      JsonObject jo = new JsonObject();
      AddRequestHeaders(jo, "reset-missed-call-count");
      return jo.ToString();
    }

    public static string GetMaliciousCallTraceJson(string sCallID, string sExt, string sRecMailbox) {
      JsonObject jo = new JsonObject();
      AddRequestHeaders(jo, "malicious-call-trace"); 
      jo.Put("call-id", sCallID);
      jo.Put("ext", sExt);
      if (!string.IsNullOrEmpty(sRecMailbox)) {
        jo.Put("rec-mb", sRecMailbox);
      }
      return jo.ToString();
    }

    /// <summary>
    /// Create a "make-video-call" request JSON string.
    /// </summary>
    /// <param name="sNumber">Destination number for this new outbound call.</param>
    /// <param name="sNameHint">Caller name to pass to the destination phone / messaging device.</param>
    /// <param name="sVideoSDP"></param>
    /// <param name="bGuidedConfTransfer">
    /// If true, put active connected video call in guided conference/transfer mode. When the
    /// guided cf./xfer modes are on, the users audio and optionally video session are put 
    /// on hold and the device/ui made available to dial another party for a consult, to
    /// conference, or to transfer another call to.</param>
    /// <returns>JSON string that can be used to start this action.</returns>
    public static string GetMakeVideoCallJson(string sNumber, string sNameHint, string sVideoSDP, bool bGuidedConfTransfer) {
      JsonObject jo = new JsonObject();
      AddRequestHeaders(jo, "make-video-call");
      jo.Put("dest", sNumber);
      if (!string.IsNullOrEmpty(sNameHint)) {
        jo.Put("name-hint", sNameHint);
      }
      if (bGuidedConfTransfer) {
        jo.Put("guided-conf-transfer", true);
      }
      jo.Put("video-sdp", sVideoSDP);
      return jo.ToString();
    }

    /// <summary>
    /// Create a "set-video-device-caps" request JSON string. The device drivers for the camera,
    /// speakers, and videos screen on the video phone/device should send this newly created,
    /// changed, and removed capabily updates to the server. The server keeps track of what
    /// is supported, preferred, and optionally rejected by each device.
    /// </summary>
    /// <param name="sGuid">Existing video call's unique GUID.</param>
    /// <param name="sVideoDevCaps">JSON string of video device capabilities.</param>
    /// <returns></returns>
    public static string GetSetVideoDeviceCapsJson(string sGuid, string sVideoDevCaps) {
      JsonObject jo = new JsonObject();
      AddRequestHeaders(jo, "set-video-device-caps");
      jo.Put("call-id", sGuid);
      jo.Put("video-device-caps", sVideoDevCaps);
      return jo.ToString();
    }

    /// <summary>
    /// Create a "request-full-video-update" request JSON string. A mobile app could send this
    /// if the device was locked or put to sleep and this might mean that some
    /// messages switching video streams on and off could have been dropped.
    /// </summary>
    /// <param name="sGuid">Active video session and connected call's unique GUID.</param>
    /// <returns></returns>
    public static string GetSendFullVideoUpdateJson(string sGuid) {
      JsonObject jo = new JsonObject();
      AddRequestHeaders(jo, "request-full-video-update");
      jo.Put("call-id", sGuid);
      return jo.ToString();
    }

    /// <summary>
    /// Create an "answer" request JSON string for a video call.
    /// </summary>
    /// <param name="sGuid">Incoming video call's unique GUID.</param>
    /// <param name="sVideoSDP">Video session descriptor for answering video device.</param>
    /// <returns></returns>
    public static string GetAnswerVideoCallJson(string sGuid, string sVideoSDP) {
      JsonObject jo = new JsonObject();
      AddRequestHeaders(jo, "answer");
      jo.Put("call-id", sGuid);
      jo.Put("video-sdp", sVideoSDP);
      return jo.ToString();
    }

    /// <summary>
    /// Create a "accept-video" request JSON string.
    /// </summary>
    /// <param name="sGuid"></param>
    /// <param name="sVideoSDP"></param>
    /// <returns></returns>
    public static string GetSendVideoAcceptJson(string sGuid, string sVideoSDP) {
      JsonObject jo = new JsonObject();
      AddRequestHeaders(jo, "accept-video");
      jo.Put("call-id", sGuid);
      jo.Put("video-sdp", sVideoSDP);
      return jo.ToString();
    }

    /// <summary>
    /// Create a "request-video" request string. This could be sent to ask
    /// the other party to change their direction or to turn off their video
    /// streams to notify the other video device that this device has disabled
    /// one of its video streams.
    /// </summary>
    /// <param name="sGuid">Active connected video call's unique guid.</param>
    /// <param name="sVideoSDP">Video session information to use for the next video request.</param>
    /// <returns></returns>
    public static string GetSendVideoRequestJson(string sGuid, string sVideoSDP) {
      JsonObject jo = new JsonObject();
      AddRequestHeaders(jo, "request-video");
      jo.Put("call-id", sGuid);
      jo.Put("video-sdp", sVideoSDP);
      return jo.ToString();
    }

    // No video-sdp

    /// <summary>
    /// Create a "reject-video" request JSON string.
    /// </summary>
    /// <param name="sGuid">Existing ringing video call's unique GUID.</param>
    /// <returns></returns>
    public static string GetSendVideoRejectJson(string sGuid) {
      JsonObject jo = new JsonObject();
      AddRequestHeaders(jo, "reject-video");
      jo.Put("call-id", sGuid);
      return jo.ToString();
    }

    // No video-sdp

    /// <summary>
    /// Create a "terminated-video" request JSON string.
    /// </summary>
    /// <param name="sGuid">Existing connected video call's unique GUID.</param>
    /// <returns></returns>
    public static string GetSendVideoTerminateJson(string sGuid) {
      JsonObject jo = new JsonObject();
      AddRequestHeaders(jo, "terminated-video");
      jo.Put("call-id", sGuid);
      return jo.ToString();
    }

    /// <summary>
    /// Create a "call-move" request JSON string. The mobile client can send this to move
    /// its connected call from its internal wifi/PBX baased phone (home)
    /// to the mobile network.
    /// </summary>
    /// <param name="sCallID">Connected call's unique CallID (GUID).</param>
    /// <returns></returns>
    public static string GetMoveCallJson(string sCallID) {
      JsonObject jo = new JsonObject();
      AddRequestHeaders(jo, "call-move");
      jo.Put("call-id", sCallID);
      return jo.ToString();
    }

    /// <summary>
    /// Create a "cancel-guided-conf-transfer" request JSON string.
    /// </summary>
    /// <returns></returns>
    public static string GetCancelGuidedConfTransferJson() {
      JsonObject jo = new JsonObject();
      AddRequestHeaders(jo, "cancel-guided-conf-transfer");
      return jo.ToString();
    }

    public static string GetContactIdsForCall(string sCallID) {
      JsonObject jo = new JsonObject();
      AddRequestHeaders(jo, "get-call-contact-ids");
      jo.Put("call-id", sCallID);
      return jo.ToString();
    }

    #endregion

    #region Additional supporting classes
    public sealed class CallContacts {
      private string m_sGuid = "";
      private List<Contact> m_contactsList = new List<Contact>();

      #region Call-side constructors

      public CallContacts(JsonObject jo) {
        if (jo == null) {
          return;
        }
        int nErr = JsonUtilities.JInt(jo, "response");
        if (nErr != 0) {
          return;
        }
        m_sGuid = JsonUtilities.JString(jo, "call-id");
        JsonArray ja = JsonUtilities.JArray(jo, "contacts");
        if (ja == null) {
          return;
        }
        foreach (JsonDictionaryItem jdi in new JsonDictionary(ja)) {
          string sID = jdi.GetString("id");
          string sNid = jdi.GetString("native-id");
          string sSource = jdi.GetString("source");
          bool bPers = jdi.GetBool("personal");
          uint partyID = jdi.GetUInt("party-id");
          Contact c = new Contact(sID, sSource, sNid, bPers, partyID);
          m_contactsList.Add(c);
        }
      }

      public List<Contact> Contacts {
        get { return m_contactsList; }
      }

      public string CallGuid {
        get { return m_sGuid; }
      }
      #endregion

      public sealed class Contact {
        private uint m_partyID = 0;
        private string m_sId = "";
        private string m_sSource = "";
        private string m_sNid = "";
        private bool m_bPersonal = true;

        public Contact(string sId, string sSource, string sNid, bool bPers, uint partyID) {
          m_sId = sId;
          m_sNid = sNid;
          m_sSource = sSource;
          m_bPersonal = bPers;
          m_partyID = partyID;
        }

        public string Id { get { return m_sId; } }
        public string Nid { get { return m_sNid; } }
        public string Source { get { return m_sSource; } }
        public bool IsPersonal { get { return m_bPersonal; } }
        public uint PartyID { get { return m_partyID; } }
      }
    }
    #endregion
  }
}
