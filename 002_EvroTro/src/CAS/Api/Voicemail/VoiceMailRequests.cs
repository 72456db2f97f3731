using System;

namespace EvroTro.CAS.Api.Voicemail
{	
	public static class VoiceMailRequests
	{
        #region VoiceMail Topic and Messages
        /// <summary>
        /// Topic for all messages in this interface
        /// </summary>
        public const string Topic = "vm";
        /// <summary>
        /// Get mailbox on-line
        /// </summary>
        public const string MessageGetOnline = "get-online";
        /// <summary>
        /// Gets all the mailboxes a user has access to.
        /// </summary>
	    public const string MessageGetAccessibleMailboxes = "get-accessible-mailboxes";
        /// <summary>
        /// Gets all the messages in a voice message folder
        /// </summary>
        public const string MessageGetMessages = "get-msgs";
        /// <summary>
        /// Play list of voice messages
        /// </summary>
        public const string MessagePlay = "play";
        /// <summary>
        /// Pause playing without losing the "head" of the list
        /// </summary>
        public const string MessagePausePlay = "pause-play";
        /// <summary>
        /// Resume playing
        /// </summary>
        public const string MessageResumePlay = "resume-play";
        /// <summary>
        /// Alter the playback position
        /// </summary>
        public const string MessageChangePosition = "change-playing-pos";
        /// <summary>
        /// Set the heard state of a set of messages
        /// </summary>
        public const string MessageSetHeard = "set-heard";
        /// <summary>
        /// Move message between folders on a server
        /// </summary>
        public const string MessageMove = "move-msgs";
        /// <summary>
        /// Emptys server trash folder
        /// </summary>
        public const string MessagePurgeDeleted = "purge-deleted-msgs";
        /// <summary>
        /// Set subject
        /// </summary>
        public const string MessageSetSubject = "set-subject";
        /// <summary>
        /// Stops all playback and/or recording 
        /// </summary>
        public const string MessageStop = "stop";
        /// <summary>
        /// Start recording
        /// </summary>
        public const string MessageRecord = "rec-start";
        /// <summary>
        /// Gets length of a recording
        /// </summary>
        public const string MessageGetLength = "get-len";
        /// <summary>
        /// Get mailbox status
        /// </summary>
        public const string MessageGetMailboxStatus = "get-mbox-status";
        /// <summary>
        /// Get user soft key actions state
        /// </summary>
        public const string MessageGetUserActions = "get-user-actions";
        /// <summary>
        /// Send message to a list of addresses
        /// </summary>
        public const string MessageSendMessage = "send-msg";
        /// <summary>
        /// Prepare to download a saved message
        /// </summary>
        public const string MessagePrepareDownload = "prepare-download";
        /// <summary>
        /// Start a file upload
        /// </summary>
        public const string MessageGetUploadLocation = "get-upload-location";
        /// <summary>
        /// Take uploaded file to a server location and save it for later playback
        /// </summary>
        public const string MessageSaveUploadedFile = "save-uploaded-file";
        /// <summary>
        /// Ask to delete a recording.  Will fail if client does not own recording
        /// </summary>
        public const string MessageGetDeleteRecording = "delete-recording";

        // CASFramwork additions.
        /// <summary>
        /// Get the voice message with specified MailboxID and MessageID
        /// </summary>
        public const string MessageGetMessage = "get-msg";

        /// <summary>
        /// Get the mailbox info for specified Mailbox ID
        /// </summary>
        public const string MessageGetMailboxInfo = "get-mbox-info";

        /// <summary>
        /// Get the voice messages summary for specified Mailbox ID
        /// </summary>
        public const string MessageGetMessageSummaries = "get-msgs-summaries";
        /// <summary>
        ///  Add the given external number as temporary mailbox member.
        /// </summary>
        public const string MessageAssignExternalAndPlay = "assign-external-play";
        /// <summary>
        /// Drop Play VM Call
        /// </summary>
        public const string MessageDropVMCall = "drop-vm-call";
        /// <summary>
        /// Get the voice message count in the specified folder
        /// </summary>
        public const string MessageGetMessageCount = "get-msg-count";
        /// <summary>
        /// Get the playback position of active VM call
        /// </summary>
        public const string MessageGetPosition = "get-pos";
        /// <summary>
        /// Get the Current Message from the active VM call
        /// </summary>
        public const string MessageGetCurrentMessage = "get-pos";
        /// <summary>
        /// Check for the validity of the specified mailbox
        /// </summary>
        public const string MessageIsMailboxValid = "is-mbox-valid";

        /// <summary>
        /// Delete a Recording, making sure any recordings are done playing before it gets deleted
        /// </summary>
        public const string MessageDeleteRecording = "delete-recording";
        #endregion
		
        #region Utilities
        /// <summary>
		/// Adds the an item to a Json Object if it is non-empty
		/// </summary>
		/// <param name="jo">Object to add to</param>
		/// <param name="sValue">Value to add</param>
		/// <param name="sKey">Key to add</param>
		private static void AddIfNonEmpty(Jayrock.Json.JsonObject jo, string sValue, string sKey)
		{
			if (!String.IsNullOrEmpty(sValue))
			{
				jo.Put(sKey, sValue);
			}
		}
        #endregion
		
        #region MesssageHandler implementation

        /// <summary>
        /// Create a GetOnline request from provided values.
        /// </summary>
        /// <param name="mboxId">Mailbox.</param>
        /// <returns>Message to be sent to the service</returns>
        public static string GetJsonGetOnline(string mboxId)
        {
            Jayrock.Json.JsonObject s = new Jayrock.Json.JsonObject();

            JsonUtilities.AddRequestHeaders(s, Topic, MessageGetOnline);

            if (!String.IsNullOrEmpty(mboxId))
            {
                s.Put("mbox-id", mboxId);
            }

            return s.ToString();
        }
        /// <summary>
        /// Create a GetAccessibleMailboxes request from provided values.
        /// </summary>
        /// <returns>Message to be sent to the service</returns>
	    public static string GetJsonGetAccessibleMailboxes()
	    {
            Jayrock.Json.JsonObject s = new Jayrock.Json.JsonObject();

            JsonUtilities.AddRequestHeaders(s, Topic, MessageGetAccessibleMailboxes);

            return s.ToString();
	    }

        /// <summary>
        /// Create a GetMessages request from provided values.
        /// </summary>
        /// <returns>Message to be sent to the service</returns>
        public static string GetJsonGetMessages()
        {
            Jayrock.Json.JsonObject s = new Jayrock.Json.JsonObject();

            JsonUtilities.AddRequestHeaders(s, Topic, MessageGetMessages);

            return s.ToString();
        }
        /// <summary>
        /// Create a GetMessages request from provided values.
        /// </summary>
        /// <returns>Message to be sent to the service</returns>
        public static string GetJsonGetMessages(string sMailbox)
        {
            Jayrock.Json.JsonObject s = new Jayrock.Json.JsonObject();

            JsonUtilities.AddRequestHeaders(s, Topic, MessageGetMessages);

            if (!string.IsNullOrEmpty(sMailbox))
            {
                s.Put("mbox-id", sMailbox);
            }

            return s.ToString();
        }
        /// <summary>
        /// Create a GetMessages request from provided values.
        /// </summary>
        /// <returns>Message to be sent to the service</returns>
        public static string GetJsonGetMessages(string sMailbox, int nMaxSize)
        {
            Jayrock.Json.JsonObject s = new Jayrock.Json.JsonObject();

            JsonUtilities.AddRequestHeaders(s, Topic, MessageGetMessages);

            if (!string.IsNullOrEmpty(sMailbox))
            {
                s.Put("mbox-id", sMailbox);
            }

            if (nMaxSize > 0)
            {
                s.Put("max", nMaxSize);
            }

            return s.ToString();
        }
        /// <summary>
        /// Create a GetMessages request from provided values.
        /// </summary>
        /// <returns>Message to be sent to the service</returns>
        public static string GetJsonGetMessages(string sMailbox, int vmFolderType, int nMaxSize, string sMessageIDBegin)
        {
            Jayrock.Json.JsonObject s = new Jayrock.Json.JsonObject();

            JsonUtilities.AddRequestHeaders(s, Topic, MessageGetMessages);

            s.Put("vm-folder", vmFolderType);
            if (!string.IsNullOrEmpty(sMailbox))
            {
                s.Put("mbox-id", sMailbox);
            }

            if (nMaxSize > 0)
            {
                s.Put("max", nMaxSize);
            }

            if (!string.IsNullOrEmpty(sMessageIDBegin))
            {
                s.Put("msg-id", sMessageIDBegin);
            }

            return s.ToString();
        }

        /// <summary>
        /// Create a Play request from provided values.
        /// </summary>
        /// <param name="mboxId">Id of mailbox where the message resides.</param>
        /// <param name="msgId">Id of the message to play.</param>
        /// <param name="dropCall">True if the current call needs to be dropped.</param>
        /// <param name="pos">Start position of where to play.</param>
        /// <returns>Message to send to voicemail server</returns>
        public static string GetJsonPlay(string mboxId, string msgId, bool dropCall, int pos)
        {
            Jayrock.Json.JsonObject s = new Jayrock.Json.JsonObject();

            JsonUtilities.AddRequestHeaders(s, Topic, MessagePlay);

            s.Put("mbox-id", mboxId);
            s.Put("msg-id", msgId);
            s.Put("drop-call", dropCall);
            s.Put("pos", pos);

            return s.ToString();
        }

        /// <summary>
        /// Create a Play request from provided values.
        /// </summary>
        /// <param name="mboxId">Id of mailbox where the message resides.</param>
        /// <param name="msgId">Id of the message to play.</param>
        /// <param name="greeting">Greeting type, if desired.</param>
        /// <param name="pdl">PDL number, if desired.</param>
        /// <param name="recId">Recording id, if desired.</param>
        /// <param name="dropCall">True if the current call needs to be dropped.</param>
        /// <param name="pos">Start position of where to play.</param>
        /// <returns>Message to send to voicemail server</returns>
        public static string GetJsonPlay(string mboxId, string msgId, int? greeting, int? pdl, string recId, bool dropCall, int pos)
        {
            Jayrock.Json.JsonObject s = new Jayrock.Json.JsonObject();

            JsonUtilities.AddRequestHeaders(s, Topic, MessagePlay);

            if (!string.IsNullOrEmpty(mboxId))
            {
                s.Put("mbox-id", mboxId);
            }

            if (!string.IsNullOrEmpty(msgId))
            {
                s.Put("msg-id", msgId);
            }

            if (greeting.HasValue)
            {
                s.Put("grtg-type", greeting.Value);
            }

            if (pdl != null)
            {
                s.Put("pdl-num", pdl.Value);
            }

            if (!string.IsNullOrEmpty(recId))
            {
                s.Put("rec-id", recId);
            }

            s.Put("drop-call", dropCall);
            s.Put("pos", pos);

            return s.ToString();
        }

        /// <summary>
        /// Set the users greeting
        /// </summary>
        /// <param name="greeting">Greeting type, if desired.</param>
        /// <param name="pdl">PDL number, if desired.</param>
        /// <param name="recId">Recording id, if desired.</param>
        /// <returns>Message to send to voicemail server</returns>
        public static string GetJsonSetGreetings(int? greeting, int? pdl, string recId)
        {
            Jayrock.Json.JsonObject s = new Jayrock.Json.JsonObject();

            JsonUtilities.AddRequestHeaders(s, Topic, "set-grtg");

            if (greeting.HasValue)
            {
                s.Put("grtg-type", greeting.Value);
            }

            if (pdl != null)
            {
                s.Put("pdl-num", pdl.Value);
            }

            if (!string.IsNullOrEmpty(recId))
            {
                s.Put("rec-id", recId);
            }

            return s.ToString();
        }
        /// <summary>
        /// Set the users greeting
        /// </summary>
        /// <param name="greeting">Greeting type, if desired.</param>
        /// <param name="pdl">PDL number, if desired.</param>
        /// <param name="recId">Recording id, if desired.</param>
        /// <param name="mboxID">Id of mailbox to be changed.</param>
        /// <returns>Message to send to voicemail server</returns>
        public static string GetJsonSetGreetings(int? greeting, int? pdl, string recId, string mboxID)
        {
            Jayrock.Json.JsonObject s = new Jayrock.Json.JsonObject();

            JsonUtilities.AddRequestHeaders(s, Topic, "set-grtg");

            if (greeting.HasValue)
            {
                s.Put("grtg-type", greeting.Value);
            }

            if (pdl != null)
            {
                s.Put("pdl-num", pdl.Value);
            }

            if (!string.IsNullOrEmpty(recId))
            {
                s.Put("rec-id", recId);
            }

            if (!string.IsNullOrEmpty(mboxID))
            {
                s.Put("mbox-id", mboxID);
            }

            return s.ToString();
        }
        /// <summary>
        /// Create a PausePlay request from provided values.
        /// </summary>
        /// <returns>Message to send to voicemail server</returns>
        public static string GetJsonPausePlay()
        {
            Jayrock.Json.JsonObject s = new Jayrock.Json.JsonObject();

            JsonUtilities.AddRequestHeaders(s, Topic, MessagePausePlay);

            // pause has no values

            return s.ToString();
        }
        /// <summary>
        /// Create a ResumePlay request from provided values.
        /// </summary>
        /// <param name="relPos">Number of millisec to go forward or backward from current position.</param>
        /// <returns>Message to send to voicemail server</returns>
        public static string GetJsonResumePlay(int? relPos)
        {
            Jayrock.Json.JsonObject s = new Jayrock.Json.JsonObject();

            JsonUtilities.AddRequestHeaders(s, Topic, MessageResumePlay);

            if (relPos != null)
            {
                s.Put("rel-pos", relPos);
            }

            return s.ToString();
        }

        /// <summary>
        /// Create a ChangePosition request from provided values.
        /// </summary>
        /// <param name="relPos">Number of millisec to go forward or backward 
        /// from current position.</param>
        /// <param name="pos">Absolute position to change to in millisec.</param>
        /// <returns>Message to send to voicemail server</returns>
        public static string GetJsonChangePosition(int? relPos, int? pos)
        {
            Jayrock.Json.JsonObject s = new Jayrock.Json.JsonObject();

            JsonUtilities.AddRequestHeaders(s, Topic, MessageChangePosition);

            if (relPos != null)
            {
                s.Put("rel-pos", relPos);
            }

            if (pos != null)
            {
                s.Put("pos", pos);
            }

            return s.ToString();
        }

        /// <summary>
        /// Create a Heard request from provided values.
        /// </summary>
        /// <param name="mboxId">Mailbox, must be a user's mailbox the message belongs to.</param>
        /// <param name="msgIDs">Array of message ids to change.</param>
        /// <param name="bHeard">True if message is heard; false if not heard.</param>
        /// <returns>Message to send to voicemail server</returns>
        public static string GetJSonSetHeard(string mboxId, string[] msgIDs, bool bHeard)
        {
            Jayrock.Json.JsonObject s = new Jayrock.Json.JsonObject();

            JsonUtilities.AddRequestHeaders(s, Topic, MessageSetHeard);

            s.Put("mbox-id", mboxId);
            s.Put("msg-ids", msgIDs);
            s.Put("heard", bHeard);

            return s.ToString();
        }

        /// <summary>
        /// Create a Move request from provided values.
        /// </summary>
        /// <param name="mboxId">Mailbox, must be a user's mailbox the message belongs to.</param>
        /// <param name="msgIDs">Array of message ids to move.</param>
        /// <param name="folder">New location where to move the messages to.</param>
        /// <returns>Message to send to voicemail server</returns>
        public static string GetJsonMove(string mboxId, string[] msgIDs, int folder)
        {
            Jayrock.Json.JsonObject s = new Jayrock.Json.JsonObject();

            JsonUtilities.AddRequestHeaders(s, Topic, MessageMove);

            s.Put("mbox-id", mboxId);
            s.Put("msg-ids", msgIDs);
            s.Put("vm-folder", folder);
            return s.ToString();
        }

        /// <summary>
        /// Create a PurgeDeleted request from provided values.
        /// </summary>
        /// <param name="mboxId">Id of mailbox to purge, must be a user's mailbox.</param>
        /// <returns>Message to send to voicemail server</returns>
        public static string GetJsonPurgeDeleted(string mboxId)
        {
            Jayrock.Json.JsonObject s = new Jayrock.Json.JsonObject();

            JsonUtilities.AddRequestHeaders(s, Topic, MessagePurgeDeleted);

            s.Put("mbox-id", mboxId);

            return s.ToString();

        }

        /// <summary>
        /// Create a SetSubject request from provided values.
        /// </summary>
        /// <param name="mboxId">Id of mailbox with message, must be a user's mailbox.</param>
        /// <param name="msgId">Message Id.</param>
        /// <param name="subject">Subject to set.</param>
        /// <returns>Message to send to voicemail server</returns>
        public static string GetJsonSetSubject(string mboxId, string msgId, string subject)
        {
            Jayrock.Json.JsonObject s = new Jayrock.Json.JsonObject();

            JsonUtilities.AddRequestHeaders(s, Topic, MessageSetSubject);

            s.Put("mbox-id", mboxId);
            s.Put("msg-id", msgId);
            s.Put("subject", subject);

            return s.ToString();
        }

        /// <summary>
        /// Create a Stop request from provided values.
        /// </summary>
        /// <param name="dropCall">False if the current call isn't to be dropped.</param>
        /// <returns>Message to send to voicemail server</returns>
        public static string GetJsonStop(bool dropCall)
        {
            Jayrock.Json.JsonObject s = new Jayrock.Json.JsonObject();

            JsonUtilities.AddRequestHeaders(s, Topic, MessageStop);

            s.Put("drop-call", dropCall);

            return s.ToString();
        }

        /// <summary>
        /// Create a Record request from provided values.
        /// </summary>
        /// <param name="recID">Recording Id, set to empty to get a new one.</param>
        /// <returns>Message to send to voicemail server</returns>
        public static string GetJsonRecord(string recID)
        {
            Jayrock.Json.JsonObject s = new Jayrock.Json.JsonObject();

            JsonUtilities.AddRequestHeaders(s, Topic, MessageRecord);
            if (!string.IsNullOrEmpty(recID))
            {
                s.Put("rec-id", recID);
            }

            return s.ToString();
        }

        /// <summary>
        /// Create a Record request from provided values.
        /// </summary>
        /// <param name="mboxID">Mailbox, if desired.</param>
        /// <param name="recID">Recording Id, set to empty to get a new one.</param>
        /// <returns>Message to send to voicemail server</returns>
        public static string GetJsonRecord(string mboxID, string recID)
        {
            Jayrock.Json.JsonObject s = new Jayrock.Json.JsonObject();

            JsonUtilities.AddRequestHeaders(s, Topic, MessageRecord);
            if (!string.IsNullOrEmpty(recID))
            {
                s.Put("rec-id", recID);
            }
            if (!string.IsNullOrEmpty(mboxID))
            {
                s.Put("mbox-id", mboxID);
            }

            return s.ToString();
        }

        /// <summary>
        /// Create a GetLength request from provided values.
        /// </summary>
        /// <param name="greeting">Greeting type, if desired.</param>
        /// <param name="pdl">PDL number, if desired.</param>
        /// <param name="recID">Recording id, if desired.</param>
        /// <returns>Message to send to voicemail server</returns>
        public static string GetJsonGetLength(int? greeting, int? pdl, string recID)
        {
            Jayrock.Json.JsonObject s = new Jayrock.Json.JsonObject();

            JsonUtilities.AddRequestHeaders(s, Topic, MessageGetLength);

            if (greeting.HasValue)
            {
                s.Put("grtg-type", greeting.Value);
            }

            if (pdl != null)
            {
                s.Put("pdl-num", pdl.Value);
            }

            if (!string.IsNullOrEmpty(recID))
            {
                s.Put("rec-id", recID);
            }

            return s.ToString();
        }

        /// <summary>
        /// Create a GetLength request from provided values.
        /// </summary>
        /// <param name="greeting">Greeting type, if desired.</param>
        /// <param name="pdl">PDL number, if desired.</param>
        /// <param name="recID">Recording id, if desired.</param>
        /// <param name="mboxID">Mailbox, if desired.</param>
        /// <returns>Message to send to voicemail server</returns>
        public static string GetJsonGetLength(int? greeting, int? pdl, string recID, string mboxID)
        {
            Jayrock.Json.JsonObject s = new Jayrock.Json.JsonObject();

            JsonUtilities.AddRequestHeaders(s, Topic, MessageGetLength);

            if (greeting.HasValue)
            {
                s.Put("grtg-type", greeting.Value);
            }

            if (pdl != null)
            {
                s.Put("pdl-num", pdl.Value);
            }

            if (!string.IsNullOrEmpty(recID))
            {
                s.Put("rec-id", recID);
            }
            if (!string.IsNullOrEmpty(mboxID))
            {
                s.Put("mbox-id", mboxID);
            }

            return s.ToString();
        }

        /// <summary>
        /// Create a GetMailboxStatus request from provided values.
        /// </summary>
        /// <param name="mboxId">Mailbox id.</param>
        /// <returns>Message to send to voicemail server</returns>
        public static string GetJsonGetMailboxStatus(string mboxId)
        {
            Jayrock.Json.JsonObject s = new Jayrock.Json.JsonObject();

            JsonUtilities.AddRequestHeaders(s, Topic, MessageGetMailboxStatus);

            s.Put("mbox-id", mboxId);

            return s.ToString();
        }

        /// <summary>
        /// Create a GetUserActions request.
        /// </summary>
        /// <returns>Message to send to voicemail server</returns>
        public static string GetJsonGetUserActions()
        {
            Jayrock.Json.JsonObject s = new Jayrock.Json.JsonObject();

            JsonUtilities.AddRequestHeaders(s, Topic, MessageGetUserActions);

            return s.ToString();
        }
        /// <summary>
        /// Create a SendMessage request from provided values.
        /// </summary>
        /// <param name="addrList">Addresses to send to.</param>
        /// <param name="recID">Recording with message.</param>
        /// <param name="subject">Subject line.</param>
        /// <param name="msgID">Message ID, for forward and reply.</param>
        /// <param name="incOrig">Include original message, valid only with msgID.</param>
        /// <returns>Message to send to voicemail server</returns>
        public static string GetJsonSendMessage(string mboxID, int msgFlags, int sendProps, string[] addrList, 
            string recID, string subject, string msgID, bool? incOrig)
        {
            Jayrock.Json.JsonObject s = new Jayrock.Json.JsonObject();

            JsonUtilities.AddRequestHeaders(s, Topic, MessageSendMessage);
            if (!string.IsNullOrEmpty(mboxID))
            {
                s.Put("mbox-id", mboxID);
            }

            s.Put("msg-flags", msgFlags);
            s.Put("send-props", sendProps);
            s.Put("addr-list", addrList);

            if (!string.IsNullOrEmpty(recID))
            {
                s.Put("rec-id", recID);
            }

            if (!string.IsNullOrEmpty(subject))
            {
                s.Put("subject", subject);
            }

            if (!string.IsNullOrEmpty(msgID))
            {
                s.Put("msg-id", msgID);
            }

            if (incOrig != null)
            {
                s.Put("inc-orig", incOrig);
            }

            return s.ToString();
        }
        /// <summary>
        /// Create a PrepareDownload request from provided values.
        /// </summary>
        /// <param name="mboxID">Mailbox.</param>
        /// <param name="msgID">Message.</param>
        /// <param name="grtgType">Greeting type.</param>
        /// <param name="pdlNum">PDL number.</param>
        /// <param name="msgFormat">Audio format of the message to be downloaded.</param>
        /// <returns>Message to send to voicemail server</returns>
        public static string GetJsonPrepareDownload(string mboxID, string msgID, int? grtgType, int? pdlNum, 
            int? msgFormat, int? startPos, int? downloadDuration, string sTicket)
        {
            Jayrock.Json.JsonObject s = new Jayrock.Json.JsonObject();

            JsonUtilities.AddRequestHeaders(s, Topic, MessagePrepareDownload);

            if (!String.IsNullOrEmpty(mboxID))
            {
                s.Put("mbox-id", mboxID);
            }

            if (!String.IsNullOrEmpty(msgID))
            {
                s.Put("msg-id", msgID);
            }

            if (grtgType != null)
            {
                s.Put("grtg-type", grtgType);
            }

            if (pdlNum != null)
            {
                s.Put("pdl-num", pdlNum);
            }

            if (msgFormat != null)
            {
                s.Put("msg-format", msgFormat);
            }

            if (startPos != null)
            {
                s.Put("start-pos", startPos);
            }

            if (downloadDuration != null)
            {
                s.Put("download-duration", downloadDuration);
            }

            s.Put("ticket", sTicket);

            return s.ToString();
        }

        /// <summary>
        /// Create a GetUploadLocation request from provided values.
        /// </summary>
        /// <param name="sTicket">Ticket provided by the client to use in the upload url.</param>
        /// <returns>Message to send to voicemail server</returns>
        public static string GetJsonGetUploadLocation(string sTicket)
        {
            Jayrock.Json.JsonObject s = new Jayrock.Json.JsonObject();

            JsonUtilities.AddRequestHeaders(s, Topic, MessageGetUploadLocation);
            s.Put("ticket", sTicket);

            return s.ToString();
        }

        /// <summary>
        /// Create a SaveUploadedFile request from provided values.
        /// </summary>
        /// <param name="mailboxID">Owning mailbox.</param>
        /// <param name="uploadedFileLocation">URL to the file that was uploaded.</param>
        /// <returns>Message to send to voicemail server</returns>
        public static string GetJsonSaveUploadedFile(string mailboxID, string uploadedFileLocation)
        {
            Jayrock.Json.JsonObject s = new Jayrock.Json.JsonObject();

            JsonUtilities.AddRequestHeaders(s, Topic, MessageSaveUploadedFile);
            s.Put("mbox-id", mailboxID);
            s.Put("location", uploadedFileLocation);

            return s.ToString();
        }

        /// <summary>
        /// Create request for the specified recording ID to be deleted.  
        /// Will fail if client does not own the recording.
        /// </summary>
        /// <param name="recID">Id of the recording.</param>
        /// <returns>Message to send to voicemail server</returns>
        public static string GetJsonGetDeleteRecording(string recID)
        {
            Jayrock.Json.JsonObject s = new Jayrock.Json.JsonObject();
            JsonUtilities.AddRequestHeaders(s, Topic, "delete-recording");
            s.Put("rec-id", recID);

            return s.ToString();
        }

        /// <summary>
        /// Create a get  message request from provided values.
        /// </summary>
        /// <param name="sMailboxID">Mailbox id.</param>
        /// <param name="sMessageID">Message id.</param>
        /// <returns>Message to send to voicemail server</returns>
        public static string GetJsonGetVMVoiceMessage(string sMailboxID, string sMessageID)
        {
            Jayrock.Json.JsonObject s = new Jayrock.Json.JsonObject();

            JsonUtilities.AddRequestHeaders(s, Topic, MessageGetMessage);

            AddIfNonEmpty(s, sMailboxID, "mbox-id");
            s.Put("msg-id", sMessageID);

            return s.ToString();
        }

        /// <summary>
        /// Create a get  message request from provided values.
        /// </summary>
        /// <param name="sMailboxID">Mailbox id.</param>
        /// <param name="sCallGUID">Call id.</param>
        /// <returns>Message to send to voicemail server</returns>
        public static string GetJsonGetVMCallMessage(string sMailboxID, string sCallGUID)
        {
            Jayrock.Json.JsonObject s = new Jayrock.Json.JsonObject();

            JsonUtilities.AddRequestHeaders(s, Topic, MessageGetMessage);

            AddIfNonEmpty(s, sMailboxID, "mbox-id");
            s.Put("call-id", sCallGUID);
            return s.ToString();
        }

        /// <summary>
        /// Create a message for getting the mailbox info for a given Mailbox ID.
        /// </summary>
        /// <param name="sMailboxID">Mailbox id.</param>
        /// <returns>Message to send to voicemail server</returns>
        public static string GetJsonGetVMMailboxInfo(string sMailboxID)
        {
            Jayrock.Json.JsonObject s = new Jayrock.Json.JsonObject();

            JsonUtilities.AddRequestHeaders(s, Topic, MessageGetMailboxInfo);
            AddIfNonEmpty(s, sMailboxID, "mbox-id");
            return s.ToString();
        }

        /// <summary>
        /// Create a message for getting voice messages summary for a given Mailbox ID
        /// </summary>
        /// <param name="sMailboxID">Mailbox id.</param>
        /// <returns>Message to send to voicemail server</returns>
        public static string GetJsonGetVMMessagesSummary(string sMailboxID)
        {
            Jayrock.Json.JsonObject s = new Jayrock.Json.JsonObject();

            JsonUtilities.AddRequestHeaders(s, Topic, MessageGetMessageSummaries);
            AddIfNonEmpty(s, sMailboxID, "mbox-id");
            return s.ToString();
        }

        /// <summary>
        /// Create a message for getting voice messages summary for a given Mailbox ID
        /// The list is refined by the Folder & the message ID range.
        /// </summary>
        /// <param name="sMailboxID">Mailbox ID</param>
        /// <param name="vmFolderType">VoiceMailFolder Type, select from the VoiceMailFolder enumeration</param>
        /// <param name="maxMessages">Max # of messages to limit the return set.</param>
        /// <param name="sMessageIDBegin">The first MessageID that shoud be in the return set (inclusive, used for paging).</param>
        /// <returns>Message to send to voicemail server</returns>
        public static string GetJsonGetVMMessagesSummary(string sMailboxID, int vmFolderType, int maxMessages, string sMessageIDBegin)
        {
            Jayrock.Json.JsonObject s = new Jayrock.Json.JsonObject();

            JsonUtilities.AddRequestHeaders(s, Topic, MessageGetMessageSummaries);
            AddIfNonEmpty(s, sMailboxID, "mbox-id");
            s.Put("vm-folder", vmFolderType);

            if (maxMessages > 0)
            {
                s.Put("max", maxMessages);
            }

            AddIfNonEmpty(s, sMessageIDBegin, "msg-id");

            s.Put("forward", false);

            return s.ToString();
        }

        /// <summary>
        /// Create a message for assigning an external number to a given mailbox and playing the  given
        /// voicemail Message on that mailbox
        /// </summary>
        /// <param name="sMailboxID">Mailbox id.</param>
        /// <param name="sMessageID">The message to play for the associated mailbox.</param>
        /// <param name="startPos">The start position from within the message, in milliseconds, to start playing from.</param>
        /// <param name="sExternalNum">External Number to add.</param>
        /// <param name="bDropCall">Should the existing call is to dropped before the assignment.
        /// This is generally true unless the client already owns the call</param>
        /// <returns>Message to send to voicemail server</returns>
        public static string GetJsonAssignExternalPlay(string sMailboxID, string sMessageID,
                                                        int startPos,
                                                       string sExternalNum, bool bDropCall)
        {
            Jayrock.Json.JsonObject s = new Jayrock.Json.JsonObject();

           JsonUtilities.AddRequestHeaders(s, Topic, MessageAssignExternalAndPlay);

            AddIfNonEmpty(s, sMailboxID, "mbox-id");
            s.Put("msg-id", sMessageID);
            s.Put("pos", startPos);
            s.Put("drop-call", bDropCall);

            AddIfNonEmpty(s, sExternalNum, "external-number");
        
            return s.ToString();
        }

        /// <summary>
        /// Create a message to Drop Voicemail Call When client is using the SC
        /// </summary>
        /// <returns>Message to send to voicemail server</returns>
		public static string GetJsonDropCall()
		{
			Jayrock.Json.JsonObject s = new Jayrock.Json.JsonObject();

            JsonUtilities.AddRequestHeaders(s, Topic, MessageDropVMCall);

			return s.ToString();
		}

        /// <summary>
        /// Create a MessageGetMessageCount message with the provided values.
        /// </summary>
        /// <param name="sMailboxID">Mailbox id.</param>
        /// <param name="vmFolder">Voice message folder to get count from.</param>
        /// <returns>Message to send to voicemail server</returns>
        public static string GetJsonGetVMMessageCount(string sMailboxID, int vmFolder)
        {
            Jayrock.Json.JsonObject s = new Jayrock.Json.JsonObject();

            JsonUtilities.AddRequestHeaders(s, Topic, MessageGetMessageCount);
            AddIfNonEmpty(s, sMailboxID, "mbox-id");
            s.Put("vm-folder", vmFolder);

            return s.ToString();
        }

        /// <summary>
        /// Create a MessageGetMessageCount message for used hearing status with the provided values.
        /// </summary>
        /// <param name="sMailboxID">Mailbox id.</param>
        /// <param name="vmFolder">Voice message folder to get count from.</param>
        /// <returns>Message to send to voicemail server</returns>
        public static string GetJsonGetUnheardMessageCount(string sMailboxID, int vmFolder)
        {
            Jayrock.Json.JsonObject s = new Jayrock.Json.JsonObject();

            JsonUtilities.AddRequestHeaders(s, Topic, MessageGetMessageCount);
            AddIfNonEmpty(s, sMailboxID, "mbox-id");
            s.Put("vm-folder", vmFolder);
            s.Put("unheard", true);

            return s.ToString();
        }

        /// <summary>
        /// Create a MessageGetPosition message for the active voicemail call.
        /// </summary>
        /// <returns>Message to send to voicemail server</returns>
        public static string GetJsonGetPosition()
        {
            Jayrock.Json.JsonObject s = new Jayrock.Json.JsonObject();
            JsonUtilities.AddRequestHeaders(s, Topic, MessageGetPosition);

            return s.ToString();
        }

        /// <summary>
        /// Create a MessageGetCurrentMessage message for the active voicemail call.
        /// </summary>
        /// <returns>Message to send to voicemail server</returns>
        public static string GetJsonGetCurrentMessage()
        {
            Jayrock.Json.JsonObject s = new Jayrock.Json.JsonObject();
            JsonUtilities.AddRequestHeaders(s, Topic, MessageGetCurrentMessage);

            return s.ToString();
        }

        /// <summary>
        /// Create a MessageIsMailboxValid message with the provided values.
        /// </summary>
        /// <param name="sMailboxID">Mailbox id.</param>
        /// <returns>Message to send to voicemail server</returns>
        public static string GetJsonIsMailboxValid(string sMailboxID)
        {
            Jayrock.Json.JsonObject s = new Jayrock.Json.JsonObject();

            JsonUtilities.AddRequestHeaders(s, Topic, MessageIsMailboxValid);
            AddIfNonEmpty(s, sMailboxID, "mbox-id");

            return s.ToString();
        }  

        /// <summary>
        /// Create request for the specified recording ID to be deleted.  
        /// Will fail if client does not own the recording.
        /// </summary>
        /// <param name="sRecordingID">Id of the recording.</param>
        /// <returns>Message to send to voicemail server</returns>
        public static string GetJsonDeleteRecording(string sRecordingID)    
        {
            Jayrock.Json.JsonObject s = new Jayrock.Json.JsonObject();
            JsonUtilities.AddRequestHeaders(s, Topic, MessageDeleteRecording);
            s.Put("rec-id", sRecordingID);

            return s.ToString();
        }  

        #endregion
	}
}
