using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using EvroTro.CAS.Connection;
using EvroTro.Tracing;
using Jayrock.Json;
using EvroTro.CAS.Api;
using EvroTro.CAS.Api.Voicemail;
using EvroTro.CAS.Definitions;

namespace EvroTro.PCM.Utils
{
    public partial class VoiceMailStorage : CASEventSink, ISupportsBulkInitialize
    {
        #region Public methods - Action functions

        /// <summary>
        /// Sets message(s) as heard or unheard
        /// </summary>
        /// <param name="mboxId">Mailbox the messages exist in</param>
        /// <param name="msgIds">Message ID to set heard/unheard</param>
        /// <param name="bHeard">Set heard or unheard</param>
        public void SetMessagesHeard(string mboxId, string[] msgIds, bool bHeard)
        {
           PostRequest(VoiceMailRequests.GetJSonSetHeard(mboxId, msgIds, bHeard), null);
        }

        /// <summary>
        /// Moves messages from one folder to another. Moves the selected message(s) out of the current folder
        /// and into the one you specify in FolderName. If you call this function when a message is current, the
        /// original message is returned directly to the caller, and a new message is created, which contains
        /// information on the message that was moved. This function does not bring up the message.
        /// </summary>
        /// <param name="mboxId">Mailbox containing message list</param>
        /// <param name="msgIds">Message(s) to move</param>
        /// <param name="folder">New folder</param>
        public void MoveMessages(string mboxId, string[] msgIds, VoiceMailFolder folder)
        {
            PostRequest(VoiceMailRequests.GetJsonMove(mboxId, msgIds, (int)folder), null);
        }

        /// <summary>
        /// Purges (permanently deletes) all deleted messages in a specified mailbox.
        /// </summary>
        /// <param name="mboxId">Manilbox containing message list</param>
        public void PurgeDeletedMessages(string mboxId)
        {
            PostRequest(VoiceMailRequests.GetJsonPurgeDeleted(mboxId), null);
        }

        /// <summary>
        /// Sets the subject line of the specified message.
        /// </summary>
        /// <param name="mboxId">Mailbox containing message list</param>
        /// <param name="msgId">Message to set subject on</param>
        /// <param name="subject">Message subject line</param>
        public void SetMessageSubject(string mboxId, string msgId, string subject)
        {
            PostRequest(VoiceMailRequests.GetJsonSetSubject(mboxId, msgId, subject), null);
        }

        /// <summary>
        /// Returns the number of unheard messages in the specified folder.
        /// </summary>
        /// <param name="mboxId">Mailbox containing message list</param>
        /// <param name="folder">Folder to check</param>
        /// <returns>The number of unheard messages in the folder.</returns>
        public int GetUnheardMessageCount(string mboxId, VoiceMailFolder folder)
        {
            lock (m_oSyncObject)
            {
                int iCount = 0;
                if (m_MailBoxes.ContainsKey(mboxId))
                {
                    foreach (VoiceMessage voiceMessage in m_MailBoxes[mboxId].getMsgs())
                    {
                        if (!voiceMessage.IsHeard && (voiceMessage.Folder == folder))
                        {
                            iCount++;
                        }
                    }
                }
                return iCount;
            }
        }
        #endregion

        #region Public methods - Playback controls, recording controls, actions
        /// <summary>
        /// Stops recording, playing and cancels any uploads or downloads in progress.
        /// </summary>
        /// <param name="dropCall">True if the call is to be dropped, false if not.</param>
        public void AbortFileOp(Boolean dropCall)
        {
            PostRequest(VoiceMailRequests.GetJsonStop(dropCall), OnStopResponse);
        }

        /// <summary>
        /// Deletes a temporary recording on the CAS server.
        /// </summary>
        /// <param name="recordingID">Recording to delete</param>
        public void DeleteRecording(String recordingID)
        {
            ShoreTrace.TraceLn(ShoreTrace.Flags.kTechnical, "VoiceMailUtilities - DeleteRecording");
            PostRequest(VoiceMailRequests.GetJsonDeleteRecording(recordingID), OnResponse);
        }

        /// <summary>
        /// Plays either a message or a greeting.
        /// </summary>
        /// <param name="mboxId">Mailbox to play from.</param>
        /// <param name="msgId">Message to play in the specified mailbox</param>
        /// <param name="dropCall">If true then the call is dropped after the message is played. Set this to false if you are going to do something else after the message
        // has been played or the user cancels playback.</param>
        /// <param name="pos">Offset into the file to playback from. Normally zero but can be set if playback has to resume from the last pause.</param>
        public void PlayMessage(String mboxId, String msgId, Boolean dropCall, int pos)
        {
            ShoreTrace.TraceLn(ShoreTrace.Flags.kTechnical, "VoiceMailUtilities - PlayMessage");
            PostRequest(VoiceMailRequests.GetJsonPlay(mboxId, msgId, dropCall, pos), OnResponse);
        }

        /// <summary>
        /// Plays either a message or a greeting.
        /// </summary>
        /// <param name="greeting">Greeting to play</param>
        /// <param name="dropCall">If true then the call is dropped after the message is played. Set this to false if you are going to do something else after the message
        // has been played or the user cancels playback.</param>
        /// <param name="pos">Offset into the file to playback from. Normally zero but can be set if playback has to resume from the last pause.</param>
        public void PlayGreeting(GreetingKind greeting, Boolean dropCall, int pos)
        {
            ShoreTrace.TraceLn(ShoreTrace.Flags.kTechnical, "VoiceMailUtilities - PlayGreeting");
            PostRequest(VoiceMailRequests.GetJsonPlay(null, null, (int)greeting, null, null, dropCall, pos), OnResponse);
        }

        /// <summary>
        /// Plays either a message or a greeting.
        /// </summary>
        /// <param name="pdlNum">Prompt id to play</param>
        /// <param name="dropCall">If true then the call is dropped after the message is played. Set this to false if you are going to do something else after the message
        // has been played or the user cancels playback.</param>
        /// <param name="pos">Offset into the file to playback from. Normally zero but can be set if playback has to resume from the last pause.</param>
        public void PlayPDLPrompt(Int32 pdlNum, Boolean dropCall, int pos)
        {
            ShoreTrace.TraceLn(ShoreTrace.Flags.kTechnical, "VoiceMailUtilities - PlayPDLPrompt");
            PostRequest(VoiceMailRequests.GetJsonPlay(null, null, null, pdlNum, null, dropCall, pos), OnResponse);
        }

        /// <summary>
        /// Plays either a message or a greeting.
        /// </summary>
        /// <param name="recordingID">Greeting Recording ID to play</param>
        /// <param name="dropCall">If true then the call is dropped after the message is played. Set this to false if you are going to do something else after the message
        // has been played or the user cancels playback.</param>
        /// <param name="pos">Offset into the file to playback from. Normally zero but can be set if playback has to resume from the last pause.</param>
        public void PlayRecording(string recordingID, string mailboxID, Boolean dropCall, int pos)
        {
            ShoreTrace.TraceLn(ShoreTrace.Flags.kTechnical, "VoiceMailUtilities - PlayRecording");
            PostRequest(VoiceMailRequests.GetJsonPlay(mailboxID, null, null, null, recordingID, dropCall, pos), OnResponse);
        }

        /// <summary>
        /// Pauses message playback. When the corresponding event is received its time to update the UI.
        /// </summary>
        public void PauseMessage()
        {
            ShoreTrace.TraceLn(ShoreTrace.Flags.kTechnical, "VoiceMailUtilities - PauseMessage");
            PostRequest(VoiceMailRequests.GetJsonPausePlay(), OnResponse);
        }

        /// <summary>
        /// Message playback resumes from the current offset.
        /// </summary>
        public void ResumeMessage(Int32? relPos)
        {
            ShoreTrace.TraceLn(ShoreTrace.Flags.kTechnical, "VoiceMailUtilities - ResumeMessage");
            PostRequest(VoiceMailRequests.GetJsonResumePlay(relPos), OnResponse);
        }

        /// <summary>
        /// Indicates to the CAS that a recording (username or greeting) is about to be made. The recording is saved so
        /// all that has to be transfered is the ID to subsequently determine how the recording is made. The recording is made
        /// and when it's complete and saved you will receive a notification. You can then call PrepareDownloadWrapper paying close
        /// attention to the recording ID. This will return a Location to download the recording.
        /// The CAS server removes any files when the connection is closed but it can be deleted using a request string.
        /// </summary>
        /// <param name="recID">Recording ID. Pass in empty string to record personal name.</param>
        public void RecordMessage(String recID)
        {
            ShoreTrace.TraceLn(ShoreTrace.Flags.kTechnical, "VoiceMailUtilities - RecordMessage");
            PostRequest(VoiceMailRequests.GetJsonRecord(recID), OnResponse);
        }

        /// <summary>
        /// Indicates to the CAS that a recording (username or greeting) is about to be made. The recording is saved so
        /// all that has to be transfered is the ID to subsequently determine how the recording is made. The recording is made
        /// and when it's complete and saved you will receive a notification. You can then call PrepareDownloadWrapper paying close
        /// attention to the recording ID. This will return a Location to download the recording.
        /// The CAS server removes any files when the connection is closed but it can be deleted using a request string.
        /// </summary>
        /// <param name="mboxID">Mailbox ID. Pass in empty string to record personal name.</param>>
        /// <param name="recID">Recording ID. Pass in empty string if you are recording a personal name.</param>
        public void RecordMessage(String mboxID, String recID)
        {
            ShoreTrace.TraceLn(ShoreTrace.Flags.kTechnical, "VoiceMailUtilities - RecordMessage");
            PostRequest(VoiceMailRequests.GetJsonRecord(mboxID, recID), OnResponse);
        }

        /// <summary>
        /// Rewinds or fast-forwards a speciffic amount.
        /// </summary>
        /// <param name="relPos">Relative number of milliseconds to fast-forward (positive) or rewind (negative).</param>
        /// <param name="pos">Position to playback from. Set one or the other but not both.</param>
        public void ChangePosition(Int32? relPos, Int32? pos)
        {
            ShoreTrace.TraceLn(ShoreTrace.Flags.kTechnical, "VoiceMailUtilities - ChangePosition");
            PostRequest(VoiceMailRequests.GetJsonChangePosition(relPos, pos), OnResponse);
        }

        /// <summary>
        /// Creates a message and sends it.
        /// </summary>
        /// <param name="mboxID">Sender's mailbox number.</param>
        /// <param name="msgFlags">Flags to specify message priority, subject, delivery options.</param>
        /// <param name="sendFlags">Message being sent is handled as device pickup, setting for sender, setting for recipients</param>
        /// <param name="addrList"> List of phone numbers to send message to</param>
        /// <param name="recID">Recording being sent. Cleared to save space after send message request is made</param>
        /// <param name="subject">Optional subject for messages, cleared to save space</param>
        /// <param name="msgID">Non-empty message ID if a new reply or forward to an existing message</param>
        /// <param name="includeOriginal">Flags to include the original message if a reply or forward, true if message is a reply, null if message is an
        // original message.</param>
        /// <param name="responseCallback">Callback handler for send message response.</param>
        public void SendMessage(String mboxID, MessageFlags msgFlags, MessageSendFlags sendFlags, String[] addrList, string recID, string subject,
            String msgID, Boolean? includeOriginal, SendMessageResponseHandler responseCallback)
        {
            ShoreTrace.TraceLn(ShoreTrace.Flags.kTechnical, "VoiceMailUtilities - SendMessage");
            PostRequest(VoiceMailRequests.GetJsonSendMessage(mboxID, (int)msgFlags, (int)sendFlags, 
                  addrList, recID, subject, msgID, includeOriginal),
                  delegate(ICASResponse response, object o)
                  {
                      JsonObject jo = ImportJsonObject(response.JsonStr);
                      if (jo == null)
                      {
                          return;
                      }
                      int iResponse = JsonUtilities.JInt(jo, "response");
                      // Maintain semantics - bad-addr-list contains boxes that don't exist
                      // But this also includes contact points (for instance, phone numbers) that matched contact points in multiple contacts.
                      List<String> sBadMessageAddresses = null;
                      JsonArray jaBadList = jo["bad-addr-list"] as JsonArray;
                      if (jaBadList != null)
                      {
                          sBadMessageAddresses = new List<string>();
                          for (int i = 0; i < jaBadList.Length; i++)
                          {
                              sBadMessageAddresses.Add(jaBadList.GetString(i));
                          }
                      }
                      List<String> sFullMailboxes = null;
                      JsonArray jaFullList = jo["full-mbox-list"] as JsonArray;
                      if (jaFullList != null)
                      {
                          sFullMailboxes = new List<String>();
                          for (int i = 0; i < jaFullList.Length; i++)
                          {
                              sFullMailboxes.Add(jaFullList.GetString(i));
                          }
                      }

                      List<String> sNoMailboxes = null;
                      JsonArray jaNoList = jo["no-mbox-list"] as JsonArray;
                      if (jaNoList != null)
                      {
                          sNoMailboxes = new List<String>();
                          for (int i = 0; i < jaNoList.Length; i++)
                          {
                              sNoMailboxes.Add(jaNoList.GetString(i));
                          }
                      }
                      ShoreTrace.TraceLn(ShoreTrace.Flags.kTechnical, "VoiceMailStorage.SendMessage Response " + response.JsonStr);
                      if (o != null)
                      {
                          (o as SendMessageResponseHandler)(iResponse, sBadMessageAddresses, sFullMailboxes, sNoMailboxes);
                      }
                  }, responseCallback);
        }

        /// <summary>
        /// Sets a new greeting at the CAS server.
        /// </summary>
        /// <param name="grtgKind">Greeting to set</param>
        /// <param name="recID">Recording ID that contains the greeting.</param>
        /// <param name="responseCallback">Callback handler for greeting set response</param>
        public void SetGreeting(GreetingKind grtgKind, String recID, ResponseHandler responseCallback)
        {
            PostRequest(VoiceMailRequests.GetJsonSetGreetings((int)grtgKind, null, recID),
                  delegate(ICASResponse response, object o)
                  {
                      JsonObject jo = ImportJsonObject(response.JsonStr);
                      if (jo == null)
                      {
                          return;
                      }
                      int iResponse = JsonUtilities.JInt(jo, "response");
                      ShoreTrace.TraceLn(ShoreTrace.Flags.kTechnical, "VoiceMailStorage.SetGreeting Response " + response.JsonStr);
                      if (o != null)
                      {
                          (o as ResponseHandler)(iResponse);
                      }
                  }, responseCallback);
        }

        /// <summary>
        /// Sets a new PDL prompt at the CAS server.
        /// </summary>
        /// <param name="pdlNum">Prompt to set</param>
        /// <param name="recID">Recording ID that contains the prompt.</param>
        /// <param name="responseCallback">Callback handler for PDL prompt set response</param>
        public void SetPDLPrompt(int pdlNum, String recID, ResponseHandler responseCallback)
        {
            PostRequest(VoiceMailRequests.GetJsonSetGreetings(null, pdlNum, recID),
                  delegate(ICASResponse response, object o)
                  {
                      JsonObject jo = ImportJsonObject(response.JsonStr);
                      if (jo == null)
                      {
                          return;
                      }
                      int iResponse = JsonUtilities.JInt(jo, "response");
                      ShoreTrace.TraceLn(ShoreTrace.Flags.kTechnical, "VoiceMailStorage.SetPDLPrompt Response " + response.JsonStr);
                      if (o != null)
                      {
                          (o as ResponseHandler)(iResponse);
                      }
                  }, responseCallback);
        }
        /// <summary>
        /// Prepares a mailbox message for download. The default play format of the phone is used unless a format is given.
        /// </summary>
        /// <param name="mboxID">Mailbox to test</param>
        /// <param name="msgID">Message ID to test in the mailbox</param>
        /// <param name="msgFormat">Optional parameter to specify which format. If specified we use it for downloading, otherwise we use
        // the default voice mail setting for the phone.</param>
        ///<param name="startPos"> Position in buffer to start downloading from.</param>
        /// <param name="downloadDuration">Offset in buffer to download to.</param>
        /// <param name="responseCallback">Called when prepareDownload operation is complete</param>
        public void PrepareDownloadMessage(String mboxID, String msgID, Int32? msgFormat, Int32? startPos, Int32? downloadDuration, ResponseHandler responseCallback)
        {
            ShoreTrace.TraceLn(ShoreTrace.Flags.kTechnical, "VoiceMailUtilities - PrepareDownloadMessage");
            PostRequest(VoiceMailRequests.GetJsonPrepareDownload(mboxID, msgID, null, null, msgFormat, startPos, downloadDuration, SessionTicketBase64),
                   delegate(ICASResponse response, object o)
                   {
                       Boolean bHandled = false;
                       if ((response != null) && (response.Success))
                       {
                           JsonObject jo = ImportJsonObject(response.JsonStr);
                           if (jo != null)
                           {
                               bHandled = true;
                               int iResponse = JsonUtilities.JInt(jo, "response");
                               ShoreTrace.TraceLn(ShoreTrace.Flags.kTechnical, "VoiceMailStorage.PrepareDownloadMessage Response " + response.JsonStr);
                               if (o != null)
                               {
                                   (o as ResponseHandler)(iResponse);
                               }
                           }
                       }
                       if ((!bHandled) && (o != null))
                       {
                           (o as ResponseHandler)(-1);
                       }
                   }, responseCallback);
        }

        /// <summary>
        /// Prepares a message or greeting for download.
        /// </summary>
        /// <param name="greeting">Greeting to download</param>
        /// <param name="msgFormat">Optional parameter to specify which format. If specified we use it for downloading, otherwise we use
        // the default voice mail setting for the phone.</param>
        ///<param name="startPos"> Position in buffer to start downloading from.</param>
        /// <param name="downloadDuration">Offset in buffer to download to.</param>
        public void PrepareDownloadGreeting(GreetingKind greeting, Int32? msgFormat, Int32? startPos, Int32? downloadDuration, ResponseHandler responseCallback)
        {
            ShoreTrace.TraceLn(ShoreTrace.Flags.kTechnical, "VoiceMailUtilities - PrepareDownloadGreeting");
            PostRequest(VoiceMailRequests.GetJsonPrepareDownload("", "", (int)greeting, null, msgFormat, startPos, downloadDuration, SessionTicketBase64),
                   delegate(ICASResponse response, object o)
                   {
                       JsonObject jo = ImportJsonObject(response.JsonStr);
                       if (jo == null)
                       {
                           if (o != null)
                           {
                               (o as ResponseHandler)(-1);
                           }
                           return;
                       }
                       int iResponse = JsonUtilities.JInt(jo, "response");
                       ShoreTrace.TraceLn(ShoreTrace.Flags.kTechnical, "VoiceMailStorage.PrepareDownloadGreeting Response " + response.JsonStr);
                       if (o != null)
                       {
                           (o as ResponseHandler)(iResponse);
                       }
                   }, responseCallback);
        }

        /// <summary>
        /// Prepares a message or PDL prompt for download.
        /// </summary>
        /// <param name="pdl">PDL prompt to download</param>
        /// <param name="msgFormat">Optional parameter to specify which format. If specified we use it for downloading, otherwise we use
        // the default voice mail setting for the phone.</param>
        ///<param name="startPos"> Position in buffer to start downloading from.</param>
        /// <param name="downloadDuration">Offset in buffer to download to.</param>
        public void PrepareDownloadPDLPrompt(int pdl, Int32? msgFormat, Int32? startPos, Int32? downloadDuration, ResponseHandler responseCallback)
        {
            ShoreTrace.TraceLn(ShoreTrace.Flags.kTechnical, "VoiceMailUtilities - PrepareDownloadPDLPrompt");
            PostRequest(VoiceMailRequests.GetJsonPrepareDownload("", "", null, pdl, msgFormat, startPos, downloadDuration, SessionTicketBase64),
                   delegate(ICASResponse response, object o)
                   {
                       JsonObject jo = ImportJsonObject(response.JsonStr);
                       if (jo == null)
                       {
                           if (o != null)
                           {
                               (o as ResponseHandler)(-1);
                           }
                           return;
                       }
                       int iResponse = JsonUtilities.JInt(jo, "response");
                       ShoreTrace.TraceLn(ShoreTrace.Flags.kTechnical, "VoiceMailStorage.PrepareDownloadPDLPrompt Response " + response.JsonStr);
                       if (o != null)
                       {
                           (o as ResponseHandler)(iResponse);
                       }
                   }, responseCallback);
        }

        public void GetUploadLocation(GetUploadLocationResponseHandler responseCallback)
        {
            PostRequest(VoiceMailRequests.GetJsonGetUploadLocation(SessionTicketBase64),
                  delegate(ICASResponse response, object o)
                  {
                      JsonObject jo = ImportJsonObject(response.JsonStr);
                      if (jo == null)
                      {
                          return;
                      }
                      int iResponse = JsonUtilities.JInt(jo, "response");
                      string strUploadLocation = JsonUtilities.JString(jo, "location");
                      ShoreTrace.TraceLn(ShoreTrace.Flags.kTechnical, "VoiceMailStorage.GetUploadLocation Response " + response.JsonStr);
                      if (o != null)
                      {
                          (o as GetUploadLocationResponseHandler)(iResponse, strUploadLocation);
                      }
                  }, responseCallback);
        }

        public void GetGreetingLength(GreetingKind greeting, GetLengthResponseHandler responseCallback)
        {
            PostRequest(VoiceMailRequests.GetJsonGetLength((int?)greeting, null, null),
                 delegate(ICASResponse response, object o)
                 {
                     int durationMsecs = 0;
                     if (response.Success)
                     {
                         JsonObject jo = ImportJsonObject(response.JsonStr);
                         if (jo == null)
                         {
                             ShoreTrace.TraceLn(ShoreTrace.Flags.kTechnical, "VoiceMailStorage.GetGreetingLength missing jo");
                         }
                         else
                         {
                             durationMsecs = JsonUtilities.JInt(jo, "dur-msec");
                         }
                     }
                     ShoreTrace.TraceLn(ShoreTrace.Flags.kTechnical, "VoiceMailStorage.GetGreetingLength Response " + response.JsonStr);
                     if (o != null)
                     {
                         (o as GetLengthResponseHandler)(response.Response, durationMsecs);
                     }
                 }, responseCallback);
        }

        public void GetPDLPromptLength(int pdl, GetLengthResponseHandler responseCallback)
        {
            PostRequest(VoiceMailRequests.GetJsonGetLength(null, pdl, null),
                 delegate(ICASResponse response, object o)
                 {
                     int durationMsecs = 0;
                     if (response.Success)
                     {
                         JsonObject jo = ImportJsonObject(response.JsonStr);
                         if (jo == null)
                         {
                             ShoreTrace.TraceLn(ShoreTrace.Flags.kTechnical, "VoiceMailStorage.GetPDLPromptLength missing jo");
                         }
                         else
                         {
                             durationMsecs = JsonUtilities.JInt(jo, "dur-msec");
                         }
                     }
                     ShoreTrace.TraceLn(ShoreTrace.Flags.kTechnical, "VoiceMailStorage.GetPDLPromptLength Response " + response.JsonStr);
                     if (o != null)
                     {
                         (o as GetLengthResponseHandler)(response.Response, durationMsecs);
                     }
                 }, responseCallback);
        }

        public void GetRecordingLength(String strRecordingID, GetLengthResponseHandler responseCallback)
        {
            PostRequest(VoiceMailRequests.GetJsonGetLength(null, null, strRecordingID),
                 delegate(ICASResponse response, object o)
                 {
                     int durationMsecs = 0;
                     if (response.Success)
                     {
                         JsonObject jo = ImportJsonObject(response.JsonStr);
                         if (jo == null)
                         {
                             ShoreTrace.TraceLn(ShoreTrace.Flags.kTechnical, "VoiceMailStorage.GetRecordingLength missing jo");
                         }
                         else
                         {
                             durationMsecs = JsonUtilities.JInt(jo, "dur-msec");
                         }
                     }
                     ShoreTrace.TraceLn(ShoreTrace.Flags.kTechnical, "VoiceMailStorage.GetRecordingLength Response " + response.JsonStr);
                     if (o != null)
                     {
                         (o as GetLengthResponseHandler)(response.Response, durationMsecs);
                     }
                 }, responseCallback);
        }

        public void SaveUploadedFile(String strMailboxDN, String strUploadedFileLocation, SaveUploadedFileResponseHandler responseCallback)
        {
            PostRequest(VoiceMailRequests.GetJsonSaveUploadedFile(strMailboxDN,strUploadedFileLocation),
                 delegate(ICASResponse response, object o)
                 {
                     JsonObject jo = ImportJsonObject(response.JsonStr);
                     if (jo != null)
                     {
                         int iResponse = JsonUtilities.JInt(jo, "response");
                         ShoreTrace.TraceLn(ShoreTrace.Flags.kTechnical, "VoiceMailStorage.SaveUploadedFile Response " + response.JsonStr);
                         if (o != null)
                         {
                             (o as SaveUploadedFileResponseHandler)(iResponse);
                         }
                     }
                 }, responseCallback);
        }
        #endregion

        #region Private methods - Common stuff
        /// <summary>
        /// Responses to playback and recording requests are processed through this single method.
        /// It just checks for CAS level errors throwing up an event if present otherwise the results are
        /// received through events.
        /// </summary>
        /// <param name="response">The CAS response to process</param>
        /// <param name="context">Context callback</param>
        private void OnResponse(ICASResponse response, Object context)
        {
            JsonObject jo = JsonUtilities.ParseJsonObject(response.JsonStr);
            if (jo != null)
            {
                int iResponse = JsonUtilities.JInt(jo, "response");
                if (iResponse != 0)
                {
                    ShoreTrace.TraceLn(String.Format("VoiceMailStorage.OnResponse: {0} err=x{1:X}", response.Message, iResponse));

                    if (iResponse != -268435360 && ErrorOccured != null)
                    {
                        int iSequenceId = JsonUtilities.JInt(jo, "req-sequence-id");
                        ErrorOccured(this, new VoiceMailEvents.ErrorEventArgs(iSequenceId, iResponse, null));
                    }
                }
                else
                {
                    ShoreTrace.TraceLn(ShoreTrace.Flags.kTechnical, "VoiceMailStorage.OnResponse: " + response.Message);
                }
            }
        }

        private void OnStopResponse(ICASResponse response, Object context)
        {
            JsonObject jo = JsonUtilities.ParseJsonObject(response.JsonStr);
            if (jo != null)
            {
                int iResponse = JsonUtilities.JInt(jo, "response");
                if (iResponse != 0)
                {
                    ShoreTrace.TraceLn(String.Format("VoiceMailStorage.OnStopResponse: {0} err=x{1:X}", response.Message, iResponse));

                    if (ErrorOccured != null && iResponse != -1055914202
                        && iResponse != -268435360)
                    {
                        int iSequenceId = JsonUtilities.JInt(jo, "req-sequence-id");
                        ErrorOccured(this, new VoiceMailEvents.ErrorEventArgs(iSequenceId, iResponse, null));
                    }
                }
                else
                {
                    ShoreTrace.TraceLn(ShoreTrace.Flags.kTechnical, "VoiceMailStorage.OnStopResponse: " + response.Message);
                }
            }

        }
        #endregion
    }
}
