/*
 * Plays and records voicemail audio over the phone by handing each operation to the
 * VoiceMailStorage singleton, then updating local state when that singleton raises events. A
 * request method (Play, Pause, Resume, Record, Stop) stores the pending request in m_requestState
 * and calls the storage. The started, paused and resumed handlers act only when the matching
 * request is outstanding, then clear it, set Status and raise StatusChanged. Position is not
 * reported by the server while playing; it is estimated from the last known position plus the
 * Environment.TickCount ticks since then. Static fields shared by all instances track which player
 * is active and signal when a recording stops.
 */
using System;
using System.ComponentModel;
using System.Threading;

using EvroTro.CAS.Definitions;
using EvroTro.Tracing;
using EvroTro.PCM.Utils;
using static EvroTro.PCM.Utils.VoiceMailEvents;

namespace EvroTro.PCM.Controls
{
    /// <summary>
    /// An instance becomes a recorder once any PrepareToRecord overload runs, because that sets
    /// m_bRecorder; LoadVoiceMessage does not clear it, so Length and Play stay on the recorder
    /// path after that.
    /// </summary>
    public class AudioFilePhonePlayer : Component, IAudioFilePlaybackProvider
    {
        /// <summary>
        /// Shared by every instance. The Status setter sets it to this on Playing or Recording and
        /// to null on Stopped or RequestingRecord. CloseConnection reads it so that only the active
        /// player, or any player when none is active, aborts the connection.
        /// </summary>
        private static AudioFilePhonePlayer m_activePlayer = null;
        /// <summary>
        /// Shared by every instance: VoiceMail_RecordingStopped sets it and WaitForRecordingToStop
        /// waits on it. Being auto-reset, each Set releases one wait, and a Set with no waiter
        /// stays signaled until the next WaitOne.
        /// </summary>
        private static AutoResetEvent m_oRecordingStopped = new AutoResetEvent(false);
        /// <summary>
        /// Chooses what Play starts when no recording ID is known: a greeting or a personal
        /// distribution list prompt.
        /// </summary>
        private enum EntityType
        {
            None = 0,
            Greeting,
            PDL,
            NewMessage,
            VoiceMessage,
        };

        private bool m_bRecorder; // true for a recorder, false for a playback object
        /// <summary>
        /// Empty after the greeting, PDL and parameterless PrepareToRecord overloads,
        /// caller-supplied in the mailbox overload, and replaced by the ID carried in
        /// RecordingStarted. Play uses PlayRecording whenever it is non-empty.
        /// </summary>
        private string m_sRecID;
        /// <summary>
        /// Recorder length in milliseconds, from the length query in PrepareToRecord or from the
        /// recording-stopped event and its refetch.
        /// </summary>
        private int m_nRecLengthMsecs;
        /// <summary>
        /// Milliseconds into the audio at the moment stored in m_nTickLastPosSet; Play,
        /// PlayGreeting and PlayPDLPrompt start from this offset.
        /// </summary>
        private int m_nLastPos;
        /// <summary>
        /// Environment.TickCount value when m_nLastPos was last true; Position adds the ticks
        /// elapsed since then while Playing.
        /// </summary>
        private int m_nTickLastPosSet;
        private AudioFileStatus m_eStatus;

        private EntityType m_entity = EntityType.None;
        private VoiceMessage m_voiceMessage;
        private GreetingKind m_greetingKind;
        private PersonalDLItem m_pdlItem;

        /// <summary>
        /// Local time when the server confirmed recording started; exposed through RecordStart and
        /// left at the default DateTime until then.
        /// </summary>
        private DateTime m_dtStartRecord = new DateTime();
        /// <summary>
        /// -1 means no pending seek. The Position setter stores a target here while paused, and
        /// Resume consumes it and resets it to -1.
        /// </summary>
        private int m_nSliderMovedValue = -1;
        /// <summary>
        /// Passed to RecordMessage and PlayRecording; only the (mailboxID, recID) overload sets it,
        /// and the other overloads leave the previous value.
        /// </summary>
        private string m_sRecordingMailboxID = "";

        public event AudioFileStatusEventHandler StatusChanged;
        public event VoiceMailEvents.ErrorEventHandler ErrorOccured;
        public event AudioFileReadyToSaveEventHandler FileReadyToSaveEvent;
        public event AudioFileLoadedEventHandler FileLoadedEvent;

        public AudioFilePhonePlayer()
        {
            InitializeComponent();
            InitializeOurStuff();
        }
        /// <summary>
        /// Adding the instance to the container means disposing the container disposes this
        /// component, which unsubscribes it from the singleton.
        /// </summary>
        public AudioFilePhonePlayer(System.ComponentModel.IContainer container)
        {
            container.Add(this);
            InitializeComponent();
            InitializeOurStuff();
        }

        /// <summary>
        /// The singleton holds delegates to this instance, so it keeps receiving playback events
        /// until Dispose calls UninitializeOurStuff.
        /// </summary>
        private void InitializeOurStuff()
        {
            // register callbacks for VM com and stuff:
            VoiceMailStorage.Instance.ErrorOccured += VoiceMail_ErrorOccurred;
            VoiceMailStorage.Instance.PlayingStarted += VoiceMail_PlayingStarted;
            VoiceMailStorage.Instance.PlayingPaused += VoiceMail_PlayingPaused;
            VoiceMailStorage.Instance.PlayingResumed += VoiceMail_PlayingResumed;
            VoiceMailStorage.Instance.PlayingStopped += VoiceMail_PlayingStopped;
            // don't register for the recording events until we need them, in Record()
        }
        private void UninitializeOurStuff()
        {
            VoiceMailStorage.Instance.ErrorOccured -= VoiceMail_ErrorOccurred;
            VoiceMailStorage.Instance.PlayingStarted -= VoiceMail_PlayingStarted;
            VoiceMailStorage.Instance.PlayingPaused -= VoiceMail_PlayingPaused;
            VoiceMailStorage.Instance.PlayingResumed -= VoiceMail_PlayingResumed;
            VoiceMailStorage.Instance.PlayingStopped -= VoiceMail_PlayingStopped;

            // The recording handlers are added only by Record, so they are removed only when that
            // flag shows they were added.
            if (m_bRecordEventsSubscribed)
            {
                // we've registered these since we've been asked to record
                VoiceMailStorage.Instance.RecordingStarted -= VoiceMail_RecordingStarted;
                VoiceMailStorage.Instance.RecordingStopped -= VoiceMail_RecordingStopped;
            }
        }

        // event raiser methods:
        private void OnStatusChanged(AudioFileStatusEventArgs e)
        {
            if (StatusChanged != null)
                StatusChanged(this, e);
        }
        private void RaiseFileLoadedEvent(AudioFileLoadedEventArgs.StatusCode statusCode)
        {
            if (FileLoadedEvent != null)
                FileLoadedEvent(this, new AudioFileLoadedEventArgs(statusCode));
        }

        #region Interface IAudioFilePlayer

        /// <summary>
        /// An operation in progress gets an abort request, but Stop only asks the server; Status is
        /// then forced to Stopped here without waiting for the stop event. No audio is fetched, so
        /// the load is always reported as Succeeded.
        /// </summary>
        public void LoadVoiceMessage(VoiceMessage m)
        {
            if (IsStoppableStatus)
            {
                // stop trying to load a new message - you forgot to Stop()
                Stop();
            }
            m_entity = EntityType.VoiceMessage;
            m_voiceMessage = m;
            m_nLastPos = 0;
            m_nTickLastPosSet = 0;
            // The message is dereferenced here, so a null argument throws before any state is
            // reported.
            ShoreTrace.TraceLn(ShoreTrace.Flags.Application, "[AudioFilePhonePlayer]LoadVoiceMessage: length=" + m_voiceMessage.DurationSecs + " msgID=" + m.Guid);

            // Always set our State to Stopped.
            Status = AudioFileStatus.Stopped;
            // Length comes from DurationSecs for a playback object; a recorder reports
            // m_nRecLengthMsecs instead.
            OnStatusChanged(new AudioFileStatusEventArgs(Status, 0, Length));
            RaiseFileLoadedEvent(AudioFileLoadedEventArgs.StatusCode.Succeeded);
        }

        /// <summary>
        /// Clears the message and reports Empty with position and length 0; any running operation
        /// gets an abort request first.
        /// </summary>
        public void UnloadMessage()
        {
            ShoreTrace.TraceLn(ShoreTrace.Flags.Application, "[AudioFilePhonePlayer]UnloadMessage: Entry: m_eStatus=" + m_eStatus.ToString());
            if (IsStoppableStatus)
            {
                // stop trying to unload a message - you forgot to Stop()
                Stop();
            }
            m_entity = EntityType.None;
            m_voiceMessage = null;

            Status = AudioFileStatus.Empty;
            OnStatusChanged(new AudioFileStatusEventArgs(Status, 0, 0));
        }

        /// <summary>
        /// True once any PrepareToRecord overload has run.
        /// </summary>
        public bool SupportsRecord
        {
            get { return m_bRecorder; }
        }

        public bool IsPhonePlayer
        {
            get { return true; }
        }

        /// <summary>
        /// States where an operation is running or has been requested; Load and Unload send Stop
        /// for these. RequestingRecord is not included.
        /// </summary>
        public bool IsStoppableStatus
        {
            get
            {
                switch(Status)
                {
                    case AudioFileStatus.Playing:
                    case AudioFileStatus.Paused:
                    case AudioFileStatus.Recording:
                    case AudioFileStatus.RequestingPlay:
                    case AudioFileStatus.StopPending:
                        return true;

                    default:
                        return false;
                }
            }
        }

        /// <summary>
        /// Milliseconds. For a playback object a 42-second message gives 42 * 1000 = 42000; with
        /// neither a recorder nor a message the result is 0.
        /// </summary>
        public int Length
        {
            get
            {
                int nLen = 0;
                if (m_bRecorder)
                    nLen = m_nRecLengthMsecs;
                else if (m_voiceMessage != null)
                    // for Playback, assume we've loaded a voice message
                    nLen = m_voiceMessage.DurationSecs * 1000; // convert to msec
                else
                    ShoreTrace.TraceLn("[AudioFilePhonePlayer]Length: Warning - m_voiceMessage=null");
                return nLen;
            }
        }

        /// <summary>
        /// Setting the status does not raise StatusChanged; callers raise it separately. Statuses
        /// other than the four listed, such as Paused, RequestingPlay or Empty, leave
        /// m_activePlayer unchanged.
        /// </summary>
        public AudioFileStatus Status
        {
            get { return m_eStatus; }
            set
            {
                m_eStatus = value;
                ShoreTrace.TraceLn(ShoreTrace.Flags.Application, "[AudioFilePhonePlayer]Status: set=" + value.ToString());
                switch (value)
                {
                    case AudioFileStatus.Stopped:
                    case AudioFileStatus.RequestingRecord:
                        m_activePlayer = null;
                        break;

                    case AudioFileStatus.Playing:
                    case AudioFileStatus.Recording:
                        m_activePlayer = this;
                        break;
                }
            }
        }

        public string ServerRecordingID
        {
            get { return m_sRecID; }
        }

        /// <summary>
        /// While Playing the value is extrapolated: last position 5000, clock set at tick 100000,
        /// now 103500, gives 5000 + 3500 = 8500. It is not capped at Length. Recording and all
        /// other states except Paused report 0.
        /// </summary>
        public int Position
        {
            get
            {
                switch (Status)
                {
                    case AudioFileStatus.Playing:
                        // If the tick count rolls over, this gives a negative time.
                        if ((System.Environment.TickCount - m_nTickLastPosSet) < 0) return 0; // should rarely happen at all
                        return m_nLastPos + (System.Environment.TickCount - m_nTickLastPosSet);
                    case AudioFileStatus.Paused:
                        return m_nLastPos;
                    case AudioFileStatus.Recording:
                        return 0;

                    default:
                        return 0;
                }
            }
            // Paused stores a seek target for Resume. Playing seeks on the server at once and
            // restarts the local clock. Any other state only stores the value, which Play then
            // uses as the start offset.
            set
            {
                switch (Status)
                {
                    case AudioFileStatus.Paused:
                        ShoreTrace.TraceLn(ShoreTrace.Flags.Application, "[AudioFilePhonePlayer]Position: set m_nSliderMovedValue when paused=" + value);
                        m_nSliderMovedValue = value;
                        break;

                    case AudioFileStatus.Playing:
                        ShoreTrace.TraceLn(ShoreTrace.Flags.Application, "[AudioFilePhonePlayer]Position: call ChangePosition to pos=" + value);
                        VoiceMailStorage.Instance.ChangePosition(null, value);
                        m_nLastPos = value;
                        m_nTickLastPosSet = System.Environment.TickCount;
                        break;

                    case AudioFileStatus.Recording:
                    default:
                        ShoreTrace.TraceLn(ShoreTrace.Flags.Application, "[AudioFilePhonePlayer]Position: set m_nLastPos for default case=" + value);
                        m_nLastPos = value; // See also UpdateStatus().
                        m_nTickLastPosSet = System.Environment.TickCount;
                        break;
                }
            }
        }

        #endregion
        #region Recorder

        #region Constructors

        /// <summary>
        /// Switches to recorder mode for a greeting, clears the recording ID and position, and asks
        /// the server for the existing greeting length. OnGetLengthResponseHandler later sets
        /// Stopped and reports that length.
        /// </summary>
        public void PrepareToRecord(GreetingKind grtgKind)
        {
            ShoreTrace.TraceLn(ShoreTrace.Flags.Application, "[AudioFilePhonePlayer]PrepareToRecord: Entry: grtgKind=" + grtgKind.ToString());
            m_bRecorder = true;
            m_entity = EntityType.Greeting;
            m_greetingKind = grtgKind;
            m_nRecLengthMsecs = 0;
            m_sRecID = "";
            m_nLastPos = 0;
            m_nTickLastPosSet = 0;

            VoiceMailStorage.Instance.GetGreetingLength(grtgKind, OnGetLengthResponseHandler);

            Status = AudioFileStatus.RequestingRecord;
            OnStatusChanged(new AudioFileStatusEventArgs(Status, 0, 0));
        }

        /// <summary>
        /// Same flow as the greeting overload, for a personal distribution list prompt; a null item
        /// throws when its number is traced.
        /// </summary>
        public void PrepareToRecord(PersonalDLItem pdlItem)
        {
            ShoreTrace.TraceLn(ShoreTrace.Flags.Application, "[AudioFilePhonePlayer]PrepareToRecord: Entry: pdlNum=" + pdlItem.PDLNum);
            m_bRecorder = true;
            m_entity = EntityType.PDL;
            m_pdlItem = pdlItem;
            m_nRecLengthMsecs = 0;
            m_sRecID = "";
            m_nLastPos = 0;
            m_nTickLastPosSet = 0;

            VoiceMailStorage.Instance.GetPDLPromptLength((int)pdlItem.PDLNum, OnGetLengthResponseHandler);

            Status = AudioFileStatus.RequestingRecord;
            OnStatusChanged(new AudioFileStatusEventArgs(Status, 0, 0));
        }

        /// <summary>
        /// No length query is made, so Status stays RequestingRecord until a recording-started
        /// event or an error arrives. The mailbox ID keeps its previous value.
        /// </summary>
        public void PrepareToRecord()
        {
            // used to record a new message
            ShoreTrace.TraceLn(ShoreTrace.Flags.Application, "[AudioFilePhonePlayer]PrepareToRecord: Entry");
            m_bRecorder = true;
            m_entity = EntityType.NewMessage;
            m_pdlItem = null;
            m_voiceMessage = null;
            m_nRecLengthMsecs = 0;
            m_sRecID = "";
            m_nLastPos = 0;
            m_nTickLastPosSet = 0;

            Status = AudioFileStatus.RequestingRecord;
            OnStatusChanged(new AudioFileStatusEventArgs(Status, 0, 0));
        }

        /// <summary>
        /// Because recID is non-empty after this, Play uses PlayRecording with this ID and mailbox,
        /// even before anything is recorded.
        /// </summary>
        public void PrepareToRecord(string mailboxID, string recID)
        {
            // used to record a new message
            ShoreTrace.TraceLn(ShoreTrace.Flags.Application, "[AudioFilePhonePlayer]PrepareToRecord: Entry: recID=" + recID);
            m_bRecorder = true;
            m_entity = EntityType.NewMessage;
            m_pdlItem = null;
            m_voiceMessage = null;
            m_sRecordingMailboxID = mailboxID;
            m_nRecLengthMsecs = 0;
            m_sRecID = recID;
            m_nLastPos = 0;
            m_nTickLastPosSet = 0;

            Status = AudioFileStatus.RequestingRecord;
            OnStatusChanged(new AudioFileStatusEventArgs(Status, 0, 0));
        }

        /// <summary>
        /// A response code of 0 means the length is valid; any other code records a length of 0.
        /// Either way the recorder becomes Stopped and reports the length it has.
        /// </summary>
        private void OnGetLengthResponseHandler(int responseCode, int durMsec)
        {
            if (responseCode == 0)
                m_nRecLengthMsecs = durMsec;
            else
                m_nRecLengthMsecs = 0; // can't get length

            // now we're not busy and can start recording
            m_nLastPos = 0;
            m_nTickLastPosSet = 0;
            Status = AudioFileStatus.Stopped;
            OnStatusChanged(new AudioFileStatusEventArgs(Status, 0, Length));
        }

        #endregion // Constructors

        #region Vm Recording Callbacks

        /// <summary>
        /// Any outstanding request is dropped and Status becomes Stopped without raising
        /// StatusChanged. The error is then passed on with the storage's sender, not this instance.
        /// </summary>
        void VoiceMail_ErrorOccurred(object sender, VoiceMailEvents.ErrorEventArgs e)
        {
            if (m_requestState != RequestState.NoRequestOutstanding)
            {
                ShoreTrace.TraceLn("[AudioFilePhonePlayer]VoiceMail_ErrorOccurred: requestState=" + m_requestState.ToString());
                m_requestState = RequestState.NoRequestOutstanding;
                Status = AudioFileStatus.Stopped;
            }
            if (ErrorOccured != null)
                ErrorOccured(sender, e);
        }

        /// <summary>
        /// Ignored unless a Record request is pending. The server's recording ID is adopted even
        /// when it differs from one the caller supplied; the mismatch is only traced, and only when
        /// both IDs are non-empty.
        /// </summary>
        void VoiceMail_RecordingStarted(object sender, VoiceMailEvents.RecordingStartedEventArgs e)
        {
            if (m_requestState == RequestState.StartRecordingRequested)
            {
                m_requestState = RequestState.NoRequestOutstanding;

                // start counting time
                m_nTickLastPosSet = System.Environment.TickCount;
                m_dtStartRecord = DateTime.Now;
                if (!String.IsNullOrEmpty(m_sRecID) && !String.IsNullOrEmpty(e.RecordingID))
                {
                    if (!m_sRecID.Equals(e.RecordingID))
                    {
                        ShoreTrace.TraceLn("[AudioFilePhonePlayer]VoiceMail_RecordingStarted: recID does not match - m_sRecID=" + m_sRecID + ", e.RecID=" + e.RecordingID);
                    }
                }
                m_sRecID = e.RecordingID;
                ShoreTrace.TraceLn(ShoreTrace.Flags.Application, "[AudioFilePhonePlayer]VoiceMail_RecordingStarted: set m_sRecID=" + m_sRecID);
                Status = AudioFileStatus.Recording;
                OnStatusChanged(new AudioFileStatusEventArgs(Status, Position, Length));
            }
        }

        /// <summary>
        /// A pending abort is cleared first. Length and status change only if this player is
        /// Recording and the IDs match; the stop signal is set in every case so a waiter is
        /// released. StatusChanged is not raised here but by VoiceMail_GotRecordingLength.
        /// </summary>
        void VoiceMail_RecordingStopped(object sender, VoiceMailEvents.RecordingStoppedEventArgs e)
        {
            ShoreTrace.TraceLn(ShoreTrace.Flags.Application, "[AudioFilePhonePlayer]VoiceMail_RecordingStopped: Entry");
            if (m_requestState == RequestState.AbortOpRequested)
                m_requestState = RequestState.NoRequestOutstanding;

            if (Status == AudioFileStatus.Recording)
            {
                if (m_sRecID.Equals(e.RecordingID))
                {
                    ShoreTrace.TraceLn(ShoreTrace.Flags.Application, "[AudioFilePhonePlayer]VoiceMail_RecordingStopped: recID=" + e.RecordingID + ", length=" + e.RecordingLength);
                    m_nRecLengthMsecs = e.RecordingLength;
                    m_nLastPos = 0;
                    m_nTickLastPosSet = 0;
                    Status = AudioFileStatus.Stopped;

                    // refetch the length, the one passed with this event may not be valid
                    VoiceMailStorage.Instance.GetRecordingLength(e.RecordingID, VoiceMail_GotRecordingLength);
                }
                else
                {
                    ShoreTrace.TraceLn("[AudioFilePhonePlayer]VoiceMail_RecordingStopped: mismatch m_sRecID=" + m_sRecID + ", e.RecID=" + e.RecordingID);
                }
            }

            m_oRecordingStopped.Set();
        }

        /// <summary>
        /// On an error code the length from the stopped event stays in use. Both paths raise
        /// StatusChanged, and that is the only notification of the Stopped status after a recording
        /// ends.
        /// </summary>
        void VoiceMail_GotRecordingLength(int responseCode, int durationMsecs)
        {
            CASVMErrors nRes = (CASVMErrors)responseCode;
            if (nRes != 0)
            {
                // can't get length, but we did get recording - so count on the length from Recorder if that function fails
                ShoreTrace.TraceLn("[AudioFilePhonePlayer]VoiceMail_GotRecordingLength: ERR returned = " + nRes.ToString());
                OnStatusChanged(new AudioFileStatusEventArgs(Status, Position, Length));
                return;
            }

            m_nRecLengthMsecs = durationMsecs;

            // must notify about the actual length recorded
            OnStatusChanged(new AudioFileStatusEventArgs(Status, Position, Length));
        }

        #endregion // Vm Recording Callbacks

        /// <summary>
        /// Does nothing unless this is a recorder. The recording handlers are subscribed on the
        /// first call only. The request state is set before RecordMessage so that the started event
        /// finds it, and Status stays unchanged until that event.
        /// </summary>
        public void Record()
        {
            if (m_bRecorder)
            {
                if (!m_bRecordEventsSubscribed)
                {
                    m_bRecordEventsSubscribed = true;
                    VoiceMailStorage.Instance.RecordingStarted += VoiceMail_RecordingStarted;
                    VoiceMailStorage.Instance.RecordingStopped += VoiceMail_RecordingStopped;
                }
                m_requestState = RequestState.StartRecordingRequested;
                VoiceMailStorage.Instance.RecordMessage(m_sRecordingMailboxID, m_sRecID);
            }
        }

        /// <summary>
        /// Deletes the server recording by ID when one is known; no local state is reset.
        /// </summary>
        public void DeleteMessage()
        {
            ShoreTrace.TraceLn(ShoreTrace.Flags.Application, "[AudioFilePhonePlayer]DeleteMessage: Entry");
            if (!String.IsNullOrEmpty(m_sRecID))
                VoiceMailStorage.Instance.DeleteRecording(m_sRecID);
        }

        /// <summary>
        /// Reports Succeeded at once; no save work is done here.
        /// </summary>
        public void PrepareToSaveRecording()
        {
            if (FileReadyToSaveEvent != null)
                FileReadyToSaveEvent(this, new AudioFileReadyToSaveEventArgs(AudioFileReadyToSaveEventArgs.StatusCode.Succeeded));
        }

        /// <summary>
        /// Waits at most 5000 ms and ignores the result, so a timeout and a stop look the same to
        /// the caller. Because the event is static, a stop seen by any instance, or an earlier
        /// unconsumed one, also releases this wait.
        /// </summary>
        public void WaitForRecordingToStop()
        {
            m_oRecordingStopped.WaitOne(5000);
        }

        #endregion // Recorder

        #region Playback

        /// <summary>
        /// All paths set RequestingPlay and pass m_nLastPos as the start offset, and PlayingStarted
        /// later moves to Playing. A recorder with no recording ID plays the greeting or PDL
        /// prompt; a new-message recorder without an ID returns without doing anything.
        /// </summary>
        public void Play()
        {
            if (m_bRecorder)
            {
                if (String.IsNullOrEmpty(m_sRecID))
                {
                    switch (m_entity)
                    {
                        case EntityType.Greeting:
                            Status = AudioFileStatus.RequestingPlay;
                            m_requestState = RequestState.StartPlayRequested;
                            VoiceMailStorage.Instance.PlayGreeting(m_greetingKind, false, m_nLastPos);
                            break;
                        case EntityType.PDL:
                            Status = AudioFileStatus.RequestingPlay;
                            m_requestState = RequestState.StartPlayRequested;
                            VoiceMailStorage.Instance.PlayPDLPrompt((int)m_pdlItem.PDLNum, false, m_nLastPos);
                            break;
                    }
                    return;
                }

                Status = AudioFileStatus.RequestingPlay;
                m_requestState = RequestState.StartPlayRequested;
                VoiceMailStorage.Instance.PlayRecording(m_sRecID, m_sRecordingMailboxID, false, m_nLastPos);
            }
            else
            {
                // Playback objects need LoadVoiceMessage first; a null message throws here.
                Status = AudioFileStatus.RequestingPlay;
                m_requestState = RequestState.StartPlayRequested;
                VoiceMailStorage.Instance.PlayMessage(m_voiceMessage.MailboxID, m_voiceMessage.Guid, true, m_nLastPos);
            }
        }

        /// <summary>
        /// Only acts when Paused. A pending seek is sent as an offset relative to the paused point:
        /// paused at 12000 and moved to 20000 sends 8000, moved to 5000 sends -7000. m_nLastPos
        /// then takes the target so extrapolation continues from it.
        /// </summary>
        public void Resume()
        {
            if (Status == AudioFileStatus.Paused)
            {
                if (m_nSliderMovedValue == -1)
                {
                    // straight unpause
                    m_requestState = RequestState.ResumePlayRequested;
                    VoiceMailStorage.Instance.ResumeMessage(null);
                }
                else
                {
                    m_requestState = RequestState.ResumePlayRequested;
                    VoiceMailStorage.Instance.ResumeMessage(m_nSliderMovedValue - m_nLastPos);
                    m_nLastPos = m_nSliderMovedValue;
                    m_nSliderMovedValue = -1;
                }
            }
        }

        /// <summary>
        /// No status check is made; the paused handler takes the real position from the event.
        /// </summary>
        public void Pause()
        {
            m_requestState = RequestState.PausePlayRequested;
            VoiceMailStorage.Instance.PauseMessage();
        }

        /// <summary>
        /// Sends at most one abort until it is confirmed: PlayingStopped, RecordingStopped or an
        /// error clear the request. Status is not changed here, the stop handlers do that.
        /// StopPending reads this request state.
        /// </summary>
        public void Stop()
        {
            if (m_requestState != RequestState.AbortOpRequested)
            {
                m_requestState = RequestState.AbortOpRequested;
                VoiceMailStorage.Instance.AbortFileOp(false);
            }
            else
                ShoreTrace.TraceLn(ShoreTrace.Flags.Application, "[AudioFilePhonePlayer]Stop: no AbortFileOp requested, already requested");
        }

        /// <summary>
        /// Sets Stopped immediately without raising StatusChanged, and only when this player is
        /// active or no player is.
        /// </summary>
        public void CloseConnection()
        {
            ShoreTrace.TraceLn("[AudioFilePhonePlayer]CloseConnection");
            if (m_activePlayer == this || m_activePlayer == null)
            {
                m_requestState = RequestState.AbortOpRequested;
                Status = AudioFileStatus.Stopped;
                VoiceMailStorage.Instance.AbortFileOp(true);
            }
        }

        /// <summary>
        /// Re-raises StatusChanged with the current extrapolated position and length so a caller
        /// can refresh its display.
        /// </summary>
        public void UpdateStatus()
        {
            OnStatusChanged(new AudioFileStatusEventArgs(Status, Position, Length));
        }

        /// <summary>
        /// A pending abort is cleared in all cases. Only a Playing or Paused player resets to
        /// position 0, reports Stopped and raises FileReadyToSave; a player still in RequestingPlay
        /// keeps that status.
        /// </summary>
        void VoiceMail_PlayingStopped(object sender, EventArgs e)
        {
            if (m_requestState == RequestState.AbortOpRequested)
            {
                m_requestState = RequestState.NoRequestOutstanding;
            }

            if (Status == AudioFileStatus.Playing || Status == AudioFileStatus.Paused)
            {
                ShoreTrace.TraceLn(ShoreTrace.Flags.Application, "[AudioFilePhonePlayer]VoiceMail_PlayingStopped: m_eStatus=" + m_eStatus.ToString());
                m_nLastPos = 0;
                m_nTickLastPosSet = 0;
                Status = AudioFileStatus.Stopped;
                OnStatusChanged(new AudioFileStatusEventArgs(Status, m_nLastPos, Length));
                if (FileReadyToSaveEvent != null)
                    FileReadyToSaveEvent(this, new AudioFileReadyToSaveEventArgs(AudioFileReadyToSaveEventArgs.StatusCode.Succeeded));
            }
        }

        /// <summary>
        /// Ignored unless a play request is pending. The clock restarts from now on top of
        /// m_nLastPos, so Position continues from the start offset, although the event reports 0.
        /// </summary>
        void VoiceMail_PlayingStarted(object sender, PlayingStartedEventArgs e)
        {
            if (m_requestState == RequestState.StartPlayRequested)
            {
                m_requestState = RequestState.NoRequestOutstanding;

                ShoreTrace.TraceLn(ShoreTrace.Flags.Application, "[AudioFilePhonePlayer]VoiceMail_PlayingStarted");
                // start counting time
                m_nTickLastPosSet = System.Environment.TickCount;
                Status = AudioFileStatus.Playing;
                OnStatusChanged(new AudioFileStatusEventArgs(Status, 0, Length));
            }
        }

        /// <summary>
        /// Only a pending pause is honored. From Playing the server's position is kept; from any
        /// other status the position becomes 0. While Paused, Position returns this stored value.
        /// </summary>
        void VoiceMail_PlayingPaused(object sender, PlayingEventArgs e)
        {
            if (m_requestState == RequestState.PausePlayRequested)
            {
                m_requestState = RequestState.NoRequestOutstanding;

                ShoreTrace.TraceLn(ShoreTrace.Flags.Application, "[AudioFilePhonePlayer]VoiceMail_PlayingPaused");
                if (Status == AudioFileStatus.Playing)
                {
                    m_nLastPos = e.Position;
                    ShoreTrace.TraceLn(ShoreTrace.Flags.Application, "[AudioFilePhonePlayer]VoiceMail_PlayingPaused: reset m_nLastPos=" + m_nLastPos);
                }
                else
                    m_nLastPos = 0;
                Status = AudioFileStatus.Paused;
                OnStatusChanged(new AudioFileStatusEventArgs(Status, Position, Length));
            }
        }

        /// <summary>
        /// Only a pending resume is honored. The clock restarts from now on m_nLastPos, which
        /// Resume has already moved for a seek.
        /// </summary>
        void VoiceMail_PlayingResumed(object sender, PlayingEventArgs e)
        {
            if (m_requestState == RequestState.ResumePlayRequested)
            {
                m_requestState = RequestState.NoRequestOutstanding;

                ShoreTrace.TraceLn(ShoreTrace.Flags.Application, "[AudioFilePhonePlayer]VoiceMail_PlayingResumed");
                // start counting time again
                m_nTickLastPosSet = System.Environment.TickCount;
                Status = AudioFileStatus.Playing;
                OnStatusChanged(new AudioFileStatusEventArgs(Status, Position, Length));
            }
        }

        #endregion // Playback

        /// <summary>
        /// Creates the container that Dispose later disposes.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }

        #region Public Properties / Variables

        /// <summary>
        /// Holds one outstanding request at a time; a new request overwrites the previous one, and
        /// handlers ignore events that do not match.
        /// </summary>
        private enum RequestState
        {
            NoRequestOutstanding = 0,
            StartRecordingRequested,
            StartPlayRequested,
            PausePlayRequested,
            ResumePlayRequested,
            AbortOpRequested,
        }
        private RequestState m_requestState;
        public DateTime RecordStart
        {
            get { return m_dtStartRecord; }
        }
        /// <summary>
        /// True from a Stop or CloseConnection until a stop event or an error clears the abort
        /// request.
        /// </summary>
        public bool StopPending
        {
            get { return m_requestState == RequestState.AbortOpRequested; }
        }

        #endregion // Public Properties / Variables

        #region Protected Properties/ Functions

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Unsubscribes from the singleton before clearing state, so no storage event reaches
            // this instance after Dispose. Setting Empty leaves m_activePlayer unchanged.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            ShoreTrace.TraceLn(ShoreTrace.Flags.Application, "[AudioFilePhonePlayer]Dispose");
            // null out what we cannot release
            UninitializeOurStuff();
            m_entity = EntityType.None;
            m_voiceMessage = null;
            m_pdlItem = null;
            Status = AudioFileStatus.Empty;
            base.Dispose(disposing);
        }
        #endregion // Protected Properties/ Functions

        #region Private Variables
        /// <summary>
        /// Set once by Record, so the recording handlers are added at most once per instance;
        /// UninitializeOurStuff checks it before removing them.
        /// </summary>
        private bool m_bRecordEventsSubscribed;

        private System.ComponentModel.IContainer components;
        #endregion

    }
}
