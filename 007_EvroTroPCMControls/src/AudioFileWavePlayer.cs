/*
 * Wraps the native wave player and recorder around one voice message, greeting or PDL item. It
 * asks the voice mail storage singleton where the audio lives, downloads it with a WebClient into
 * a temporary local file, and plays or records that file through WaveAPI. To save, it uploads the
 * file and then asks the storage to store it. Every asynchronous answer is marshalled onto the
 * ThreadingHelper control's thread and checked against a private request state, so late or foreign
 * answers are dropped. Results reach callers through StatusChanged, FileLoadedEvent,
 * FileReadyToSaveEvent and FileOpError. A static ForceStop event lets one instance stop all the
 * others before it plays.
 */
namespace EvroTro.PCM.Controls
{
    using System;
    using System.IO;
    using System.Threading;
    using System.Windows.Forms;
    using EvroTro.CAS.Definitions;
    using EvroTro.PCM.Utils;
    using EvroTro.Tracing;
    
    /// <summary>
    /// Most public calls return before their work is done and report back only through the events
    /// declared below. A caller therefore learns that a load or save finished by handling
    /// FileLoadedEvent or FileReadyToSaveEvent, not from a return value.
    /// </summary>
    public class AudioFileWavePlayer : System.ComponentModel.Component, IAudioFilePlaybackProvider
    {
        #region constants and variables

        /// <summary>
        /// Scales between the byte counts WaveAPI uses and the Length and Position values this
        /// class exposes; LengthInSeconds divides by 1000 again. Example: 80,000 bytes give Length
        /// 10,000 and 10 seconds, and a position of 3,000 becomes byte offset 24,000 when handed
        /// back to WaveAPI.
        /// </summary>
        const int ConvertFactor = 8;

        // indicates whether this AudioFileWavePlayer is used for recording (as opposed to just playing) file
        private bool    m_bRecorder;

        /// <summary>
        /// Says which of m_voiceMessage, m_greetingKind or m_pdlItem identifies the current audio.
        /// VoiceMail_ErrorOccured uses it to decide whether a storage error belongs to this player,
        /// and Stop uses VoiceMessage to mark the message heard.
        /// </summary>
        private enum EntityType
        {
            None,
            Greeting,
            PDL,
            /// <summary>
            /// Set by PrepareToRecord(string). No identifier field goes with it, so
            /// VoiceMail_ErrorOccured never matches a download error to it.
            /// </summary>
            NewMessage,
            VoiceMessage
        };
        private EntityType m_entity;
        /// <summary>
        /// The message currently held. LoadVoiceMessage compares its Guid to skip reloading the
        /// same message, and VoiceMail_DownloadLocation requires an offered location to contain
        /// that Guid.
        /// </summary>
        private VoiceMessage    m_voiceMessage;
        private GreetingKind    m_greetingKind;
        /// <summary>
        /// The PDL item being prepared. Its PDLNum is what a download error event must carry for
        /// the error to count as this player's failure.
        /// </summary>
        private PersonalDLItem  m_pdlItem;
        
        /// <summary>
        /// Path of the temporary local audio file. It is created with Path.GetTempFileName when a
        /// download location arrives, on CONNECTION_FAIL, or in PrepareToRecord(string). Null or
        /// empty means nothing is loaded: FileDownloaded, Play, the Position setter and both save
        /// paths check it. UnloadMessage, the cancel handler and Dispose delete the file and clear
        /// the path.
        /// </summary>
        private string m_strLocalRecordingFile;

        /// <summary>
        /// Location last offered by the storage for download. It is stored only after a voice
        /// message player has checked it against the message Guid.
        /// </summary>
        private string m_strServerDownloadFileLocation = "";
        /// <summary>
        /// Upload location returned by GetUploadLocation. The saved-file and error events are
        /// compared with it to tell this player's upload from another player's.
        /// </summary>
        private string m_strServerUploadLocation = "";
        /// <summary>
        /// Identifier the storage returns for the saved upload. It stays empty until a save
        /// succeeds and is read through ServerRecordingID.
        /// </summary>
        private string m_strServerRecordingID = "";
        
        // file name of the original file (null, if there was no original one)
        private string  m_strOrigServerFile;

        // length of either the file when loaded or file being recorded (in bytes
        private uint    m_nLengthInBytes;
        // length of either the file when loaded or file being recorded (in seconds
        private int     m_nLengthInSeconds;
        // starting playback position
        private int     m_nStartPosition = -1;

        // current status of the wave file player
        private AudioFileStatus m_eStatus;
        
        // Control being used to connect to EvroTro server
        private Control m_ctlThreadingHelper;

        /// <summary>
        /// Time at which Record started. Stop falls back to the time elapsed since then when it
        /// cannot read the recorded file's length.
        /// </summary>
        private DateTime    m_dtStartRecord;

        // this is needed to work around bug in WaveFileEnd
        bool m_bStopPending;

        /// <summary>
        /// Every Stop call signals this and WaitForRecordingToStop waits on it. Because it is
        /// auto-reset, one Set releases one wait, and a Set with no waiter stays pending until the
        /// next wait consumes it.
        /// </summary>
        private AutoResetEvent m_oRecordingStopped = new AutoResetEvent(false);

        #endregion constants and variables

        #region Public methods and Methods

        /// <summary>
        /// Builds a player with no ThreadingHelper. Until one is assigned, every storage and
        /// WebClient callback returns at once without acting.
        /// </summary>
        public AudioFileWavePlayer()
        {
            this.InitializeComponent();
            this.InitializeOurStuff();

            // Every instance joins the static ForceStop event, so any player that is about to play
            // can stop all the others.
            ForceStop += new EventHandler(this.AudioFileWavePlayer_ForceStop);
        }

        /// <summary>
        /// Designer constructor: it registers the component with the container, so disposing the
        /// container disposes this player as well.
        /// </summary>
        public AudioFileWavePlayer(System.ComponentModel.IContainer container)
        {
            container.Add(this);

            this.InitializeComponent();
            this.InitializeOurStuff();
            ForceStop += new EventHandler(this.AudioFileWavePlayer_ForceStop);
        }

        /// <summary>
        /// The only constructor that sets the threading helper. parentControl is the control whose
        /// thread receives every asynchronous result.
        /// </summary>
        public AudioFileWavePlayer(Control parentControl)
        {
            m_ctlThreadingHelper = parentControl;
            this.InitializeComponent();
            this.InitializeOurStuff();
            ForceStop += new EventHandler(this.AudioFileWavePlayer_ForceStop);
        }

        /// <summary>
        /// Subscribes to storage errors for the instance's whole life. The location and saved-file
        /// events, by contrast, are attached only while a request needs them. It also creates the
        /// single WebClient used for both downloads and uploads.
        /// </summary>
        private void InitializeOurStuff()
        {
            VoiceMailStorage.Instance.ErrorOccured += new VoiceMailEvents.ErrorEventHandler(this.VoiceMail_ErrorOccured);

            if (m_webClient == null)
            {
                m_webClient = new System.Net.WebClient();
                // The validation callback is shared across the application domain through
                // ServicePointManager. Removing the same static method before adding it keeps one
                // copy attached, however many players are created.
                System.Net.ServicePointManager.ServerCertificateValidationCallback -= ValidateServerCertificate;
                System.Net.ServicePointManager.ServerCertificateValidationCallback += ValidateServerCertificate;
            }
        }
        /// <summary>
        /// Accepts a server certificate only when the platform reports no SSL policy errors.
        /// Because it is registered globally, it governs HTTPS requests across the application
        /// domain, not only this player's.
        /// </summary>
        private static bool ValidateServerCertificate(object sender, System.Security.Cryptography.X509Certificates.X509Certificate cert, System.Security.Cryptography.X509Certificates.X509Chain chain, System.Net.Security.SslPolicyErrors sslPolicyErrors)
        {
            return sslPolicyErrors == System.Net.Security.SslPolicyErrors.None;
        }
        /// <summary>
        /// Undoes InitializeOurStuff and every optional subscription; Dispose calls it. The flags
        /// record which handlers are attached. Removing with a fresh delegate works because
        /// delegates for the same method and target compare equal.
        /// </summary>
        private void UninitializeOurStuff()
        {
            VoiceMailStorage.Instance.ErrorOccured -= new VoiceMailEvents.ErrorEventHandler(this.VoiceMail_ErrorOccured);
            ForceStop -= new EventHandler(this.AudioFileWavePlayer_ForceStop);
            
            if (m_bDownloadLocationEventSubscribed)
            {
                VoiceMailStorage.Instance.DownloadLocation -= new VoiceMailEvents.DownloadLocationEventHandler(this.VoiceMail_DownloadLocation);
                m_bDownloadLocationEventSubscribed = false;
            }
            
            if (m_bUploadedFileSavedEventSubscribed)
            {
                VoiceMailStorage.Instance.UploadFileSaved -= new VoiceMailEvents.UploadFileSavedEventHandler(this.VoiceMail_UploadFileSaved);
                m_bUploadedFileSavedEventSubscribed = false;
            }

            if (m_bWebClientDownloadCompleteEventSubscribed)
            {
                m_webClient.DownloadFileCompleted -= new System.ComponentModel.AsyncCompletedEventHandler(m_webClient_DownloadFileCompleted);
                m_bWebClientDownloadCompleteEventSubscribed = false;
            }
            
            if (m_bWebClientUploadCompleteEventSubscribed)
            {
                m_webClient.UploadFileCompleted -= new System.Net.UploadFileCompletedEventHandler(this.m_webClient_UploadFileCompleted);
                m_bWebClientUploadCompleteEventSubscribed = false;
            }
        }

        // Raised to stop every other player before one starts
        private static event EventHandler ForceStop;

        /// <summary>
        /// Ignores the event when this instance raised it, so the player that is starting is not
        /// stopped by its own signal.
        /// </summary>
        private void AudioFileWavePlayer_ForceStop(object sender, EventArgs e)
        {
            if (this != sender)
            {
                this.Stop();
            }
        }

        // Event handler
        public event EvroTro.PCM.Utils.AudioFileStatusEventHandler StatusChanged;

        /// <summary>
        /// Raises StatusChanged synchronously on the caller's thread. Callers set Status first and
        /// then call this, because the Status setter raises nothing itself.
        /// </summary>
        private void OnStatusChanged(EvroTro.PCM.Utils.AudioFileStatusEventArgs e)
        {
            if (this.StatusChanged != null)
            {
                this.StatusChanged(this, e);
            }
        }

        // Event handler
        public event EvroTro.PCM.Utils.AudioFileOpErrorEventHandler FileOpError;

        /// <summary>
        /// Before forwarding the error, it drops the player to NotLoaded. From PreparingDownload it
        /// reports the current position and length; from any other loaded state it reports zeros.
        /// The status change happens only when a FileOpError handler is attached.
        /// </summary>
        private void OnFileOpError(EvroTro.PCM.Utils.AudioFileOpErrorEventArgs e)
        {
            if (this.FileOpError != null)
            {
                if (this.Status == AudioFileStatus.PreparingDownload)
                {
                    this.Status = AudioFileStatus.NotLoaded;
                    this.OnStatusChanged(new AudioFileStatusEventArgs(this.Status, this.Position, this.Length));
                }
                // We need to correctly reset the interface on errors other than for some reason
                // when we get errors from the underlying audio system the status doesn't change
                else if (this.Status != AudioFileStatus.NotLoaded)
                {
                    this.Status = AudioFileStatus.NotLoaded;
                    this.OnStatusChanged(new AudioFileStatusEventArgs(AudioFileStatus.NotLoaded, 0, 0));
                }
                ShoreTrace.TraceLn("[AudioFileWavePlayer]OnFileOpError: calling FileOpError with code=" + e.AudioErrorCode.ToString());
                this.FileOpError(this, e);
            }
        }

        // Event handler
        public event EvroTro.PCM.Utils.VoiceMailEvents.ErrorEventHandler ErrorOccured;
        
        // Event handler
        public event AudioFileLoadedEventHandler FileLoadedEvent;

        /// <summary>
        /// Passes the status code to FileLoadedEvent handlers. It is the completion signal for
        /// LoadVoiceMessage and for the greeting and PDL PrepareToRecord overloads, which all go
        /// through the storage.
        /// </summary>
        private void RaiseFileLoadedEvent(AudioFileLoadedEventArgs.StatusCode statusCode)
        {
            if (this.FileLoadedEvent != null)
            {
                switch (this.m_entity)
                {
                    case EntityType.Greeting:
                        break;
                    case EntityType.PDL:
                        break;
                    case EntityType.NewMessage:
                        break;
                    case EntityType.VoiceMessage:
                        break;
                }
                this.FileLoadedEvent(this, new AudioFileLoadedEventArgs(statusCode));
            }
        }

        // Event handler
        public event EvroTro.PCM.Utils.AudioFileReadyToSaveEventHandler FileReadyToSaveEvent;
        
        /// <summary>
        /// Completion signal for the save path. It carries NothingToSave, Failure at any step, or
        /// Success once the storage has returned a recording ID.
        /// </summary>
        private void RaiseFileReadyToSaveEvent(AudioFileReadyToSaveEventArgs.StatusCode statusCode)
        {
            if (this.FileReadyToSaveEvent != null)
            {
                this.FileReadyToSaveEvent(this, new AudioFileReadyToSaveEventArgs(statusCode));
            }
        }

        /// <summary>
        /// The storage singleton reports errors for every player. This handler therefore first
        /// checks that the request is still outstanding, and that the error names this player's own
        /// entity or upload location, before failing it.
        /// </summary>
        private void VoiceMail_ErrorOccured(object sender, VoiceMailEvents.ErrorEventArgs e)
        {
            // Without a helper control there is no thread to marshal onto, so the error is
            // dropped. The same guard opens every asynchronous handler below.
            if (m_ctlThreadingHelper == null)
            {
                return;
            }
            
            // BeginInvoke re-queues this same handler on the control's thread and returns. The
            // code after this block therefore always runs on that control's thread.
            if (m_ctlThreadingHelper.InvokeRequired)
            {
                m_ctlThreadingHelper.BeginInvoke(new VoiceMailEvents.ErrorEventHandler(this.VoiceMail_ErrorOccured), new object[] { sender, e });
                return;
            }
            
            string strAction = e.Action;
            if (string.IsNullOrEmpty(strAction))
            {
                return;
            }
            
            ShoreTrace.TraceLn(string.Format("[AudioFileWavePlayer]VoiceMail_ErrorOccured: action={0}, err=0x{1:x}", strAction.ToString(), e.ErrorCode));

            // A download error counts only while the location is still awaited. A voice message
            // must match by Guid, a greeting by kind and a PDL item by number. Example: a player
            // waiting for one greeting kind ignores an error that names a different kind.
            bool bResponseToRequest = false;
            switch (strAction)
            {
                case "download":
                    if (this.CurrentRequestState == RequestState.DownloadLocationRequested)
                    {
                        switch (this.m_entity)
                        {
                            case EntityType.VoiceMessage:
                                if (this.m_voiceMessage.Guid.Equals(e.MessageID))
                                {
                                    bResponseToRequest = true;
                                }
                                break;
                            case EntityType.Greeting:
                                if (this.m_greetingKind == e.GreetingType)
                                {
                                    bResponseToRequest = true;
                                }
                                break;
                            case EntityType.PDL:
                                if (this.m_pdlItem.PDLNum == e.PDLNumber)
                                {
                                    bResponseToRequest = true;
                                }
                                break;
                        }
                        // Ends the request and drops the DownloadLocation subscription, so a late
                        // location cannot start a download. The loader is then told Failure.
                        if (bResponseToRequest)
                        {
                            this.CurrentRequestState = RequestState.NoRequestOutstanding;
                            if (m_bDownloadLocationEventSubscribed)
                            {
                                m_bDownloadLocationEventSubscribed = false;
                                VoiceMailStorage.Instance.DownloadLocation -= new VoiceMailEvents.DownloadLocationEventHandler(this.VoiceMail_DownloadLocation);
                            }
                            Status = AudioFileStatus.NotLoaded;
                            OnStatusChanged(new AudioFileStatusEventArgs(Status, 0, Length));
                            RaiseFileLoadedEvent(AudioFileLoadedEventArgs.StatusCode.Failure);
                        }
                    }
                    break;
                case "upload":
                    // An upload error matters only once the file has been uploaded and is being
                    // saved. It must also name the location this player uploaded to.
                    if (this.CurrentRequestState == RequestState.SavingUploadedFile)
                    {
                        if (this.m_strServerUploadLocation.Equals(e.Location))
                        {
                            this.CurrentRequestState = RequestState.NoRequestOutstanding;
                            if (m_bUploadedFileSavedEventSubscribed)
                            {
                                m_bUploadedFileSavedEventSubscribed = false;
                                VoiceMailStorage.Instance.UploadFileSaved -= new VoiceMailEvents.UploadFileSavedEventHandler(this.VoiceMail_UploadFileSaved);
                            }
                            this.RaiseFileReadyToSaveEvent(AudioFileReadyToSaveEventArgs.StatusCode.Failure);
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Second step of a load. The storage announces where the file can be fetched, and this
        /// handler starts the WebClient transfer into a new temporary file. Announcements that
        /// arrive in any other request state are only traced.
        /// </summary>
        private void VoiceMail_DownloadLocation(object sender, VoiceMailEvents.DownloadLocationEventArgs e)
        {
            if (m_ctlThreadingHelper == null)
            {
                return;
            }

            if (m_ctlThreadingHelper.InvokeRequired)
            {
                m_ctlThreadingHelper.BeginInvoke(new VoiceMailEvents.DownloadLocationEventHandler(this.VoiceMail_DownloadLocation), new object[] { sender, e });
                return;
            }
            
            ShoreTrace.TraceLn(ShoreTrace.Flags.DEBUG, string.Format("[AudioFileWavePlayer]VoiceMail_DownloadLocation: called"));
            
            if (this.CurrentRequestState == RequestState.DownloadLocationRequested)
            {
                // The DownloadLocation event is shared by all players. A voice message player
                // therefore ignores any location that does not contain its message Guid and keeps
                // waiting for its own.
                if (m_entity == AudioFileWavePlayer.EntityType.VoiceMessage && !e.Location.Contains(m_voiceMessage.Guid))
                {
                    ShoreTrace.TraceLn(ShoreTrace.Flags.DEBUG, "[AudioFileWavePlayer]VoiceMail_DownloadLocation: not for current msg=" + m_voiceMessage.Guid
                                                                                + ", ignore location=" + e.Location);
                    return;
                }
                m_strServerDownloadFileLocation = e.Location;
                // GetTempFileName creates an empty file on disk. So even when no download follows,
                // the player has a local file to record into and FileDownloaded becomes true.
                m_strLocalRecordingFile = Path.GetTempFileName();
                Uri downloadUri = null;
                // A malformed location is only traced. downloadUri stays null, and the code below
                // treats it the same as an empty location.
                if (!string.IsNullOrEmpty(m_strServerDownloadFileLocation))
                {
                    try
                    {
                        downloadUri = new Uri(m_strServerDownloadFileLocation);
                    }
                    catch (UriFormatException e1)
                    {
                        ShoreTrace.TraceLn("[AudioFileWavePlayer]VoiceMail_DownloadLocation: " + m_strServerDownloadFileLocation + " : Invalid URI, exception: " + e1.Message);
                    }
                }

                if (downloadUri != null)
                {
                    // The location has been consumed, so its event is detached before the download
                    // starts. The WebClient completion handler is attached once.
                    if (m_bDownloadLocationEventSubscribed)
                    {
                        VoiceMailStorage.Instance.DownloadLocation -= new VoiceMailEvents.DownloadLocationEventHandler(this.VoiceMail_DownloadLocation);
                        m_bDownloadLocationEventSubscribed = false;
                    }
                    if (!m_bWebClientDownloadCompleteEventSubscribed)
                    {
                        m_webClient.DownloadFileCompleted += new System.ComponentModel.AsyncCompletedEventHandler(m_webClient_DownloadFileCompleted);
                        m_bWebClientDownloadCompleteEventSubscribed = true;
                    }
                    this.CurrentRequestState = RequestState.Downloading;
                    ShoreTrace.TraceLn(ShoreTrace.Flags.DEBUG, "[AudioFileWavePlayer]VoiceMail_DownloadLocation: downloading file from location=" + downloadUri.ToString()
                                                                                    + " to tmpLoc=" + m_strLocalRecordingFile);
                    // Returns at once. m_webClient_DownloadFileCompleted finishes the load, or
                    // handles the cancel if CancelDownload runs first.
                    m_webClient.DownloadFileAsync(downloadUri, m_strLocalRecordingFile);
                }
                else
                {
                    // there is no file on the server to download, so handle it here
                    ShoreTrace.TraceLn(ShoreTrace.Flags.DEBUG, string.Format("[AudioFileWavePlayer]VoiceMail_DownloadLocation: no file to download"));
                    // Empty or invalid location: the player becomes Ready with zero length and
                    // callers get SuccessNoFile. A recording can then start from the empty
                    // temporary file.
                    m_nLengthInBytes = 0;
                    m_nLengthInSeconds = 0;
                    this.m_nStartPosition = -1;
                    this.Status = AudioFileStatus.Ready;
                    OnStatusChanged(new AudioFileStatusEventArgs(this.Status, this.Position, this.Length));
                    this.RaiseFileLoadedEvent(AudioFileLoadedEventArgs.StatusCode.SuccessNoFile);
                }
            }
            else
            {
                ShoreTrace.TraceLn("[AudioFileWavePlayer]VoiceMail_DownloadLocation: Warning-file not downloaded, player in wrong state=" + this.CurrentRequestState.ToString());
            }
        }
        
        /// <summary>
        /// Last step of a save: the storage confirms that the uploaded file has been stored. In
        /// SavingUploadedFile the request always ends here and the subscription is dropped,
        /// whatever the outcome.
        /// </summary>
        private void VoiceMail_UploadFileSaved(object sender, VoiceMailEvents.UploadFileSavedEventArgs e)
        {
            if (m_ctlThreadingHelper == null)
            {
                return;
            }

            if (m_ctlThreadingHelper.InvokeRequired)
            {
                m_ctlThreadingHelper.BeginInvoke(new VoiceMailEvents.UploadFileSavedEventHandler(this.VoiceMail_UploadFileSaved), new object[] { sender, e });
                return;
            }
            
            if (this.CurrentRequestState == RequestState.SavingUploadedFile)
            {
                ShoreTrace.TraceLn(ShoreTrace.Flags.DEBUG, string.Format("[AudioFileWavePlayer]VoiceMail_UploadFileSaved: processing"));
                this.CurrentRequestState = RequestState.NoRequestOutstanding;
                if (m_bUploadedFileSavedEventSubscribed)
                {
                    m_bUploadedFileSavedEventSubscribed = false;
                    VoiceMailStorage.Instance.UploadFileSaved -= new VoiceMailEvents.UploadFileSavedEventHandler(this.VoiceMail_UploadFileSaved);
                }
                
                int iErrCode = e.ErrorCode;
                // Success needs error code 0, the upload location this player used, and a
                // non-empty recording ID. The ID is stored before Success is raised, so handlers
                // can read ServerRecordingID. With code 0 but a different location, no
                // FileReadyToSave event is raised here.
                if (iErrCode == 0)
                {
                    if (m_strServerUploadLocation.Equals(e.UploadLocation))
                    {
                        if (e.RecordingID.Length > 0)
                        {
                            this.m_strServerRecordingID = e.RecordingID;
                            this.RaiseFileReadyToSaveEvent(AudioFileReadyToSaveEventArgs.StatusCode.Success);
                        }
                        else
                        {
                            ShoreTrace.TraceLn("[AudioFileWavePlayer]VoiceMail_UploadFileSaved: event missing recordingID");
                            this.RaiseFileReadyToSaveEvent(AudioFileReadyToSaveEventArgs.StatusCode.Failure);
                        }
                    }
                }
                else
                {
                    ShoreTrace.TraceLn("[AudioFileWavePlayer]VoiceMail_UploadFileSaved: event returned error=" + iErrCode.ToString());
                    this.RaiseFileReadyToSaveEvent(AudioFileReadyToSaveEventArgs.StatusCode.Failure);
                }
            }
        }

        /// <summary>
        /// Finishes either a normal download or a cancelled one, chosen by the request state.
        /// Completions that arrive in any other state are only traced.
        /// </summary>
        private void m_webClient_DownloadFileCompleted(object sender, System.ComponentModel.AsyncCompletedEventArgs eventArgs)
        {
            if (m_ctlThreadingHelper == null)
            {
                return;
            }

            if (m_ctlThreadingHelper.InvokeRequired)
            {
                m_ctlThreadingHelper.BeginInvoke(new System.ComponentModel.AsyncCompletedEventHandler(this.m_webClient_DownloadFileCompleted), 
                                                    new object[] { sender, eventArgs });
                return;
            }

            // This is a response from our attempt to download a file from the cloud

            if (this.CurrentRequestState == RequestState.CancelingDownload)
            {
                //
                // result of cancel-download: we expect eventArgs.Cancelled to be true
                //
                this.CurrentRequestState = RequestState.NoRequestOutstanding;
                
                // A cancel that ends without error also counts: the partial file is deleted and
                // its path cleared. If LoadVoiceMessage asked for another message during the
                // cancel, that load starts now. The state is already NoRequestOutstanding, so the
                // new load is not itself treated as a cancel.
                if (eventArgs.Cancelled || eventArgs.Error == null)
                {
                    if (!string.IsNullOrEmpty(this.m_strLocalRecordingFile) && File.Exists(this.m_strLocalRecordingFile))
                    {
                        try
                        {
                            ShoreTrace.TraceLn(ShoreTrace.Flags.DEBUG, "[AudioFileWavePlayer]m_webClient_DownloadFileCompleted: download cancelled, delete " + this.m_strLocalRecordingFile);
                            File.Delete(this.m_strLocalRecordingFile);
                            this.m_strLocalRecordingFile = null;
                        }
                        catch (Exception e1)
                        {
                            ShoreTrace.TraceLn("[AudioFileWavePlayer]UnloadVoiceMessage: File Delete error: " + e1.Message);
                        }
                    }
                    else
                    {
                        ShoreTrace.TraceLn(ShoreTrace.Flags.DEBUG, string.Format("[AudioFileWavePlayer]m_webClient_DownloadFileCompleted: download cancelled, no local file to delete"));
                    }
                    // check for additional requests that are pending on this object
                    if (this.m_nextVoiceMessage != null)
                    {
                        this.LoadVoiceMessage(this.m_nextVoiceMessage);
                        this.m_nextVoiceMessage = null;
                    }
                    else
                    {
                        ShoreTrace.TraceLn(ShoreTrace.Flags.DEBUG, string.Format("[AudioFileWavePlayer]m_webClient_DownloadFileCompleted: no new msg to load after download cancel"));
                        
                        // We set this to zero since the file we downloaded was the one we are deleting
                        m_nLengthInBytes = 0;
                        m_nLengthInSeconds = 0;
                        this.m_nStartPosition = -1;
                        this.Status = AudioFileStatus.NotLoaded;
                        OnStatusChanged(new AudioFileStatusEventArgs(this.Status, this.Position, this.Length));
                    }
                }
                else
                {
                    ShoreTrace.TraceLn("[AudioFileWavePlayer]m_webClient_DownloadFileCompleted: DownloadFileAsync cancel failed errString=" + eventArgs.Error.ToString());
                }
            }
            else if (this.CurrentRequestState == RequestState.Downloading)
            {
                //
                // result of download-file
                //
                this.CurrentRequestState = RequestState.NoRequestOutstanding;
                ShoreTrace.TraceLn(ShoreTrace.Flags.DEBUG, string.Format("AudioFileWavePlayer]m_webClient_DownloadFileCompleted: processing"));
                // The download is over, so the completion handler is detached. The next download
                // location attaches it again.
                if (this.m_bWebClientDownloadCompleteEventSubscribed)
                {
                    m_webClient.DownloadFileCompleted -= new System.ComponentModel.AsyncCompletedEventHandler(this.m_webClient_DownloadFileCompleted);
                    m_bWebClientDownloadCompleteEventSubscribed = false;
                }
                if (!eventArgs.Cancelled)
                {
                    // Stop the internal system from playing anything if we are going to start a recording
                    if (this.m_bRecorder && WaveAPI.WavePlayerBusy() && AudioFileWavePlayer.ForceStop != null)
                    {
                        ShoreTrace.TraceLn(ShoreTrace.Flags.DEBUG, string.Format("AudioFileWavePlayer]m_webClient_DownloadFileCompleted: signal ForceStop"));
                        AudioFileWavePlayer.ForceStop(this, new EventArgs());
                    }
                    uint fileLength = 0;
                    // The downloaded file is measured with WaveFileLength. On success, this byte
                    // count replaces the estimate LoadVoiceMessage made from the message duration.
                    WaveAPI.WASTAT waStat = WaveAPI.WaveFileLength(this.m_strLocalRecordingFile, ref fileLength);
                    ShoreTrace.TraceLn("[AudioFileWavePlayer]m_webClient_DownloadFileCompleted: localFile='" + m_strLocalRecordingFile
                                                                                   + "', WaveFileLength=" + fileLength);

                    if (waStat == WaveAPI.WASTAT.OK)
                    {
                        this.m_nLengthInBytes = fileLength;
                        // Example: 96,000 bytes give 96,000 / 8 = 12,000, and 12,000 / 1000 = 12
                        // seconds. The integer divisions truncate, so 99,999 bytes also give 12.
                        this.m_nLengthInSeconds = (int)(m_nLengthInBytes / ConvertFactor) / 1000;
                        this.m_nStartPosition = -1;
                        this.Status = AudioFileStatus.Ready;
                        OnStatusChanged(new AudioFileStatusEventArgs(this.Status, this.Position, this.Length));
                        this.RaiseFileLoadedEvent(AudioFileLoadedEventArgs.StatusCode.Success);
                    }
                    else
                    {
                        ShoreTrace.TraceLn(ShoreTrace.Flags.DEBUG, string.Format("[AudioFileWavePlayer]m_webClient_DownloadFileCompleted: WaveFileLength err=" + waStat.ToString()));

                        // When the file is not valid audio, it is read as text. If it starts with
                        // '{' and is under 200 characters, it is traced as the downloaded error
                        // string; a read failure is only traced.
                        if (waStat == WaveAPI.WASTAT.ERR_INVALIDFILEFORMAT)
                        {
                            string strDLFileErr = null;
                            try
                            {
                                strDLFileErr = File.ReadAllText(this.m_strLocalRecordingFile);
                                if (!string.IsNullOrEmpty(strDLFileErr) && strDLFileErr[0] == '{' && strDLFileErr.Length < 200)
                                {
                                    ShoreTrace.TraceLn(ShoreTrace.Flags.DEBUG, "[AudioFileWavePlayer]m_webClient_DownloadFileCompleted: downloaded error string=" + strDLFileErr);
                                }
                            }
                            catch (Exception e1)
                            {
                                ShoreTrace.TraceLn(ShoreTrace.Flags.DEBUG, "[AudioFileWavePlayer]m_webClient_DownloadFileCompleted: exception trying to read text="+e1.Message);
                            }
                        }
                        // A measurement failure leaves the player NotLoaded with zero length and
                        // reports Failure to the loader.
                        m_nLengthInBytes = 0;
                        m_nLengthInSeconds = 0;
                        this.m_nStartPosition = -1;
                        this.Status = AudioFileStatus.NotLoaded;
                        OnStatusChanged(new AudioFileStatusEventArgs(this.Status, this.Position, this.Length));
                        this.RaiseFileLoadedEvent(AudioFileLoadedEventArgs.StatusCode.Failure);
                    }
                }
                else
                {
                    ShoreTrace.TraceLn("[AudioFileWavePlayer]m_webClient_DownloadFileCompleted: err from DownloadFileAsync="+eventArgs.Error.ToString());
                    m_nLengthInBytes = 0;
                    m_nLengthInSeconds = 0;
                    this.m_nStartPosition = -1;
                    this.Status = AudioFileStatus.NotLoaded;
                    OnStatusChanged(new AudioFileStatusEventArgs(this.Status, this.Position, this.Length));
                    this.RaiseFileLoadedEvent(AudioFileLoadedEventArgs.StatusCode.Failure);
                }
            }
            else
            {
                ShoreTrace.TraceLn(ShoreTrace.Flags.DEBUG, string.Format("AudioFileWavePlayer]m_webClient_DownloadFileCompleted: not processed CurrentRequestState=" + this.CurrentRequestState.ToString()));
            }
        }

        /// <summary>
        /// Upload finished. On success, the player asks the storage to save the uploaded file at
        /// the same location, attaching the UploadFileSaved handler before that call. On error or
        /// cancel, it reports Failure and ends the request.
        /// </summary>
        private void m_webClient_UploadFileCompleted(object sender, System.ComponentModel.AsyncCompletedEventArgs eventArgs)
        {
            if (m_ctlThreadingHelper == null)
            {
                return;
            }

            if (m_ctlThreadingHelper.InvokeRequired)
            {
                m_ctlThreadingHelper.BeginInvoke(new System.Net.UploadFileCompletedEventHandler(this.m_webClient_UploadFileCompleted), new object[] { sender, eventArgs });
                return;
            }

            if (this.CurrentRequestState == RequestState.Uploading)
            {
                if (this.m_bWebClientUploadCompleteEventSubscribed)
                {
                    m_webClient.UploadFileCompleted -= new System.Net.UploadFileCompletedEventHandler(this.m_webClient_UploadFileCompleted);
                    m_bWebClientUploadCompleteEventSubscribed = false;
                }
                if (!eventArgs.Cancelled && eventArgs.Error == null)
                {
                    if (!m_bUploadedFileSavedEventSubscribed)
                    {
                        m_bUploadedFileSavedEventSubscribed = true;
                        VoiceMailStorage.Instance.UploadFileSaved += new VoiceMailEvents.UploadFileSavedEventHandler(this.VoiceMail_UploadFileSaved);
                    }
                    ShoreTrace.TraceLn(ShoreTrace.Flags.DEBUG, string.Format("[AudioFileWavePlayer]m_webClient_UploadFileCompleted: call SaveUploadedFile"));
                    this.CurrentRequestState = RequestState.SavingUploadedFile;
                    // The answer comes in two parts. OnSaveUploadedFileResponseHandler gets an
                    // immediate error code, and VoiceMail_UploadFileSaved delivers the final
                    // result with the recording ID.
                    VoiceMailStorage.Instance.SaveUploadedFile(UserConfig.Instance.UserDN, this.m_strServerUploadLocation, this.OnSaveUploadedFileResponseHandler);
                }
                else
                {
                    ShoreTrace.TraceLn("[AudioFileWavePlayer]m_webClient_UploadFileCompleted: err=" + eventArgs.Error.ToString());
                    this.CurrentRequestState = RequestState.NoRequestOutstanding;
                    this.RaiseFileReadyToSaveEvent(AudioFileReadyToSaveEventArgs.StatusCode.Failure);
                }
            }
        }

        /// <summary>
        /// True whenever a local path is held, whether it came from a download, an empty location,
        /// CONNECTION_FAIL or PrepareToRecord(string). It does not check that the file exists or
        /// contains audio.
        /// </summary>
        private bool FileDownloaded
        {
            get
            {
                return !string.IsNullOrEmpty(m_strLocalRecordingFile);
            }
        }

        /// <summary>
        /// Message to load once a download cancel completes. CancelDownload sets it, and the cancel
        /// branch of m_webClient_DownloadFileCompleted consumes it.
        /// </summary>
        private VoiceMessage m_nextVoiceMessage;
        /// <summary>
        /// Starts loading a voice message for playback. It first drops the current file or starts
        /// cancelling its download. Then it fails at once for a private message, stays NotLoaded
        /// for a zero-length one, or asks the storage to prepare the download. The result arrives
        /// through FileLoadedEvent.
        /// </summary>
        public void LoadVoiceMessage( VoiceMessage m)
        {
            if (m == null)
            {
                ShoreTrace.TraceLn(ShoreTrace.Flags.DEBUG, string.Format("[AudioFileWavePlayer]LoadVoiceMessage: ERR-no message"));
                return;
            }
            // Reloading the message already held only re-raises the current status, so a repeated
            // selection does not restart the download. Once UnloadMessage has cleared
            // m_voiceMessage, the same message can be loaded again.
            if ((null != m_voiceMessage) && m_voiceMessage.Guid == m.Guid)
            {
                ShoreTrace.TraceLn(ShoreTrace.Flags.DEBUG, "[AudioFileWavePlayer]LoadVoiceMessage: don't load same msgID=" + m.Guid);
                OnStatusChanged(new AudioFileStatusEventArgs(this.Status, this.Position, this.Length));
                return;
            }
            ShoreTrace.TraceLn(ShoreTrace.Flags.DEBUG, "[AudioFileWavePlayer]LoadVoiceMessage: msg="+m.Guid);

            this.m_bRecorder = false;
            if (m != null)
            {
                if (WaveAPI.WavePlayerInstalled())
                {
                    // Passing m hands it to CancelDownload. If a download is running, it is
                    // cancelled and m is remembered; the check below then leaves the actual load
                    // to the cancel completion.
                    UnloadMessage(m);
                    if (this.CurrentRequestState != RequestState.CancelingDownload)
                    {
                        try
                        {
                            this.m_entity = EntityType.VoiceMessage;
                            this.m_voiceMessage = m;
                            // The length is first estimated from the message's duration, before
                            // any download. Example: 5 seconds give 5 × 8 × 1000 = 40,000 bytes
                            // and Length 5,000. The measured file length replaces this when the
                            // download completes.
                            this.m_nLengthInSeconds = (int)m.DurationSecs;
                            this.m_nLengthInBytes = (uint)m.DurationSecs * ConvertFactor * 1000;
                            this.m_nStartPosition = -1;
                            ShoreTrace.TraceLn(ShoreTrace.Flags.DEBUG, string.Format("[AudioFileWavePlayer]LoadVoiceMessage: m_nLengthInSeconds=" + m_nLengthInSeconds 
                                                                                            + " m_nLength=" + m_nLengthInBytes));
                            if (m.IsPrivate)
                            {
                                this.Status = AudioFileStatus.Error;
                                OnStatusChanged(new AudioFileStatusEventArgs(this.Status, this.Position, this.Length));
                                this.RaiseFileLoadedEvent(AudioFileLoadedEventArgs.StatusCode.ErrorMsgPrivate);
                            }
                            else if (this.m_nLengthInSeconds == 0)
                            {
                                this.Status = AudioFileStatus.NotLoaded;
                                OnStatusChanged(new AudioFileStatusEventArgs(this.Status, this.Position, this.Length));
                            }
                            else
                            {
                                this.Status = AudioFileStatus.PreparingDownload;
                                OnStatusChanged(new AudioFileStatusEventArgs(this.Status, this.Position, this.Length));

                                // The location handler is attached and the state is set before the
                                // request is sent. Both handlers check the state, so an answer
                                // that comes back quickly still finds the player waiting for it.
                                if (!m_bDownloadLocationEventSubscribed)
                                {
                                    m_bDownloadLocationEventSubscribed = true;
                                    VoiceMailStorage.Instance.DownloadLocation += new VoiceMailEvents.DownloadLocationEventHandler(this.VoiceMail_DownloadLocation);
                                }
                                this.CurrentRequestState = RequestState.DownloadLocationRequested;
                                VoiceMailStorage.Instance.PrepareDownloadMessage(m.MailboxID, m.Guid, null, null, null, this.OnPrepareDownloadResponseHandler);
                            }
                        }
                        catch (System.Exception e)
                        {
                            ShoreTrace.TraceLn("[AudioFileWavePlayer]LoadVoiceMessage: Exception loading message file: message=" + e.Message);
                            ShoreTrace.TraceLn("[AudioFileWavePlayer]LoadVoiceMessage: Exception stacktrace=" + e.StackTrace);
                            // Any exception here disposes the whole component. That deletes the
                            // temporary file and detaches all of its events.
                            this.Dispose();
                        }
                    }
                    else
                    {
                        // Just remember the next message we'll want to load when the cancel is done
                        ShoreTrace.TraceLn(ShoreTrace.Flags.DEBUG, "[AudioFileWavePlayer]LoadVoiceMessage: canceling download. remember msg="+ m.Guid+" to process later");
                    }
                }
                else
                {
                    // No player
                    ShoreTrace.TraceLn("[AudioFileWavePlayer]LoadVoiceMessage: No wave file player installed.");
                    OnFileOpError(new AudioFileOpErrorEventArgs(AudioFileOpErrorEventArgs.ErrorCode.NoFilePlayer));
                }
            }
            else
            {
                ShoreTrace.TraceLn(ShoreTrace.Flags.DEBUG, string.Format("[AudioFileWavePlayer]LoadVoiceMessage: no message"));
                if (Status != AudioFileStatus.NotLoaded)
                {
                    Status = AudioFileStatus.NotLoaded;
                    OnStatusChanged(new AudioFileStatusEventArgs(this.Status, 0, this.Length));
                }
            }
        }
        
        /// <summary>
        /// Unloads without naming a next message, so a cancelled download leaves nothing to load
        /// afterwards.
        /// </summary>
        public void UnloadMessage()
        {
            this.UnloadMessage(null);
        }

        /// <summary>
        /// Cancels any running download first. If a local file exists and no cancel is in flight,
        /// the player is stopped, the file deleted and the player reset to NotLoaded. During a
        /// cancel, deletion is left to the cancel completion, which deletes the file itself.
        /// </summary>
        public void UnloadMessage(VoiceMessage vm)
        {
            this.CancelDownload(vm);
            
            if (!string.IsNullOrEmpty(m_strLocalRecordingFile) && File.Exists(m_strLocalRecordingFile))
            {
                if (this.CurrentRequestState != RequestState.CancelingDownload)
                {
                    ShoreTrace.TraceLn(ShoreTrace.Flags.DEBUG, "[AudioFileWavePlayer]UnloadMessage: " + m_strLocalRecordingFile);
                    // Stop runs before the delete and before the fields are cleared. Its length
                    // and heard-marking work therefore still sees the loaded message.
                    if (this.IsStoppableStatus)
                    {
                        this.Stop();
                    }
                    try
                    {
                        ShoreTrace.TraceLn(ShoreTrace.Flags.DEBUG, "[AudioFileWavePlayer]UnloadMessage: delete "+m_strLocalRecordingFile);
                        File.Delete(m_strLocalRecordingFile);
                    }
                    catch (System.Exception e)
                    {
                        // A failed delete is only traced; the player is reset to NotLoaded
                        // regardless.
                        ShoreTrace.TraceLn("[AudioFileWavePlayer]UnloadVoiceMessage: File Delete error: " + e.Message);
                    }
                    this.m_entity = AudioFileWavePlayer.EntityType.None;
                    this.m_voiceMessage = null;
                    this.m_strLocalRecordingFile = null;
                    m_nLengthInBytes = 0;
                    m_nLengthInSeconds = 0;
                    this.m_nStartPosition = -1;
                    this.Status = AudioFileStatus.NotLoaded;
                    OnStatusChanged(new AudioFileStatusEventArgs(this.Status, 0, 0));
                }
                else
                {
                    ShoreTrace.TraceLn(ShoreTrace.Flags.DEBUG, "[AudioFileWavePlayer]UnloadMessage: canceling download, will not unload file=" + m_strLocalRecordingFile);
                }
            }
            else
            {
                ShoreTrace.TraceLn(ShoreTrace.Flags.DEBUG, string.Format("[AudioFileWavePlayer]UnloadMessage: no message to unload"));
            }
        }
        
        /// <summary>
        /// Prepares to record a greeting of the given kind. The existing greeting is requested from
        /// the storage first, through the same download path used for messages.
        /// OnPrepareDownloadResponseHandler or VoiceMail_DownloadLocation then finishes the
        /// preparation.
        /// </summary>
        public void PrepareToRecord(GreetingKind grtgKind)
        {
            ShoreTrace.TraceLn(ShoreTrace.Flags.DEBUG, string.Format("[AudioFileWavePlayer]PrepareToRecord: Entry: grtgKind=" + grtgKind.ToString()));
            this.m_bRecorder = true;
            this.m_entity = AudioFileWavePlayer.EntityType.Greeting;
            this.m_greetingKind = grtgKind;
            this.m_nLengthInBytes = 0;
            this.m_nLengthInSeconds = 0;
            // Cleared so FileDownloaded stays false until a location event or CONNECTION_FAIL
            // supplies a temporary file. If the server reports no file, the path stays empty and
            // PrepareToSaveRecording reports NothingToSave.
            this.m_strLocalRecordingFile = "";

            // Both the player and the recorder must be installed. A missing one is reported
            // through FileOpError with its own error code, and no request is sent.
            if (WaveAPI.WavePlayerInstalled())
            {
                if (WaveAPI.WaveRecorderInstalled())
                {
                    try
                    {
                        this.Status = AudioFileStatus.PreparingDownload;
                        OnStatusChanged(new AudioFileStatusEventArgs(this.Status, 0, 0));
                        if (!m_bDownloadLocationEventSubscribed)
                        {
                            m_bDownloadLocationEventSubscribed = true;
                            VoiceMailStorage.Instance.DownloadLocation += new VoiceMailEvents.DownloadLocationEventHandler(this.VoiceMail_DownloadLocation);
                        }
                        this.CurrentRequestState = RequestState.DownloadLocationRequested;
                        VoiceMailStorage.Instance.PrepareDownloadGreeting(grtgKind, null, null, null, this.OnPrepareDownloadResponseHandler);
                    }
                    catch (System.Exception e)
                    {
                        ShoreTrace.TraceLn("[AudioFileWavePlayer]PrepareToRecord: Exception loading message file: " + e.Message);
                        this.Dispose();
                    }
                }
                else
                {
                    // No recorder
                    ShoreTrace.TraceLn("[AudioFileWavePlayer]PrepareToRecord: No wave file recorder installed");
                    OnFileOpError(new AudioFileOpErrorEventArgs(AudioFileOpErrorEventArgs.ErrorCode.NoFileRecorder));
                }
            }
            else
            {
                // No player
                ShoreTrace.TraceLn("[AudioFileWavePlayer]PrepareToRecord: No wave file player installed");
                OnFileOpError(new AudioFileOpErrorEventArgs(AudioFileOpErrorEventArgs.ErrorCode.NoFilePlayer));
            }
        }

        /// <summary>
        /// Same sequence as the greeting overload, but for a PDL item. Its number selects the
        /// prompt to fetch and later identifies download errors meant for this player.
        /// </summary>
        public void PrepareToRecord(PersonalDLItem pdlItem)
        {
            ShoreTrace.TraceLn(ShoreTrace.Flags.DEBUG, string.Format("[AudioFileWavePlayer]PrepareToRecord: Entry: pdlNum=" + pdlItem.PDLNum));
            this.m_bRecorder = true;
            this.m_entity = AudioFileWavePlayer.EntityType.PDL;
            this.m_pdlItem = pdlItem;
            this.m_nLengthInBytes = 0;
            this.m_nLengthInSeconds = 0;
            this.m_strLocalRecordingFile = "";

            if (WaveAPI.WavePlayerInstalled())
            {
                if (WaveAPI.WaveRecorderInstalled())
                {
                    try
                    {
                        this.Status = AudioFileStatus.PreparingDownload;
                        OnStatusChanged(new AudioFileStatusEventArgs(this.Status, 0, 0));
                        if (!m_bDownloadLocationEventSubscribed)
                        {
                            m_bDownloadLocationEventSubscribed = true;
                            VoiceMailStorage.Instance.DownloadLocation += new VoiceMailEvents.DownloadLocationEventHandler(this.VoiceMail_DownloadLocation);
                        }
                        this.CurrentRequestState = RequestState.DownloadLocationRequested;
                        VoiceMailStorage.Instance.PrepareDownloadPDLPrompt((int)pdlItem.PDLNum, null, null, null, this.OnPrepareDownloadResponseHandler);
                    }
                    catch (System.Exception e)
                    {
                        ShoreTrace.TraceLn("[AudioFileWavePlayer]PrepareToRecord: Exception loading message file: " + e.Message);
                        this.Dispose();
                    }
                }
                else
                {
                    // No recorder
                    ShoreTrace.TraceLn("[AudioFileWavePlayer]PrepareToRecord: No wave file recorder installed");
                    OnFileOpError(new AudioFileOpErrorEventArgs(AudioFileOpErrorEventArgs.ErrorCode.NoFileRecorder));
                }
            }
            else
            {
                // No player
                ShoreTrace.TraceLn("[AudioFileWavePlayer]PrepareToRecord: No wave file player installed");
                OnFileOpError(new AudioFileOpErrorEventArgs(AudioFileOpErrorEventArgs.ErrorCode.NoFilePlayer));
            }
        }
        /// <summary>
        /// Immediate reply to a PrepareDownload request, ignored unless the location is still
        /// awaited. Codes that settle the request end it here. Later DownloadLocation events are
        /// then ignored because the state has moved on, though the subscription stays attached.
        /// </summary>
        private void OnPrepareDownloadResponseHandler(int responseCode)
        {
            if (m_ctlThreadingHelper == null)
            {
                return;
            }

            if (m_ctlThreadingHelper.InvokeRequired)
            {
                m_ctlThreadingHelper.BeginInvoke(new VoiceMailStorage.ResponseHandler(this.OnPrepareDownloadResponseHandler), new object[] { responseCode });
                return;
            }
            
            if (this.CurrentRequestState == RequestState.DownloadLocationRequested)
            {
                CASCMErrors ret = (CASCMErrors)responseCode;
                ShoreTrace.TraceLn("[AudioFileWavePlayer]OnPrepareDownloadResponseHandler: respCode=" + ret.ToString());

                switch (ret)
                {
                    // No file on the server is not treated as a failure: loaders get SuccessNoFile
                    // and the player is NotLoaded.
                    case CASCMErrors.DL_NO_MSG:
                    case CASCMErrors.DL_NO_DEFAULT_FILE:
                        // the file that we were told to download does not exist on the server
                        this.CurrentRequestState = RequestState.NoRequestOutstanding;
                        this.Status = AudioFileStatus.NotLoaded;
                        OnStatusChanged(new AudioFileStatusEventArgs(this.Status, 0, 0));
                        this.RaiseFileLoadedEvent(AudioFileLoadedEventArgs.StatusCode.SuccessNoFile);
                        break;
                    // Callers get SuccessNoFile, as when the server has no file. Unlike that case,
                    // a temporary file is created so Record and PrepareToSaveRecording have a path
                    // to work with.
                    case CASCMErrors.CONNECTION_FAIL:
                    {
                        // uploading can still succeed to a file we are responsible to create.
                        this.CurrentRequestState = RequestState.NoRequestOutstanding;
                        //Create a temporary file for us to record into
                        m_strLocalRecordingFile = Path.GetTempFileName();
                        this.Status = AudioFileStatus.NotLoaded;
                        OnStatusChanged(new AudioFileStatusEventArgs(this.Status, 0, 0));
                        this.RaiseFileLoadedEvent(AudioFileLoadedEventArgs.StatusCode.SuccessNoFile);
                        break;
                    }
                    case CASCMErrors.NOT_AUTHORIZED:
                    {
                        this.CurrentRequestState = RequestState.NoRequestOutstanding;
                        this.Status = AudioFileStatus.NotLoaded;
                        OnStatusChanged(new AudioFileStatusEventArgs(this.Status, 0, 0));
                        this.RaiseFileLoadedEvent(AudioFileLoadedEventArgs.StatusCode.Failure);
                        break;
                    }
                    case CASCMErrors.NO_ERR:
                    {
                        // The download is being prepared: its location (or an error) comes as an event, which may follow this answer.
                        break;
                    }
                    // Any other code is logged through CASCMErrorLogger, and the request ends with
                    // the player NotLoaded.
                    default:
                        // This should never happen.  For qa the PCC automation will verify we never get here
                        CASCMErrorLogger.LogCASErrorIf(ret);
                        ShoreTrace.TraceLn("[AudioFileWavePlayer]OnPrepareDownloadResponseHandler: Err-unexpected err code=" + ret.ToString());
                        
                        this.CurrentRequestState = RequestState.NoRequestOutstanding;
                        this.Status = AudioFileStatus.NotLoaded;
                        OnStatusChanged(new AudioFileStatusEventArgs(this.Status, 0, 0));
                        this.RaiseFileLoadedEvent(AudioFileLoadedEventArgs.StatusCode.Success);
                        break;
                }
            }
        }

        /// <summary>
        /// Prepares to record a new message in a fresh temporary file without contacting the
        /// storage. With no server file, the player is set Ready at once, as if an empty file had
        /// been downloaded; with one, it is set NotLoaded. No FileLoadedEvent is raised on either
        /// path.
        /// </summary>
        public void PrepareToRecord(string strServerFile)
        {
            ShoreTrace.TraceLn(ShoreTrace.Flags.DEBUG, string.Format("[AudioFileWavePlayer]PrepareToRecord: Entry"));
            this.m_bRecorder = true;
            this.m_entity = EntityType.NewMessage;
            this.m_pdlItem = null;
            this.m_voiceMessage = null;

            if (WaveAPI.WavePlayerInstalled())
            {
                if (WaveAPI.WaveRecorderInstalled())
                {
                    try
                    {
                        // Each call creates a new temporary file and points
                        // m_strLocalRecordingFile at it.
                        this.m_strOrigServerFile = strServerFile;
                        m_strLocalRecordingFile = Path.GetTempFileName();
                        this.m_nLengthInBytes = 0;
                        this.m_nLengthInSeconds = 0;
                        if (strServerFile != null && strServerFile.Length > 0)
                        {
                            if (Status != AudioFileStatus.NotLoaded)
                            {
                                Status = AudioFileStatus.NotLoaded;
                                OnStatusChanged(new AudioFileStatusEventArgs(this.Status, 0, this.Length));
                            }

                            ShoreTrace.TraceLn(ShoreTrace.Flags.DEBUG, "[AudioFileWavePlayer]PrepareToRecord: calling PCMVoiceMail.GetRemoteFileExists for file="+strServerFile);
                        }
                        else
                        {
                            // Now try and let the control think we are properly ready to handle an upload like if we had downloaded
                            // an existing file to be able to append
                            if (this.Status != AudioFileStatus.Ready)
                            {
                                this.Status = AudioFileStatus.Ready;
                                OnStatusChanged(new AudioFileStatusEventArgs(this.Status, 0, this.Length));
                            }
                        }
                    }
                    catch (System.Exception e)
                    {
                        ShoreTrace.TraceLn("[AudioFileWavePlayer]PrepareToRecord: Exception loading message file: " + e.Message);
                        this.Dispose();
                    }
                }
                else
                {
                    // No recorder
                    ShoreTrace.TraceLn("[AudioFileWavePlayer]PrepareToRecord: No wave file recorder installed");
                    OnFileOpError(new AudioFileOpErrorEventArgs(AudioFileOpErrorEventArgs.ErrorCode.NoFileRecorder));
                }
            }
            else
            {
                // No player
                ShoreTrace.TraceLn("[AudioFileWavePlayer]PrepareToRecord: No wave file player installed");
                OnFileOpError(new AudioFileOpErrorEventArgs(AudioFileOpErrorEventArgs.ErrorCode.NoFilePlayer));
            }
        }

        /// <summary>
        /// Reply to GetUploadLocation, ignored unless that request is outstanding. A non-zero code
        /// or an empty location fails the save. Otherwise the location is stored for later matching
        /// and the local file is uploaded to it.
        /// </summary>
        private void OnGetUploadLocationResponseHandler(int responseCode, string strLocation)
        {
            if (m_ctlThreadingHelper == null)
            {
                return;
            }

            if (m_ctlThreadingHelper.InvokeRequired)
            {
                m_ctlThreadingHelper.BeginInvoke(new VoiceMailStorage.GetUploadLocationResponseHandler(this.OnGetUploadLocationResponseHandler), new object[] { responseCode, strLocation });
                return;
            }

            if (this.CurrentRequestState == RequestState.UploadLocationRequested)
            {
                CASVMErrors ret = (CASVMErrors)responseCode;
                if (ret != 0)
                {
                    ShoreTrace.TraceLn("[AudioFileWavePlayer]OnGetUploadLocationResponseHandler: ERR returned = " + ret.ToString());
                    this.CurrentRequestState = RequestState.NoRequestOutstanding;
                    this.RaiseFileReadyToSaveEvent(AudioFileReadyToSaveEventArgs.StatusCode.Failure);
                }
                else
                {
                    if (string.IsNullOrEmpty(strLocation))
                    {
                        ShoreTrace.TraceLn("[AudioFileWavePlayer]OnGetUploadLocationResponseHandler: ERR No upload location");
                        this.CurrentRequestState = RequestState.NoRequestOutstanding;
                        this.RaiseFileReadyToSaveEvent(AudioFileReadyToSaveEventArgs.StatusCode.Failure);
                    }
                    else
                    {
                        // The state and location are set before UploadFileAsync, so the completion
                        // handler, which checks the state, finds them in place.
                        this.CurrentRequestState = RequestState.Uploading;
                        this.m_strServerUploadLocation = strLocation;
                        if (!m_bWebClientUploadCompleteEventSubscribed)
                        {
                            m_webClient.UploadFileCompleted += new System.Net.UploadFileCompletedEventHandler(this.m_webClient_UploadFileCompleted);
                            m_bWebClientUploadCompleteEventSubscribed = true;
                        }
                        Uri uploadUri = new Uri(strLocation);
                        ShoreTrace.TraceLn("[AudioFileWavePlayer]OnGetUploadLocationResponseHandler: call UploadFileAsync with serverURI=" + uploadUri.OriginalString
                                                + " localFile=" + this.m_strLocalRecordingFile);
                        m_webClient.UploadFileAsync(uploadUri, this.m_strLocalRecordingFile);
                    }
                }
            }
        }
        /// <summary>
        /// Only the error case acts here. Code 0 means the save was accepted, and the final result
        /// still comes through VoiceMail_UploadFileSaved. A non-zero code fails the save whatever
        /// the request state.
        /// </summary>
        private void OnSaveUploadedFileResponseHandler(int responseCode)
        {
            if (m_ctlThreadingHelper == null)
            {
                return;
            }

            if (m_ctlThreadingHelper.InvokeRequired)
            {
                m_ctlThreadingHelper.BeginInvoke(new VoiceMailStorage.SaveUploadedFileResponseHandler(this.OnSaveUploadedFileResponseHandler), new object[] { responseCode });
                return;
            }

            CASVMErrors ret = (CASVMErrors)responseCode;
            if (ret != 0)
            {
                ShoreTrace.TraceLn("[AudioFileWavePlayer]OnSaveUploadedFileResponseHandler: ERR returned = " + ret.ToString());
                this.CurrentRequestState = RequestState.NoRequestOutstanding;
                this.RaiseFileReadyToSaveEvent(AudioFileReadyToSaveEventArgs.StatusCode.Failure);
            }
        }

        /// <summary>
        /// Empty until a save succeeds; read it from a FileReadyToSaveEvent handler that reports
        /// Success.
        /// </summary>
        public string ServerRecordingID
        {
            get
            {
                return this.m_strServerRecordingID;
            }
        }

        /// <summary>
        /// Only stops playback or recording; the WebClient and subscriptions stay in place until
        /// Dispose.
        /// </summary>
        public void CloseConnection()
        {
            this.Stop();
        }

        public void DeleteMessage()
        {
        }

        /// <summary>
        /// Plays the local file, first stopping any other busy player through ForceStop. Without a
        /// start offset it plays from the beginning; otherwise it starts at m_nStartPosition × 8
        /// bytes, so 3,000 becomes 24,000. Both WaveAPI calls take m_nLengthInBytes by reference.
        /// </summary>
        public void Play()
        {
            int iNewPos = 0;
            AudioFileStatus eNewStatus = this.Status;

            if (WaveAPI.WavePlayerInstalled())
            {
                if (FileDownloaded)
                {
                    if (WaveAPI.WavePlayerBusy() && ForceStop != null)
                    {
                        ForceStop(this, new EventArgs());
                    }
                    WaveAPI.WASTAT waStat;
                    if (m_nStartPosition == -1)
                    {
                        waStat = WaveAPI.WavePlayFileBegin(m_strLocalRecordingFile, ref m_nLengthInBytes);
                    }
                    else
                    {
                        waStat = WaveAPI.WavePlayFilePosition(m_strLocalRecordingFile, (uint)(m_nStartPosition * ConvertFactor), ref m_nLengthInBytes);
                        iNewPos = Position;
                    }

                    // The status becomes Playing only on OK. A failure leaves the status as it was
                    // and is only traced.
                    if (waStat == WaveAPI.WASTAT.OK)
                    {
                        eNewStatus = AudioFileStatus.Playing;
                    }
                    else
                    {
                        ShoreTrace.TraceLn("[AudioFileWavePlayer]Play: return value from WavePlayFileBegin is " + waStat.ToString());
                    }
                }
                else
                {
                    ShoreTrace.TraceLn("[AudioFileWavePlayer]Play: Internal error - there is no wave file downloaded.");
                }
            }
            else
            {
                // No player
                ShoreTrace.TraceLn("[AudioFileWavePlayer]Play: No wave file player installed.");
                OnFileOpError(new AudioFileOpErrorEventArgs(AudioFileOpErrorEventArgs.ErrorCode.NoFilePlayer));
            }

            // Did anything even change?
            if (this.Status != eNewStatus)
            {
                // StatusChanged fires only on a real change, so a second Play while already
                // Playing raises nothing.
                this.Status = eNewStatus;
                OnStatusChanged(new AudioFileStatusEventArgs(this.Status, iNewPos, this.Length));
            }
        }

        /// <summary>
        /// Resumes only when the wave player is busy and paused. In any other state, nothing
        /// changes and no event is raised.
        /// </summary>
        public void Resume()
        {
            int iNewPos = 0;
            AudioFileStatus eNewStatus = this.Status;
            if (WaveAPI.WavePlayerInstalled())
            {
                if (WaveAPI.WavePlayerBusy() && WaveAPI.WaveFilePaused())
                {
                    WaveAPI.WASTAT waStat = WaveAPI.WaveFileResume();
                    if (waStat == WaveAPI.WASTAT.OK)
                    {
                        iNewPos = Position;
                        eNewStatus = AudioFileStatus.Playing;
                    }
                    else
                    {
                        ShoreTrace.TraceLn("VoiceFilePlayerViaWave.Resume return value from WaveFilePause is " + waStat.ToString());
                    }
                }
            }
            else
            {
                // No player
                ShoreTrace.TraceLn("[AudioFileWavePlayer]Resume: No wave file player installed.");
                OnFileOpError(new AudioFileOpErrorEventArgs(AudioFileOpErrorEventArgs.ErrorCode.NoFilePlayer));
            }

            // Did anything even change?
            if (this.Status != eNewStatus)
            {
                this.Status = eNewStatus;
                OnStatusChanged(new AudioFileStatusEventArgs(this.Status, iNewPos, this.Length));
            }
        }

        /// <summary>
        /// Pauses only a busy player that is not already paused, and reports the position at the
        /// moment it paused.
        /// </summary>
        public void Pause()
        {
            int iNewPos = 0;
            AudioFileStatus eNewStatus = this.Status;
            if (WaveAPI.WavePlayerInstalled())
            {
                if (WaveAPI.WavePlayerBusy() && !WaveAPI.WaveFilePaused())
                {
                    WaveAPI.WASTAT waStat = WaveAPI.WaveFilePause();
                    if (waStat == WaveAPI.WASTAT.OK)
                    {
                        iNewPos = Position;
                        eNewStatus = AudioFileStatus.Paused;
                    }
                    else
                    {
                        ShoreTrace.TraceLn("[AudioFileWavePlayer]Pause: return value from WavePlayFileBegin is " + waStat.ToString());
                    }
                }
            }
            else
            {
                // No player
                ShoreTrace.TraceLn("[AudioFileWavePlayer]Pause: No wave file player installed.");
                OnFileOpError(new AudioFileOpErrorEventArgs(AudioFileOpErrorEventArgs.ErrorCode.NoFilePlayer));
            }
            // Did anything even change?
            if (this.Status != eNewStatus)
            {
                this.Status = eNewStatus;
                OnStatusChanged(new AudioFileStatusEventArgs(this.Status, iNewPos, this.Length));
            }
        }

        /// <summary>
        /// Ends playback or recording and waits for the native operation to finish before
        /// returning. On every path, even without a player, the start position is set to 0 and
        /// m_oRecordingStopped is signalled. StatusChanged then reports position 0.
        /// </summary>
        public void Stop()
        {
            AudioFileStatus eNewStatus = this.Status;
            {
                if (WaveAPI.WavePlayerInstalled())
                {
                    if (WaveAPI.WavePlayerBusy() || WaveAPI.WaveRecorderBusy())
                    {
                        // True only while this call is between WaveFileEnd and the return of
                        // WaveFileWaitForEnd, or until WaveFileEnd fails. StopPending exposes it.
                        m_bStopPending = true;
                        
                        // note: it is not clear whether the following WaveFileEnd call is needed at all, if there is nothing
                        //       blocked on the recording thread in WaveFileWaitForEnd. if there is, then WaveFileEnd might help
                        //       complete the operation and WaveFileWaitForEnd return -- if that is the case then call
                        //       WaveFileWaitForEnd below so that we can make sure that we don't return when the file processing is
                        //       not complete (since we may turn around and need to access it).
                        ShoreTrace.TraceLn(ShoreTrace.Flags.DEBUG, string.Format("[AudioFileWavePlayer]Stop: calling WaveFileEnd"));
                        WaveAPI.WASTAT waStat = WaveAPI.WaveFileEnd();
                        // ERR_BUSY from either call is treated like OK, so the stop still
                        // completes.
                        if (waStat == WaveAPI.WASTAT.OK || waStat == WaveAPI.WASTAT.ERR_BUSY)
                        {
                            //Hack to wait for end of operation, because WaveFileEnd didn't take effect immediately.
                            waStat = WaveAPI.WaveFileWaitForEnd();
                            m_bStopPending = false;
                            if (waStat == WaveAPI.WASTAT.OK || waStat == WaveAPI.WASTAT.ERR_BUSY)
                            {
                                // For a recording, the length is re-read from the finished file.
                                // Example: 123,456 bytes give (123,456 / 8) / 1000 = 15 seconds,
                                // with the remainder truncated.
                                if (this.Status == AudioFileStatus.Recording)
                                {
                                    uint nByteLength = 0;
                                    waStat = WaveAPI.WaveFileLength(this.m_strLocalRecordingFile, ref nByteLength);
                                    if (waStat == WaveAPI.WASTAT.OK)
                                    {
                                        this.m_nLengthInBytes = nByteLength;
                                        // Artificially round the seconds rather than using MediaTime since, VoiceMessage rounds the Media duration.
                                        this.m_nLengthInSeconds = (int)(m_nLengthInBytes / ConvertFactor) / 1000;
                                    }
                                    else
                                    {
                                        ShoreTrace.TraceLn("[AudioFileWavePlayer]Stop: Error getting length of file=" + m_strLocalRecordingFile);
                                        // Calculate length based on recording time -- may be inaccurate if playback had been paused
                                        TimeSpan ts1 = new TimeSpan(m_dtStartRecord.Ticks);
                                        // Example: 12.7 seconds since Record give 12 seconds and
                                        // 12 × 8 × 1000 = 96,000 bytes.
                                        TimeSpan ts2 = new TimeSpan(DateTime.Now.Ticks);
                                        TimeSpan ts3 = ts2.Subtract(ts1);
                                        m_nLengthInSeconds = (int)ts3.TotalSeconds;
                                        m_nLengthInBytes = (uint)m_nLengthInSeconds * ConvertFactor * 1000;
                                    }
                                }
                                else if (this.m_entity == EntityType.VoiceMessage)
                                {
                                    // If we're a voice message then we should mark this message as having been heard
                                    SetMessageAsHeard();
                                }
                                // The status becomes Ready only if the wait succeeded. A failed
                                // WaveFileEnd or wait leaves it unchanged.
                                eNewStatus = AudioFileStatus.Ready;
                            }
                            else
                            {
                                ShoreTrace.TraceLn("[AudioFileWavePlayer]Stop: return value from WaveFileWaitForEnd is " + waStat.ToString());
                            }
                        }
                        else
                        {
                            m_bStopPending = false;
                            ShoreTrace.TraceLn("[AudioFileWavePlayer]Stop: return value from WaveFileEnd is " + waStat.ToString());
                        }
                    }
                    else
                    {
                        // Stop on an idle player, including one triggered by ForceStop, sets Ready
                        // whatever the previous status was.
                        eNewStatus = AudioFileStatus.Ready;
                    }
                }
                else
                {
                    // No player
                    ShoreTrace.TraceLn("[AudioFileWavePlayer]Stop: No wave file player installed.");
                }
                // The value is 0 rather than -1. The next Play therefore goes through
                // WavePlayFilePosition at offset 0, and Position adds 0 to the player's value.
                this.m_nStartPosition = 0;
                this.m_oRecordingStopped.Set();
            }
            if (this.Status != eNewStatus)
            {
                this.Status = eNewStatus;
                OnStatusChanged(new AudioFileStatusEventArgs(this.Status, this.m_nStartPosition, this.Length));
            }
        }

        /// <summary>
        /// Blocks the caller for up to five seconds waiting for a Stop signal. It returns at once
        /// if a Stop has already signalled and no earlier wait consumed that signal.
        /// </summary>
        public void WaitForRecordingToStop()
        {
            // Wait for the recording to actually be stopped before we try and save it
            m_oRecordingStopped.WaitOne(5000);
        }

        /// <summary>
        /// Sends the heard flag only for a message not already marked heard. Stop calls it when
        /// playback of a voice message ends.
        /// </summary>
        public void SetMessageAsHeard()
        {
            if (m_voiceMessage != null && !m_voiceMessage.IsHeard)
            {   
                VoiceMailStorage.Instance.SetMessagesHeard(m_voiceMessage.MailboxID, new[] { m_voiceMessage.Guid }, true);
            }
        }

        /// <summary>
        /// Re-raises StatusChanged with the current values, reading Position live from the wave
        /// player.
        /// </summary>
        public void UpdateStatus()
        {
            OnStatusChanged(new AudioFileStatusEventArgs(this.Status, this.Position, this.Length));
        }

        /// <summary>
        /// Records into the local file only when a PrepareToRecord overload prepared the player and
        /// the recorder is idle. The start time is kept for Stop's fallback length.
        /// </summary>
        public void Record()
        {
            // Only record if this object represents a recordable file
            if (m_bRecorder)
            {
                int iNewPos = 0;
                AudioFileStatus eNewStatus = this.Status;
                {
                    if (WaveAPI.WaveRecorderInstalled())
                    {
                        if (!WaveAPI.WaveRecorderBusy())
                        {
                            WaveAPI.WASTAT waStat = WaveAPI.WaveRecordFileBegin(m_strLocalRecordingFile, 1, uint.MaxValue);
                            if (waStat == WaveAPI.WASTAT.OK)
                            {
                                // Recording
                                eNewStatus = AudioFileStatus.Recording;
                                iNewPos = Position;
                                m_dtStartRecord = System.DateTime.Now;
                            }
                            else
                            {
                                ShoreTrace.TraceLn("[AudioFileWavePlayer]Record: return value from WaveRecordFileBegin is " + waStat.ToString());
                            }
                        }
                        else
                        {
                            ShoreTrace.TraceLn("[AudioFileWavePlayer]Record: Internal error - the wave recorder is busy.");
                        }
                    }
                    else
                    {
                        // No recorder
                        ShoreTrace.TraceLn("[AudioFileWavePlayer]Record: No wave file recorder installed.");
                        OnFileOpError(new AudioFileOpErrorEventArgs(AudioFileOpErrorEventArgs.ErrorCode.NoFileRecorder));
                    }
                }
                if (this.Status != eNewStatus)
                {
                    this.Status = eNewStatus;
                    OnStatusChanged(new AudioFileStatusEventArgs(this.Status, iNewPos, this.Length));
                }
            }
        }

        /// <summary>
        /// Begins the save sequence: GetUploadLocation, then the upload, then SaveUploadedFile,
        /// then the UploadFileSaved event, each step handing on to the next handler. With no local
        /// file, it reports NothingToSave at once.
        /// </summary>
        public void PrepareToSaveRecording()
        {
            if (!string.IsNullOrEmpty(m_strLocalRecordingFile))
            {
                this.CurrentRequestState = RequestState.UploadLocationRequested;
                VoiceMailStorage.Instance.GetUploadLocation(this.OnGetUploadLocationResponseHandler);
            }
            else
            {
                ShoreTrace.TraceLn("[AudioFileWavePlayer]PrepareToSaveRecording: no file to save");
                this.RaiseFileReadyToSaveEvent(AudioFileReadyToSaveEventArgs.StatusCode.NothingToSave);
            }
        }

        public bool SupportsRecord
        {
            get
            {
                return m_bRecorder;
            }
        }

        public bool IsPhonePlayer
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// True for Playing, Recording and Paused, the states in which UnloadMessage stops the
        /// player before deleting its file.
        /// </summary>
        public bool IsStoppableStatus
        {
            get
            {
                switch(Status)
                {
                    case AudioFileStatus.Playing:
                    case AudioFileStatus.Recording:
                    case AudioFileStatus.Paused:
                        return true;

                    default:
                        return false;
                }
            }
        }

        /// <summary>
        /// Byte length divided by 8, in the same units as Position; 40,000 bytes give 5,000.
        /// </summary>
        public int Length
        {
            get
            {
                return (int)(m_nLengthInBytes / ConvertFactor);
            }
        }
        /// <summary>
        /// Whole seconds, stored when the length is estimated or measured; it is not derived from
        /// Length on each read.
        /// </summary>
        public int LengthInSeconds
        {
            get
            {
                return m_nLengthInSeconds;
            }
        }
        /// <summary>
        /// The setter only stores and traces the value. Each caller raises StatusChanged itself,
        /// often only when the value actually changed.
        /// </summary>
        public AudioFileStatus Status
        {
            get
            {
                return m_eStatus;
            }

            set
            {
                m_eStatus = value;
                ShoreTrace.TraceLn(ShoreTrace.Flags.DEBUG, string.Format("[AudioFileWavePlayer]Status: set=" + value.ToString()));
            }
        }
        /// <summary>
        /// Progress of the current asynchronous storage or WebClient request. Every callback checks
        /// it to drop late or foreign answers.
        /// </summary>
        private RequestState CurrentRequestState
        {
            get
            {
                return m_requestState;
            }

            set
            {
                m_requestState = value;
                ShoreTrace.TraceLn(ShoreTrace.Flags.DEBUG, "[AudioFileWavePlay]RequestState: set=" + value.ToString());
            }
        }
        /// <summary>
        /// Control whose thread receives every asynchronous result. Set it before loading or
        /// saving, because handlers return immediately while it is null.
        /// </summary>
        public Control ThreadingHelper
        {
            get
            {
                return m_ctlThreadingHelper;
            }
            set
            {
                m_ctlThreadingHelper = value;
            }
        }

        /// <summary>
        /// Reads the wave player's byte position and converts it. With no start offset, 16,000
        /// bytes give 2,000; with an offset of 3,000 they give 5,000. If the read fails, the
        /// unscaled value is returned. With no player installed, FileOpError is raised, which can
        /// change Status.
        /// </summary>
        public int Position
        {
            get
            {
                int iPos = 0;
                if (WaveAPI.WavePlayerInstalled())
                {
                    WaveAPI.WASTAT waStat = WaveAPI.WaveFileGetCurrentPos(ref iPos);
                    if (waStat == WaveAPI.WASTAT.OK)
                    {
                        if (this.m_nStartPosition == -1)
                        {
                            return iPos / ConvertFactor;
                        }
                        else
                        {
                            return (m_nStartPosition + (iPos / ConvertFactor));
                        }
                    }
                    else
                    {
                        ShoreTrace.TraceLn("[AudioFileWavePlayer]Position: get fails waStat=" + waStat.ToString());
                    }
                }
                else
                {
                    // No player
                    ShoreTrace.TraceLn("[AudioFileWavePlayer]Position get: No wave file player installed.");
                    OnFileOpError(new AudioFileOpErrorEventArgs(AudioFileOpErrorEventArgs.ErrorCode.NoFilePlayer));
                }
                return iPos;
            }
            // While playing, it seeks the live player to value × 8 bytes and clears the offset,
            // because the player then reports absolute positions. When idle, it only stores the
            // offset for the next Play. Nothing happens before a file is loaded.
            set
            {
                if (WaveAPI.WavePlayerInstalled())
                {
                    if (FileDownloaded)
                    {
                        if (WaveAPI.WavePlayerBusy())
                        {
                            // We cannot set the current position directly IF we're already playing.  We seek forward/backwards 
                            // to achieve the same result
                            int iPos = 0;
                            WaveAPI.WAPOS deltaType = WaveAPI.WAPOS.Byte;
                            WaveAPI.WASTAT waStat = WaveAPI.WaveFilePosition((uint)(value * ConvertFactor), deltaType, ref iPos);
                            if (waStat == WaveAPI.WASTAT.OK)
                            {
                                this.m_nStartPosition = -1;
                            }
                            else
                            {
                                ShoreTrace.TraceLn("[AudioFileWavePlayer]Position: Not set: return value from WaveFilePosition is " + waStat.ToString());
                            }
                        }
                        else
                        {
                            this.m_nStartPosition = value;
                        }
                    }
                }
                else
                {
                    // No player
                    ShoreTrace.TraceLn("[AudioFileWavePlayer]Position set: No wave file player installed.");
                    OnFileOpError(new AudioFileOpErrorEventArgs(AudioFileOpErrorEventArgs.ErrorCode.NoFilePlayer));
                }
            }
        }

        public DateTime RecordStart
        {
            get
            {
                return m_dtStartRecord;
            }
        }

        /// <summary>
        /// Same request as PrepareToSaveRecording, but silent when there is no local file: no event
        /// is raised.
        /// </summary>
        public void UploadFile()
        {
            if (!string.IsNullOrEmpty(m_strLocalRecordingFile))
            {
                ShoreTrace.TraceLn(ShoreTrace.Flags.DEBUG, string.Format("[AudioFileWavePlayer]UploadFile: calling GetUploadLocation"));
                this.CurrentRequestState = RequestState.UploadLocationRequested;
                VoiceMailStorage.Instance.GetUploadLocation(this.OnGetUploadLocationResponseHandler);
            }
        }

        /// <summary>
        /// Lets other code see that Stop has started ending the native operation but its wait has
        /// not yet returned.
        /// </summary>
        public bool StopPending
        {
            get
            {
                return m_bStopPending;
            }
        }
        #endregion
        #region Component Designer generated code
        /// <summary>
        /// Deletes the temporary file, detaches every event and resets the player to NotLoaded.
        /// Unlike UnloadMessage, it raises no StatusChanged. It runs on explicit disposal and after
        /// a setup exception in LoadVoiceMessage or a PrepareToRecord overload.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.components != null)
                {
                    this.components.Dispose();
                }
            }

            if (this.m_strLocalRecordingFile != null && m_strLocalRecordingFile.Length > 0)
            {
                if (File.Exists(m_strLocalRecordingFile))
                {
                    try
                    {
                        File.Delete(m_strLocalRecordingFile);
                    }
                    catch (System.Exception e)
                    {
                        ShoreTrace.TraceLn("[AudioFileWavePlayer]Dispose: File Delete error: " + e.Message);
                    }
                }
            }

            UninitializeOurStuff();

            this.m_entity = EntityType.None;
            this.m_voiceMessage = null;
            this.m_strLocalRecordingFile = null;
            m_nLengthInBytes = 0;
            this.Status = AudioFileStatus.NotLoaded;
            
            base.Dispose(disposing);
            
        }
        #endregion

        /// <summary>
        /// Cancels only a running WebClient download. In any other state, including while a
        /// location is still awaited, nothing is cancelled and vm is not stored. The completion
        /// arrives in m_webClient_DownloadFileCompleted, which then loads vm if it is not null.
        /// </summary>
        public void CancelDownload(EvroTro.PCM.Utils.VoiceMessage vm)
        {
            if (this.CurrentRequestState == RequestState.Downloading && m_webClient != null)
            {
                ShoreTrace.TraceLn(ShoreTrace.Flags.DEBUG, string.Format("[AudioFileWavePlayer]CancelDownload: Cancel download"));
                this.m_nextVoiceMessage = vm;
                this.CurrentRequestState = RequestState.CancelingDownload;
                m_webClient.CancelAsync();
            }
        }
        #region Component Designer generated code
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Each flag records whether the matching handler is attached. Handlers are therefore added
        /// once, and UninitializeOurStuff removes only what was added.
        /// </summary>
        private bool m_bWebClientDownloadCompleteEventSubscribed;
        private bool m_bWebClientUploadCompleteEventSubscribed;
        private bool m_bDownloadLocationEventSubscribed;
        private bool m_bUploadedFileSavedEventSubscribed;
        private System.Net.WebClient m_webClient;
        private RequestState m_requestState;
        /// <summary>
        /// Loads go through DownloadLocationRequested and Downloading, then back to
        /// NoRequestOutstanding. Saves go through UploadLocationRequested, Uploading and
        /// SavingUploadedFile, then back to NoRequestOutstanding. CancelingDownload lies between
        /// Downloading and the cancel completion.
        /// </summary>
        private enum RequestState
        {
            NoRequestOutstanding,
            DownloadLocationRequested,
            Downloading,
            UploadLocationRequested,
            Uploading,
            SavingUploadedFile,
            CancelingDownload
        }
        
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
        #endregion
    }
}
