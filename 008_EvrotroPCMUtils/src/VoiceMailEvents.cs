using System;
using System.Collections.Generic;

namespace EvroTro.PCM.Utils
{
    /// <summary>
    /// Class containing all the Voice mail events
    /// </summary>
    public static class VoiceMailEvents
    {
        /// <summary>
        /// Notify that a download has completed and file location is available.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public delegate void DownloadLocationEventHandler(
            object sender,
            DownloadLocationEventArgs e);
        /// <summary>
        /// Notify that there is an error for one of the voice mail functions.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public delegate void ErrorEventHandler(
            object sender,
            ErrorEventArgs e);
        /// <summary>
        /// Notify that a mailbox status has changed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public delegate void MailboxStatusChangedEventHandler(
            object sender,
            MailboxStatusChangedEventArgs e);
        /// <summary>
        /// Notify that a message is added to a mailbox.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public delegate void MessageAddedEventHandler(
            object sender,
            MessageAddedEventArgs e);
        /// <summary>
        /// Notify that a voice mail message has been deleted
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public delegate void MessageDeletedEventHandler(
            object sender,
            MessageDeletedEventArgs e);
        /// <summary>
        /// Notify that a message in the mailbox has been modified. This will trigger when a mailbox
        /// message is played from the local machine to update the status of the mailbox message to
        /// indicate it has been heard.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public delegate void MessageModifiedEventHandler(
            object sender,
            MessageAddedEventArgs e);
        /// <summary>
        /// Notify that mailbox save of greetings has completed.
        /// </summary>
        /// <param name="bSucessful"></param>
        public delegate void OnConfigSaveHandler(bool bSucessful);
        /// <summary>
        /// Notify that the mailbox file playback has paused.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public delegate void PlayingPausedEventHandler(
            object sender,
            PlayingEventArgs e);
        /// <summary>
        /// Notify that the mailbox file playback has resumed after a pause.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public delegate void PlayingResumedEventHandler(
            object sender,
            PlayingEventArgs e);
        /// <summary>
        /// Notify that the mailbox file playback has started.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public delegate void PlayingStartedEventHandler(
            object sender,
            PlayingStartedEventArgs e);
        /// <summary>
        /// Notify that the mailbox file playback has completed normally or has been stopped through the stop api call.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public delegate void PlayingStoppedEventHandler(
            object sender,
            EventArgs e);
        /// <summary>
        /// Notify that recording has started for a mailbox file or greeting.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public delegate void RecordingStartedEventHandler(
            object sender,
            RecordingStartedEventArgs e);
        /// <summary>
        /// Notify that recording has stopped either normally or throught the stop api call.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public delegate void RecordingStoppedEventHandler(
            object sender,
            RecordingStoppedEventArgs e);
        /// <summary>
        /// Event for when the upload of a file completes successfully or with a failure.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public delegate void UploadFileSavedEventHandler(
            object sender,
            UploadFileSavedEventArgs e);
        /// <summary>
        /// After a call has been ended. The recording will be finished and saved.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public delegate void CallDroppedEventHandler(
            object sender,
            EventArgs e);
        /// <summary>
        /// Notify that the voice mail user actions have been changed. This will be triggered due to
        /// a change in configuration or mode of the phone server configuration.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public delegate void VoiceMailUserActionsChangedEventHandler(
            object sender,
            VoiceMailUserActionsChangedEventArgs e);
        /// <summary>
        /// The ErrorEventArgs class is inherited by all of the classes pasesd to errors. This provides the inherited
        /// class with the base error message and related information for the error itself.
        /// </summary>
        public class ErrorEventArgs
        {
            /// <summary>
            /// Gets the request Seq ID for the error.
            /// </summary>
            public int RequestID
            {
                get { return _reqSeqId; }
            }

            private int _reqSeqId;
            /// <summary>
            /// Gets the error code received.
            /// </summary>
            public int ErrorCode
            {
                get { return _error; }
            }

            private int _error;
            /// <summary>
            /// Gets the value1 passed through. Generally this is the length of time in seconds.
            /// </summary>
            public Nullable<int> Value1
            {
                get { return _value1; }
            }

            private Nullable<int> _value1;
            /// <summary>
            /// Gets the action passed through.
            /// </summary>
            public string Action
            {
                get { return _action; }
            }
            private string _action = "";
            /// <summary>
            /// Gets the mailbox owner of the file affected by the error.
            /// </summary>
            public string MailboxID
            {
                get { return _mailboxID; }
            }
            private string _mailboxID = "";
            /// <summary>
            /// Gets the server file location.
            /// </summary>
            public string Location
            {
                get { return _location; }
            }
            private string _location = "";
            /// <summary>
            /// Gets the message id of the file that fails on a message failure.
            /// </summary>
            public string MessageID
            {
                get { return _messageID; }
            }
            private string _messageID = "";
            /// <summary>
            /// Gets the greeting type associated with the mailbox owner.
            /// </summary>
            public Nullable<GreetingKind> GreetingType
            {
                get { return _greetingType; }
            }
            private Nullable<GreetingKind> _greetingType;
            /// <summary>
            /// Gets the PDLNumber associated with the mailbox owner greeting.
            /// </summary>
            public Nullable<int> PDLNumber
            {
                get { return _pdlNum; }
            }
            private Nullable<int> _pdlNum;
            /// <summary>
            /// Gets the recording id of the file that fails on recording failure.
            /// </summary>
            public string RecordingID
            {
                get { return _recordingID; }
            }
            private string _recordingID = "";
            /// <summary>
            /// Constructor for the base class.
            /// </summary>
            /// <param name="reqSeqId">The request sequence Id for the error.</param>
            /// <param name="error">The actual error code.</param>
            /// <param name="value1">A general value to be passed in. Generally the length of time for a recording.</param>
            public ErrorEventArgs(
                int reqSeqId,
                int error,
                Nullable<int> value1)
            {
                _reqSeqId = reqSeqId;
                _error = error;
                _value1 = value1;
            }
            /// <summary>
            /// Constructor for the base class.
            /// </summary>
            /// <param name="reqSeqId">The request sequence Id for the error.</param>
            /// <param name="error">The actual error code</param>
            /// <param name="action">The action that set the error.</param>
            /// <param name="mailboxID">The mailbox ID where the file was created.</param>
            /// <param name="location">The actual server location where the file was created.</param>
            public ErrorEventArgs(
                int reqSeqId,
                int error,
                string action,
                string mailboxID,
                string location)
            {
                _reqSeqId = reqSeqId;
                _error = error;
                _action = action;
                _mailboxID = mailboxID;
                _location = location;
            }
            /// <summary>
            /// Constructor for the base class.
            /// </summary>
            /// <param name="reqSeqId">The request sequence Id for the error.</param>
            /// <param name="error">The actual error code.</param>
            /// <param name="action">The action that set the error.</param>
            /// <param name="mailboxID">The mailbox ID where the file was created.</param>
            /// <param name="messageID">The message ID for the file that cause the error.</param>
            /// <param name="greetingType">The greeting type for the file that caused the error.</param>
            /// <param name="pdlNum">The PDL number associated with the file.</param>
            public ErrorEventArgs(
                int reqSeqId,
                int error,
                string action,
                string mailboxID,
                string messageID,
                Nullable<GreetingKind> greetingType,
                Nullable<int> pdlNum)
            {
                _reqSeqId = reqSeqId;
                _error = error;
                _action = action;
                _mailboxID = mailboxID;
                _messageID = messageID;
                _greetingType = greetingType;
                _pdlNum = pdlNum;
            }
            /// <summary>
            /// Constructor for the base clas.
            /// </summary>
            /// <param name="reqSeqId">The request sequence Id for the error.</param>
            /// <param name="error">The actual error code.</param>
            /// <param name="action">The action that set the error.</param>
            /// <param name="mailboxID">The mailbox ID where the file was created.</param>
            /// <param name="messageID">The message ID for the file that cause the error.</param>
            /// <param name="greetingType">The greeting type for the file that caused the error.</param>
            /// <param name="pdlNum">The PDL number associated with the file.</param>
            /// <param name="recordingID">The recording ID for the file that caused the error.</param>
            public ErrorEventArgs(
                int reqSeqId,
                int error,
                string action,
                string mailboxID,
                string messageID,
                Nullable<GreetingKind> greetingType,
                Nullable<int> pdlNum,
                string recordingID)
            {
                _reqSeqId = reqSeqId;
                _error = error;
                _action = action;
                _mailboxID = mailboxID;
                _messageID = messageID;
                _greetingType = greetingType;
                _pdlNum = pdlNum;
                _recordingID = recordingID;
            }

        }
        /// <summary>
        /// This class is used to provide information when a location error occures.
        /// </summary>
        public class ErrorEventLocationArgs : ErrorEventArgs
        {
            /// <summary>
            /// Constructor for the class.
            /// </summary>
            /// <param name="reqSeqID">The request sequence Id for the error.</param>
            /// <param name="error">The actual error code for the error.</param>
            /// <param name="action">The action that set the error.</param>
            /// <param name="mailboxID">Gets the mailbox owner of the file affected by the error.</param>
            /// <param name="location">The location on the server that was used for creating files.</param>
            public ErrorEventLocationArgs(
                int reqSeqID,
                int error,
                string action,
                string mailboxID,
                string location)
                : base(reqSeqID, error, action, mailboxID, location)
            { }
        }
        /// <summary>
        /// This class is used to provide information in events for message errors.
        /// </summary>
        public class ErrorEventMessageArgs : ErrorEventArgs
        {
            /// <summary>
            /// Constructor for the class.
            /// </summary>
            /// <param name="reqSeqID">The request sequence Id for the error.</param>
            /// <param name="error">The actual error code for the error.</param>
            /// <param name="action">The action that set the error.</param>
            /// <param name="mailboxID">Gets the mailbox owner of the file affected by the error.</param>
            /// <param name="messageID">Gets the message id of the file that fails on a message failure.</param>
            public ErrorEventMessageArgs(
                int reqSeqID,
                int error,
                string action,
                string mailboxID,
                string messageID)
                : base(reqSeqID, error, action, mailboxID, messageID, null, null, "")
            { }
        }
        /// <summary>
        /// This class is used to provide information in events for greeting errors.
        /// </summary>
        public class ErrorEventGreetingArgs : ErrorEventArgs
        {
            /// <summary>
            /// Constructor for the class.
            /// </summary>
            /// <param name="reqSeqID">The request sequence Id for the error.</param>
            /// <param name="error">The actual error code for the error.</param>
            /// <param name="action">The action that set the error.</param>
            /// <param name="mailboxID">Gets the mailbox owner of the file affected by the error.</param>
            /// <param name="greetingType">The type of the greeting that the file is associated with.</param>
            public ErrorEventGreetingArgs(
                int reqSeqID,
                int error,
                string action,
                string mailboxID,
                GreetingKind greetingType)
                : base(reqSeqID, error, action, mailboxID, "", greetingType, null, "")
            { }
        }
        /// <summary>
        /// This class is used to provide information in events for PDL errors.
        /// </summary>
        public class ErrorEventPDLArgs : ErrorEventArgs
        {
            /// <summary>
            /// Constructor for the class.
            /// </summary>
            /// <param name="reqSeqID">The request sequence Id for the error.</param>
            /// <param name="error">The actual error code for the error.</param>
            /// <param name="action">The action that set the error.</param>
            /// <param name="mailboxID">Gets the mailbox owner of the file affected by the error.</param>
            /// <param name="pdlNum">The PDL number associated with the file.</param>
            public ErrorEventPDLArgs(
                int reqSeqID,
                int error,
                string action,
                string mailboxID,
                int pdlNum)
                : base(reqSeqID, error, action, mailboxID, "", null, pdlNum, "")
            { }
        }
        /// <summary>
        /// This class is used to provide information in events for recording errors.
        /// </summary>
        public class ErrorEventRecordingArgs : ErrorEventArgs
        {
            /// <summary>
            /// Constructor for the class.
            /// </summary>
            /// <param name="reqSeqID">The request sequence Id for the error.</param>
            /// <param name="error">The actual error code for the error.</param>
            /// <param name="action">The action that set the error.</param>
            /// <param name="mailboxID">Gets the mailbox owner of the file affected by the error.</param>
            /// <param name="recordingID">The recording ID for the file that was being played or recorded when error occured.</param>
            public ErrorEventRecordingArgs(
                int reqSeqID,
                int error,
                string action,
                string mailboxID,
                string recordingID)
                : base(reqSeqID, error, action, mailboxID, "", null, null, recordingID)
            { }
        }
        /// <summary>
        /// This class provides information to notify that a mailbox status has changed.
        /// </summary>
        public class MailboxStatusChangedEventArgs
        {
            /// <summary>
            /// Gets the mailbox owner.
            /// </summary>
            public string MailboxID
            {
                get { return _mailboxId; }
            }

            private string _mailboxId;
            /// <summary>
            /// Gets the mailbox fullness status of the mailbox.
            /// </summary>
            public MailboxFullness MailboxFullness
            {
                get { return _mailboxFullness; }
            }

            private MailboxFullness _mailboxFullness;
            /// <summary>
            /// Constructor for the class.
            /// </summary>
            /// <param name="sMailboxID">The mailbox owner of the status change.</param>
            /// <param name="eMailboxFullness">The fullness status of the mailbox.</param>
            public MailboxStatusChangedEventArgs(
                string sMailboxID,
                MailboxFullness eMailboxFullness)
            {
                _mailboxFullness = eMailboxFullness;
                _mailboxId = sMailboxID;
            }
        }
        /// <summary>
        /// This class provides information when VoiceMailUserActions change.
        /// </summary>
        public class VoiceMailUserActionsChangedEventArgs
        {
            /// <summary>
            /// Gets the voice mail user actions that are changed./
            /// </summary>
            public VoiceMailUserActions VoiceMailUserActions
            {
                get { return _actions; }
            }

            private VoiceMailUserActions _actions;
            /// <summary>
            /// Constructor for the class.
            /// </summary>
            /// <param name="eActions">The enumeration of the user actions that have changed.</param>
            public VoiceMailUserActionsChangedEventArgs(VoiceMailUserActions eActions)
            {
                _actions = eActions;
            }

        }
        /// <summary>
        /// This class provides information for when new messages are added to a mailbox.
        /// </summary>
        public class MessageAddedEventArgs
        {
            /// <summary>
            /// Gets the voice mail message items added.
            /// </summary>
            public IVoiceMessageData[] Items
            {
                get { return _items.ToArray(); }
            }
            private List<IVoiceMessageData> _items = new List<IVoiceMessageData>();
            /// <summary>
            /// Gets the mailbox owner.
            /// </summary>
            public string MailboxID
            {
                get { return _mailboxId; }
            }

            private string _mailboxId;
            /// <summary>
            /// Gets the value indicating whether the mailbox is currently initializing.
            /// </summary>
            public bool Initializing
            {
                get { return _initializing; }
            }

            private bool _initializing;
            /// <summary>
            /// Constructor for the class.
            /// </summary>
            /// <param name="mailboxId">The mailbox owner of the message.</param>
            /// <param name="items">An array of the items to be added.</param>
            public MessageAddedEventArgs(
                string mailboxId,
                IVoiceMessageData[] items)
            {
                _mailboxId = mailboxId;
                _items.AddRange(items);
            }
            /// <summary>
            /// Constructor for the class.
            /// </summary>
            /// <param name="mailboxId">The mailbox owner of the message.</param>
            /// <param name="items">The array of message items to be added.</param>
            /// <param name="initializing">Whether the message add is happening during initializing.</param>
            public MessageAddedEventArgs(
                string mailboxId,
                IVoiceMessageData[] items,
                bool initializing)
                : this(mailboxId, items)
            { _initializing = initializing; }
        }
        /// <summary>
        /// This class provide information regarding messages that are deleted from a mailbox.
        /// </summary>
        public class MessageDeletedEventArgs
        {
            /// <summary>
            /// Gets the mailbox owner whose voice mail was deleted.
            /// </summary>
            public string MailboxID
            {
                get { return _mailboxId; }
            }

            private string _mailboxId;
            /// <summary>
            /// Gets the message ID of the voice message that was deleted.
            /// </summary>
            public string MessageID
            {
                get { return _messageId; }
            }

            private string _messageId;
            /// <summary>
            /// Constructor for the class.
            /// </summary>
            /// <param name="mailboxId">The mailbox owner whose message was deleted.</param>
            /// <param name="messageId">The message ID of the voice mail was deleted.</param>
            public MessageDeletedEventArgs(
                string mailboxId,
                string messageId)
            {
                _mailboxId = mailboxId;
                _messageId = messageId;
            }
        }
        /// <summary>
        /// This class provides information about which recording has started played.
        /// </summary>
        public class PlayingStartedEventArgs
        {
            /// <summary>
            /// Gets the message ID that started playing.
            /// </summary>
            public string messageID
            {
                get { return _messageId; }
            }

            private string _messageId;
            /// <summary>
            /// Gets the greeting that started playing.
            /// </summary>
            public Nullable<GreetingKind> Greeting
            {
                get { return _greeting; }
            }

            private Nullable<GreetingKind> _greeting;
            /// <summary>
            /// Gets the PDL number the plays started playing.
            /// </summary>
            public Nullable<int> PDL
            {
                get { return _pdl; }
            }

            private Nullable<int> _pdl;
            /// <summary>
            /// Gets the recording ID of the recording that started playing.
            /// </summary>
            public string RecordingID
            {
                get { return _recId; }
            }

            private string _recId;
            /// <summary>
            /// Gets the position in the current recording that the plays started playing.
            /// </summary>
            public int Position
            {
                get { return _pos; }
            }

            private int _pos;
            /// <summary>
            /// Constructor for the class.
            /// </summary>
            /// <param name="msgId">The message ID of the message that started playing.</param>
            /// <param name="greeting">Greeting plays if it is a greeting playing.</param>
            /// <param name="pdl">The pdl number if the item was started from a pdl.</param>
            /// <param name="recId">The recording id of the recording that was started playing.</param>
            /// <param name="pos">The starting position of the playing of the recording.</param>
            public PlayingStartedEventArgs(
                string msgId,
                Nullable<GreetingKind> greeting,
                Nullable<int> pdl,
                string recId,
                int pos)
            {
                _messageId = msgId;
                _greeting = greeting;
                _pdl = pdl;
                _recId = recId;
                _pos = pos;
            }
            /// <summary>
            /// Constructor for the class.
            /// </summary>
            /// <param name="msgId">The message ID of the message that started playing.</param>
            /// <param name="pos">The starting position of the playing of the recording.</param>
            public PlayingStartedEventArgs(string msgId, int pos)
            {
                _messageId = msgId;
                _pos = pos;
            }
        }

        /// <summary>
        /// This class provides information on the currently played recordings.
        /// </summary>
        public class PlayingEventArgs
        {
            /// <summary>
            ///  Gets the position in the current recording.
            /// </summary>
            public int Position
            {
                get { return _pos; }
            }
            private int _pos;
            /// <summary>
            /// Constructor for the class.
            /// </summary>
            /// <param name="pos">The current position in the current recording.</param>
            public PlayingEventArgs(int pos)
            {
                _pos = pos;
            }
        }
        /// <summary>
        /// This class provides information on the RecordingStartedEvents.
        /// </summary>
        public class RecordingStartedEventArgs
        {
            /// <summary>
            /// Gets the message ID of the message that is started being recorded.
            /// </summary>
            public string RecordingID
            {
                get { return _recId; }
            }

            private string _recId;
            /// <summary>
            /// Constructor for the class.
            /// </summary>
            /// <param name="recId">The message ID being recorded.</param>
            public RecordingStartedEventArgs(string recId)
            {
                _recId = recId;
            }
        }
        /// <summary>
        /// This class provides information on RecordingStopped events.
        /// </summary>
        public class RecordingStoppedEventArgs
        {
            /// <summary>
            /// Gets the message ID of the recording that was stopped.
            /// </summary>
            public string RecordingID
            {
                get { return _recId; }
            }

            private string _recId;
            /// <summary>
            /// Gets the recording length in seconds.
            /// </summary>
            public int RecordingLength
            {
                get { return _len; }
                set { _len = value; }
            }

            private int _len;
            /// <summary>
            /// Constructor for the RecordingStoppedEvent.
            /// </summary>
            /// <param name="recId">The recording ID of the recording that stopped.</param>
            /// <param name="len">The length of the recording that was stopped.</param>
            public RecordingStoppedEventArgs(string recId, int len)
            {
                _recId = recId;
                _len = len;
            }
        }
        /// <summary>
        /// This class provides information on download completion.
        /// </summary>
        public class DownloadLocationEventArgs
        {
            /// <summary>
            /// Gets the location on the voicemail server that holds the files.
            /// </summary>
            public string Location
            {
                get { return _serverLocation; }
            }

            private string _serverLocation;
            /// <summary>
            /// Gets the mailboxOwner of the file being downloaded.
            /// </summary>
            public string MailboxID
            {
                get { return _mailboxID; }
            }

            private string _mailboxID;
            /// <summary>
            /// Gets theID of the message being downloaded.
            /// </summary>
            public string MessageID
            {
                get { return _messageID; }
            }

            private string _messageID;
            /// <summary>
            /// Gets the greeting type of the file being downloaded.
            /// </summary>
            public Nullable<GreetingKind> GreetingType
            {
                get { return _greetingType; }
            }

            private Nullable<GreetingKind> _greetingType;
            /// <summary>
            /// Gets th PDL number if the file is associated with a pdl.
            /// </summary>
            public Nullable<int> PDLNumber
            {
                get { return _pdlNum; }
            }

            private Nullable<int> _pdlNum;
            /// <summary>
            /// Constructor for a DownloadLocationEventArgs.
            /// </summary>
            /// <param name="location">The server location of the file being creates.</param>
            /// <param name="mailboxID">The mailbox owner of the mailbox.</param>
            /// <param name="messageID">The message ID of the file is a mailbox message.</param>
            /// <param name="greetingType">The GreetingType if the file is a greeting.</param>
            /// <param name="pdlNum">The PDL number if it is a file associated with a pdl.</param>
            public DownloadLocationEventArgs(
                string location,
                string mailboxID,
                string messageID,
                Nullable<GreetingKind> greetingType,
                Nullable<int> pdlNum)
            {
                _serverLocation = location;
                _mailboxID = mailboxID;
                _messageID = messageID;
                _greetingType = greetingType;
                _pdlNum = pdlNum;
            }
        }
        /// <summary>
        /// This class provides the information that is available when the AudioOcx is attempting
        /// to upload files to the voice mail servers.
        /// </summary>
        public class UploadFileSavedEventArgs
        {
            /// <summary>
            /// Gets the error code returned by the voice mail server for the upload.
            /// </summary>
            public int ErrorCode
            {
                get { return _errorCode; }
            }

            private int _errorCode;
            /// <summary>
            /// Gets the recording ID for the file being uploaded.
            /// </summary>
            public string RecordingID
            {
                get { return _recID; }
            }

            private string _recID;
            /// <summary>
            /// Gets the uploaded location on the voice mail server.
            /// </summary>
            public string UploadLocation
            {
                get { return _uploadLocation; }
            }

            private string _uploadLocation;
            /// <summary>
            /// Constructor for the class.
            /// </summary>
            /// <param name="errorCode">The actual error code.</param>
            /// <param name="uploadLocation">The server location where the file was uploaded successfully.</param>
            /// <param name="recID">The recording ID of the file that was uploaded.</param>
            public UploadFileSavedEventArgs(int errorCode, string uploadLocation, string recID)
            {
                _errorCode = errorCode;
                _uploadLocation = uploadLocation;
                _recID = recID;
            }
        }
    }
}
