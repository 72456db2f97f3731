/*
 * Provides play/pause, stop and record buttons, a seek slider and a time label for one voice
 * message or recording, and hands the audio work to one of two providers: a wave player on the PC
 * or a phone player. The registry settings read when a message loads or a recorder is set up
 * decide which provider is used, and a registry monitor rebuilds playback if the setting changes
 * during playback. Provider status events are moved onto the UI thread and passed to
 * DisplayStatus, which sets the buttons, the slider range and the feedback timer. That timer
 * refreshes the time label and, for the wave player, stops playback at the end of the message.
 * Callers load a message or initialize a recorder before playing or recording, and call
 * DialogClosing before teardown to stop audio and unhook provider and registry events.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using EvroTro.PCM.Utils;
using EvroTro.Tracing;
using EvroTro.PCM.Controls.Properties;

namespace EvroTro.PCM.Controls
{
	public class AudioControl : UserControl
	{
		#region Event Callback

		/// <summary>
		/// Raised after the phone connection, if any, has been closed in response to the audio path
		/// control's change event.
		/// </summary>
		public event EventHandler AudioPathClick;
		/// <summary>
		/// Re-raised from the provider only after the control's own buttons and slider have been
		/// updated on the UI thread.
		/// </summary>
		public event AudioFileStatusEventHandler StatusChanged;
		/// <summary>
		/// Only the wave player is wired to this event, so phone playback never raises it.
		/// </summary>
		public event AudioFileOpErrorEventHandler FileOpError;
		/// <summary>
		/// Forwarded unchanged, so the sender is the provider and not this control.
		/// </summary>
		public event VoiceMailEvents.ErrorEventHandler ErrorOccured;
		/// <summary>
		/// Raised at most once for each PrepareToSaveRecording call, because the provider handler
		/// unsubscribes itself on first delivery.
		/// </summary>
		public event AudioFileReadyToSaveEventHandler FileReadyToSaveEvent;
		/// <summary>
		/// Raised once per subscription made by the Set*Player and Initialize* methods; the sender
		/// is the provider, not this control.
		/// </summary>
		public event AudioFileLoadedEventHandler FileLoadedEvent;
	
		#endregion Event Callback

		
		#region Proc

		/// <summary>
		/// All three buttons start disabled and stay that way until a provider reports a status
		/// through DisplayStatus.
		/// </summary>
		public AudioControl()
		{				
			InitializeComponent();
		
			// Double buffering and painting only in WM_PAINT reduce flicker while the slider and
			// time label redraw on every timer tick.
			this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
			this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);

			Text = LocalizableStrings.AudioControl;

			// Load image that is associated with buttons
			m_bnPlayPause.Image = bmpPlay;
			m_bnStop.Image      = bmpStop;
			m_bnRecord.Image    = bmpRecord;

			m_bnRecord.Enabled	   = false;
			m_bnPlayPause.Enabled  = false;
			m_bnStop.Enabled	   = false;
		}

		/// <summary>
		/// The new color is pushed to the child controls both here and in the BackColor setter, so
		/// they follow whichever path changes it.
		/// </summary>
		protected override void OnBackColorChanged(EventArgs e)
		{
			base.OnBackColorChanged(e);

			ChangeBackColor();
		}

		/// <summary>
		/// The path control and the slider both get this control's color with alpha forced to 255,
		/// so they draw opaque even when this control's color is translucent.
		/// </summary>
		private void ChangeBackColor()
		{
			// Notice that we do not want to turn off the alpha component
			m_wndAudioPathCtrl.BackColor = m_wndSlider.BackColor = Color.FromArgb(255, this.BackColor);
		}

		public override Color BackColor
		{
			get { return base.BackColor; }
			set
			{
				base.BackColor = value;
				ChangeBackColor();
			}
		}

		/// <summary>
		/// Runs the setup that needs a real handle and a final size: child colors, the audio mode
		/// button, tooltips and the clip region of the path control.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			ChangeBackColor();

			m_wndAudioPathCtrl.UpdateAudioModeButton();

			// The monitor is created only once and never in the designer. It watches value changes
			// under the client's user key and is stopped and unhooked in DialogClosing.
			if (!DesignMode && m_RegistryMonitor == null )
			{
				m_RegistryMonitor = new RegistryMonitor("HKEY_CURRENT_USER\\Software\\EvroTro\\Client");
				m_RegistryMonitor.RegChangeNotifyFilter = RegChangeNotifyFilter.Value;
				m_RegistryMonitor.RegChanged += new EventHandler(RegistryMonitor_RegChanged);
				m_RegistryMonitor.Start();
			}

			m_toolTip.SetToolTip( m_bnPlayPause, LocalizableStrings.AudioControlPlay );
			m_toolTip.SetToolTip( m_bnStop, LocalizableStrings.AudioControlStop );
			m_toolTip.SetToolTip( m_bnRecord, LocalizableStrings.AudioControlRecord );

			// The region cuts 2 pixels off the path control's left edge and 1 off its right. For
			// the designer size of 33 pixels, the visible part runs from x=2 to x=31.
			Rectangle rc = m_wndAudioPathCtrl.ClientRectangle;
			rc.X += 2;
			rc.Width -= 3;
			m_wndAudioPathCtrl.Region = new Region(rc);
		}

		/// <summary>
		/// The monitor may raise this on another thread, so the call is posted back to the UI
		/// thread before any control is touched.
		/// </summary>
		private void RegistryMonitor_RegChanged(object sender, EventArgs e)
		{
			if (InvokeRequired)
			{
				BeginInvoke(new EventHandler(RegistryMonitor_RegChanged), new object[] { sender, e });
				return;
			}

			try
			{
				// A notification can arrive while the control or its child is being torn down; in
				// that case nothing is done.
				if ( !IsHandleCreated || IsDisposed || m_wndAudioPathCtrl == null || !m_wndAudioPathCtrl.IsHandleCreated || m_wndAudioPathCtrl.IsDisposed )
				{
					return;
				}

				// The stored mode is compared with the current registry value only during
				// playback. A switch between PC and phone rebuilds the player for the loaded
				// message, and with no message it only refreshes the stored mode.
				if ( m_bPlayback && ( m_bRegistryPlaybackUsingPC != RegistryData.PlaybackUsingPC ) )
				{
					if ( m_voiceMessage != null )
					{
						// Re-initialize the playback object - likely changed between PC and IP Phone
						InitializeVoiceMailPlayer(m_voiceMessage);
					}
					else
					{
						m_bRegistryPlaybackUsingPC = RegistryData.PlaybackUsingPC && VoiceMailStorage.Instance.IsActionAllowed(VoiceMailUserActions.Playback);
					}
				}

				// For recording only the stored mode is refreshed; the recorder's provider is not
				// swapped here.
				if ( m_bRecording && ( m_bRegistryRecordUsingPC != RegistryData.RecordUsingPC ) )
				{
					m_bRegistryRecordUsingPC = RegistryData.RecordUsingPC;
				}		
			
				m_wndAudioPathCtrl.UpdateAudioModeButton();
			}
			catch (Exception ex)
			{
				// Exceptions are only traced, so a failed refresh leaves the current provider in
				// place.
				ShoreTrace.TraceLn("[AudioControl]RegistryMonitor_RegChanged exception: " + ex.ToString());
			}
		}

		/// <summary>
		/// PC playback is used only when the registry asks for it and storage allows the playback
		/// action; otherwise the phone player is used. The result is stored so
		/// RegistryMonitor_RegChanged can detect a later change.
		/// </summary>
		public void InitializeVoiceMailPlayer(VoiceMessage vm)
		{
			m_bRegistryPlaybackUsingPC = RegistryData.PlaybackUsingPC && VoiceMailStorage.Instance.IsActionAllowed(VoiceMailUserActions.Playback);

			if ( m_bRegistryPlaybackUsingPC )
			{
				SetVoiceMailWavePlayer(vm);
			}
			else
			{
				SetVoiceMailPhonePlayer(vm);
			}

            // A zero or negative duration keeps a 10 ms tick, since the interval below cannot be
            // computed from it.
            if (vm.DurationSecs <= 0)
            {
                ShoreTrace.TraceLn("[AudioControl]InitializeVoiceMailPlayer: Warning-msg=" + vm.Guid+" duration=0");
                m_timerSliderFeedback.Interval = 10;
            }
			else
			{
	            // With no laid-out slider width the division below would fail. The method returns
	            // early and the timer keeps its previous interval.
	            if ( m_wndSlider.Width == 0 )
	            {
		            ShoreTrace.TraceLn("[AudioControl]InitializeVoiceMailPlayer: not initializing slider interval m_wndSlider.Width=0");
		            return;
	            }
            
	            // The timer ticks about once per slider pixel. For example, 30 seconds on a
	            // 277-pixel slider gives 30000 / 277 = 108 ms by integer division.
	            m_timerSliderFeedback.Interval = vm.DurationSecs * 1000 / m_wndSlider.Width;
			}
        }

		/// <summary>
		/// Switches to the wave player, creating it on first use, and starts loading the message. A
		/// phone connection that is still open is closed first.
		/// </summary>
		private void SetVoiceMailWavePlayer(VoiceMessage m)
		{
			ShoreTrace.TraceLn(ShoreTrace.Flags.audio, "[AudioControl]SetVoiceMailWavePlayer: msg=" + m.Guid);

			if ( m_provider != null )
			{
				if ( m_provider == m_audioFilePhonePlayer )
				{
					m_provider.CloseConnection(); // done before the stop button was disabled, otherwise we'll lose the opportunity to hang-up
				}
			}

			// The buttons stay disabled until the wave player reports a status; DisplayStatus then
			// re-enables them.
			m_bnRecord.Enabled	  = false;
			m_bnPlayPause.Enabled = false;
			m_bnStop.Enabled	  = false;

			m_voiceMessage = m;

			// The player is created once and reused for later messages. Adding it to components
			// ties its disposal to this control.
			if ( m_audioFileWavePlayer == null )
			{
				m_audioFileWavePlayer = new AudioFileWavePlayer(this);
				components.Add(m_audioFileWavePlayer);	// AudioControl owns it
			}
			AudioFileProvider = m_audioFileWavePlayer;

			// The flag stops a second subscription. The AudioFileProvider setter clears it when
			// the provider changes, so the new provider gets subscribed here.
			if ( !m_bFileLoadedEventSubscribed )
			{
				m_bFileLoadedEventSubscribed = true;
				AudioFileProvider.FileLoadedEvent += new AudioFileLoadedEventHandler( Provider_FileLoadedEvent );
			}

			m_audioFileWavePlayer.LoadVoiceMessage(m_voiceMessage);
		}

		/// <summary>
		/// Mirrors SetVoiceMailWavePlayer for the phone player. If the wave player was active, its
		/// message is unloaded first.
		/// </summary>
		private void SetVoiceMailPhonePlayer(VoiceMessage m)
		{
			ShoreTrace.TraceLn(ShoreTrace.Flags.audio, "[AudioControl]SetVoiceMailPhonePlayer: msg=" + m.DateTimeDisplayable);

			if ( m_provider != null )
			{
				if ( m_provider == m_audioFileWavePlayer  )
				{
					// done before the stop button was disabled, otherwise we'll lose the opportunity to hang-up
					m_audioFileWavePlayer.UnloadMessage((VoiceMessage)null); // do not call the provider version, base namespace version must be called first
				}
			}

			m_bnRecord.Enabled	  = false;
			m_bnPlayPause.Enabled = false;
			m_bnStop.Enabled	  = false;

			m_voiceMessage = m;

			// The phone player takes the container in its constructor, so it registers itself
			// there rather than through components.Add.
			if ( m_audioFilePhonePlayer == null )
			{
				m_audioFilePhonePlayer = new AudioFilePhonePlayer(components); // AudioControl owns it
			}
			AudioFileProvider = m_audioFilePhonePlayer;

			if ( !m_bFileLoadedEventSubscribed )
			{
				m_bFileLoadedEventSubscribed = true;
				AudioFileProvider.FileLoadedEvent += new AudioFileLoadedEventHandler( Provider_FileLoadedEvent );
			}

			m_audioFilePhonePlayer.LoadVoiceMessage(m_voiceMessage);
		}

        /// <summary>
        /// Does nothing if no provider has been chosen yet, so InitializeRecorder or a player setup
        /// must run first.
        /// </summary>
        public void InitializeGreeting(GreetingKind grtgKind)
		{
			if ( m_provider != null )
			{
				if ( m_provider == m_audioFilePhonePlayer )
				{
					m_audioFilePhonePlayer.PrepareToRecord(grtgKind);
				}
				else
				{
					// Only the wave path re-subscribes FileLoadedEvent before preparing; the phone
					// path does not use that event here.
					if ( !m_bFileLoadedEventSubscribed )
					{
						m_bFileLoadedEventSubscribed = true;
						AudioFileProvider.FileLoadedEvent += new AudioFileLoadedEventHandler( Provider_FileLoadedEvent );
					}

					m_audioFileWavePlayer.PrepareToRecord(grtgKind);
				}
			}
		}

        /// <summary>
        /// Works like InitializeGreeting, but the item prepared is a personal list entry.
        /// </summary>
        public void InitializePrompt(PersonalDLItem pdlItem)
        {
			if ( m_provider != null )
			{
				if ( m_provider == m_audioFilePhonePlayer )
				{
					m_audioFilePhonePlayer.PrepareToRecord(pdlItem);
				}
				else
				{
					if ( !m_bFileLoadedEventSubscribed )
					{
						m_bFileLoadedEventSubscribed = true;
						AudioFileProvider.FileLoadedEvent += new AudioFileLoadedEventHandler( Provider_FileLoadedEvent );
					}

					m_audioFileWavePlayer.PrepareToRecord(pdlItem);
				}
			}
        }

		/// <summary>
		/// InitializeRecorder first chooses the provider from the record setting. The phone player
		/// is then given the current user's DN with the recording ID, and the wave player gets only
		/// the ID.
		/// </summary>
		public void InitializeMessageRecorder(String sRecID)
		{
			InitializeRecorder();

			if ( m_provider != null )
			{
				if ( m_provider == m_audioFilePhonePlayer )
				{
 					m_audioFilePhonePlayer.PrepareToRecord(UserConfig.Instance.UserDN, sRecID);
				}
				else
				{
					m_audioFileWavePlayer.PrepareToRecord(sRecID);
				}
			}
			else
			{
				ShoreTrace.TraceLn("[AudioControl]InitializeMessageRecorder: Warning-no audio provider");
			}
		}

		/// <summary>
		/// The mailbox ID is passed on only to the phone player; the wave player prepares with the
		/// recording ID alone. No trace is written when there is no provider.
		/// </summary>
		public void InitializeMessageRecorder(String strMailboxID, String sRecID)
		{
			InitializeRecorder();

			if ( m_provider != null )
			{
				if ( m_provider == m_audioFilePhonePlayer )
				{
					m_audioFilePhonePlayer.PrepareToRecord(strMailboxID, sRecID);
				}
				else
				{
					m_audioFileWavePlayer.PrepareToRecord(sRecID);
				}
			}
		}

		public void InitializeRecorder()
		{
			// if these buttons are not disabled things get confused if the recorder was playing media
			// e.g., the hang-up function (stop) call might not work
			m_bnRecord.Enabled	  = false;
			m_bnPlayPause.Enabled = false;
			m_bnStop.Enabled	  = false;


			// Any message still loaded in the current provider is unloaded before the provider may
			// be replaced.
			if (m_provider != null )
			{
				m_provider.UnloadMessage();
			}

			// The record mode is read fresh from the registry on each call. A true value selects
			// the wave player, and false selects the phone player; either is created once and
			// reused.
			m_bRegistryRecordUsingPC = RegistryData.RecordUsingPC;

			if ( m_bRegistryRecordUsingPC )
			{
				if ( m_audioFileWavePlayer == null )
				{
					m_audioFileWavePlayer = new AudioFileWavePlayer(this);
					components.Add(m_audioFileWavePlayer);	// AudioControl owns it
				}
				AudioFileProvider = m_audioFileWavePlayer;
			}
			else
			{
				if ( m_audioFilePhonePlayer == null )
				{
					m_audioFilePhonePlayer = new AudioFilePhonePlayer(components); // AudioControl owns it
				}

				AudioFileProvider = m_audioFilePhonePlayer;
			}
        }

		#endregion Proc		
		
		#region Properties

		/// <summary>
		/// Hiding the record button shrinks the button panel to end at the record button's left
		/// edge. With the designer layout the gap is 71 - 65 = 6, so the width is 100 + 23 + 6 =
		/// 129 when shown and 100 when hidden.
		/// </summary>
		public bool ShowRecordButton
		{
			get { return m_bnRecord.Visible; }
			set
			{
				m_bnRecord.Visible = value;

				int nPadding = m_bnStop.Left - m_bnPlayPause.Right;
				if ( value )
				{
					// use the right edge of the button as it is last visible button
					m_wndPanelBtns.Width = m_bnRecord.Right + nPadding;
				}
				else
				{
					// use the left edge of the button as it is last visible button
					m_wndPanelBtns.Width = m_bnRecord.Left;
				}

				// The path control is also told whether the control is used for recording, and its
				// mode button is refreshed to match.
				m_wndAudioPathCtrl.UseForRecording = value;
				m_wndAudioPathCtrl.UpdateAudioModeButton();
			}
		}

		public bool EnablePlayButton
		{
			get { return m_bnPlayPause.Enabled; }
			set
			{ 
				m_bnPlayPause.Enabled = value;
			}
		}

        public bool EnableSlider
        {
            get { return m_wndSlider.Enabled; }
            set
            {
                m_wndSlider.Enabled = value;
            }
        }

		/// <summary>
		/// False when no provider is set.
		/// </summary>
		public bool IsPhonePlayer
		{
			get { return m_provider != null && m_provider.IsPhonePlayer; }
		}

		/// <summary>
		/// Swapping providers moves every event subscription from the old provider to the new one,
		/// so only the current provider's events reach this control. Assigning the same provider
		/// again does nothing.
		/// </summary>
		private IAudioFilePlaybackProvider AudioFileProvider
		{
			get { return m_provider; }
			set
			{
				if ( m_provider != value )
				{
					if ( m_provider != null )
					{
						IComponent tempComponent;
						tempComponent = m_provider as IComponent;
						if ( tempComponent != null )
						{
							// The old provider is taken out of components, so disposing this
							// control no longer disposes it. The new one is added below.
							components.Remove(tempComponent);
						}

						m_provider.StatusChanged -= new AudioFileStatusEventHandler(Provider_StatusChanged);
                        m_provider.ErrorOccured -= new VoiceMailEvents.ErrorEventHandler(Provider_ErrorOccured);

						if ( !m_provider.IsPhonePlayer )
						{
							m_audioFileWavePlayer.FileOpError -= new AudioFileOpErrorEventHandler(Provider_FileOpError);
						}

						// The FileLoaded subscription is dropped and its flag cleared, so the next
						// Set*Player or Initialize* call subscribes on the new provider.
						if ( m_bFileLoadedEventSubscribed )
						{
							m_provider.FileLoadedEvent -= new AudioFileLoadedEventHandler(Provider_FileLoadedEvent);
							m_bFileLoadedEventSubscribed = false;
						}
					}

					m_provider = value;
					if ( m_provider != null )
					{
						IComponent tempComponent;
						tempComponent = m_provider as IComponent;
						if ( tempComponent != null )
						{
							components.Add(tempComponent);
						}

						m_provider.StatusChanged += new AudioFileStatusEventHandler(Provider_StatusChanged);
                        m_provider.ErrorOccured += new VoiceMailEvents.ErrorEventHandler(Provider_ErrorOccured);

						// FileOpError is hooked on the wave player field whenever the provider is
						// not a phone player.
						if ( !m_provider.IsPhonePlayer )
						{
							m_audioFileWavePlayer.FileOpError += new AudioFileOpErrorEventHandler(Provider_FileOpError);
						}
					}
				}
			}
		}

        /// <summary>
        /// Providers may report from another thread, so the call is posted to the UI thread before
        /// the UI is updated.
        /// </summary>
        private void Provider_StatusChanged(object sender, AudioFileStatusEventArgs e)
        {		
			if (this.InvokeRequired)
			{
				this.BeginInvoke(new AudioFileStatusEventHandler(Provider_StatusChanged), new object[] { sender, e });
				return;
			}

			ShoreTrace.TraceLn(ShoreTrace.Flags.audio, "[AudioControl]Provider_StatusChanged: status=" + e.Status + " pos=" + e.Position);
			DisplayStatus(e.Status, e.Position, e.Length);

			// For the wave player, a status that reaches or passes the length while playing stops
			// playback here. The tick handler does the same check between status events.
			if ( m_provider == m_audioFileWavePlayer ) // not applied to phone player
			{
				if ( !m_bRecording && e.Position >= e.Length && m_provider.Status == AudioFileStatus.Playing)
				{
					ShoreTrace.TraceLn(ShoreTrace.Flags.debug,"[AudioControl]Provider_StatusChanged: end of message, status=" + m_provider.Status); 

					// there is a watchdog timer in the phone player, so don't stop them here
					Stop();
				}
			}

			if (StatusChanged != null)
			{
				StatusChanged(this, e);
			}
        }
        
        private void Provider_ErrorOccured(object sender, VoiceMailEvents.ErrorEventArgs e)
        {
            if (ErrorOccured != null)
            {
                ErrorOccured(sender, e);
            }
        }

		private void Provider_FileOpError(object sender, AudioFileOpErrorEventArgs e)
		{
			if (FileOpError != null)
			{
				ShoreTrace.TraceLn("[AudioControl]Provider_FileOpError: calling FileOpError with code=" + e.AudioErrorCode);
				FileOpError(this, e);
			}
		}

        /// <summary>
        /// Maps one provider status to the button states, the play/pause image, the slider range
        /// and value, the recording and playback flags, and whether the feedback timer runs.
        /// </summary>
        private void DisplayStatus(AudioFileStatus eStatus, int nPosition, int nLength)
        {
			ShoreTrace.TraceLn(ShoreTrace.Flags.audio, "[AudioControl]DisplayStatus: status=" + eStatus + " pos=" + nPosition + " len=" + nLength);

			switch (eStatus)
			{
				// Undetermined and Closed reset everything: all buttons and the slider are
				// disabled, the slider range goes back to 0..100 and the label shows 00:00 over
				// the length.
				case AudioFileStatus.Undetermined:
				case AudioFileStatus.Closed:
					{
						m_bnPlayPause.Enabled = false;
						m_bnRecord.Enabled    = false;
						m_bnStop.Enabled	  = false;

						m_bnPlayPause.Image = bmpPlay;
						m_bRecording = false;

						m_wndSlider.Enabled = false;
						m_wndSlider.Maximum = 100;
						m_wndSlider.Minimum = 0;
						m_wndSlider.Value	= 0;

						m_timerSliderFeedback.Enabled = false;
						m_timerSliderFeedback.Stop();

						UpdateTimer(0, nLength);
					}
					break;
				case AudioFileStatus.Ready:
					{
						// Play and seeking are allowed only if there is audio, so a zero-length
						// message leaves only Record enabled.
						if (nLength > 0)
						{
							m_bnPlayPause.Enabled = true;
							m_wndSlider.Enabled = true;
						}
						else
						{
							m_bnPlayPause.Enabled = false;
							m_wndSlider.Enabled = false;
						}
						m_bnRecord.Enabled = true;
						m_bnStop.Enabled = false;

						m_bnPlayPause.Image = bmpPlay;
						m_bRecording = false;
						m_bPlayback = false;

						m_wndSlider.Maximum = nLength;
						m_wndSlider.Minimum = 0;
						// The position is clamped to the new maximum. A position of 12000 against
						// a length of 10000 puts the thumb at 10000.
						m_wndSlider.Value = (nPosition > m_wndSlider.Maximum)
							                ? m_wndSlider.Maximum
							                : nPosition;


						m_timerSliderFeedback.Enabled = false;
						m_timerSliderFeedback.Stop();

					   UpdateTimer(0, nLength);
					}
					break;
				case AudioFileStatus.Playing:
					{
						m_bnPlayPause.Enabled = true;
						m_bnRecord.Enabled    = false;
						m_bnStop.Enabled      = true;
						m_bnPlayPause.Image   = bmpPause;
						m_bRecording        = false;
						m_bPlayback         = true;

						m_wndSlider.Enabled = true;
						m_wndSlider.Maximum = nLength;
						m_wndSlider.Minimum = 0;
						// While the user drags the thumb, status updates do not move it, so the
						// drag is not overridden.
						if (!m_bMovingSlider)
						{
							m_wndSlider.Value = (nPosition > m_wndSlider.Maximum)
							                    ? m_wndSlider.Maximum
							                    : nPosition;
						}

						// Only Playing and Recording start the feedback timer; every other status
						// stops it.
						m_timerSliderFeedback.Enabled = true;
						m_timerSliderFeedback.Start();

						UpdateTimer(nPosition, nLength);

					}
					break;
				case AudioFileStatus.Paused:
					{
						m_bnPlayPause.Enabled = true;
						m_bnRecord.Enabled	  = false;
						m_bnStop.Enabled      = true;
						m_bnPlayPause.Image   = bmpPlay;
						m_bRecording        = false;
						m_bPlayback         = false;

						m_wndSlider.Enabled = true;
						m_wndSlider.Maximum = nLength;
						m_wndSlider.Minimum = 0;
						if (!m_bMovingSlider)
						{
							m_wndSlider.Value = (nPosition > m_wndSlider.Maximum)
							                    ? m_wndSlider.Maximum
							                    : nPosition;
						}
						
						m_timerSliderFeedback.Enabled = false;
						m_timerSliderFeedback.Stop();
					}
					break;
				// While recording, the label shows the time elapsed since RecordStart instead of a
				// position over a length.
				case AudioFileStatus.Recording:
					{
						m_bnPlayPause.Enabled = false;
						m_bnRecord.Enabled    = false;
						m_bnStop.Enabled      = true;
						m_bRecording = true;
						m_bPlayback = false;


						m_wndSlider.Enabled	= false;
						m_wndSlider.Maximum = nLength;
						m_wndSlider.Minimum = 0;
						m_wndSlider.Value = 0;
						
						m_timerSliderFeedback.Enabled = true;
						m_timerSliderFeedback.Start();
						UpdateTimer();
					}
					break;
				// Record is the only enabled button. m_bRecording is already true here, so later
				// timer ticks would show elapsed time.
				case AudioFileStatus.ReadyToRecord:
					{
						m_bnPlayPause.Enabled = false;
						m_bnRecord.Enabled    = true;
						m_bnStop.Enabled      = false;
						m_bnPlayPause.Image   = bmpPlay;
						m_bRecording = true;
						m_bPlayback = false;

						m_wndSlider.Enabled	= false;
						m_wndSlider.Maximum = nLength;
						m_wndSlider.Minimum = 0;
						m_wndSlider.Value = 0;

						m_timerSliderFeedback.Enabled = false;
						m_timerSliderFeedback.Stop();

						UpdateTimer(nPosition, nLength);
					}
					break;
				default:
					break;
			}
        }

		/// <summary>
		/// Play/pause is one button whose action depends on the provider's status: Ready starts,
		/// Playing pauses and Paused resumes. Any other status ignores the click.
		/// </summary>
		private void PlayPause_Click(object sender, EventArgs e)
		{
			if ( m_provider != null )
			{
				switch ( m_provider.Status )
				{
					case AudioFileStatus.Ready:
					{
						ShoreTrace.TraceLn("[AudioControl]m_bnPlayPause_Click: BeginPlayback");
						BeginPlayback();
					}
					break;

					case AudioFileStatus.Playing:
					{
						ShoreTrace.TraceLn("[AudioControl]m_bnPlayPause_Click: PausePlayback, m_wndSlider="+m_wndSlider.Value);
						PausePlayback();
					}
					break;

					case AudioFileStatus.Paused:
					{
						ShoreTrace.TraceLn("[AudioControl]m_bnPlayPause_Click: ResumePlayback, m_wndSlider="+m_wndSlider.Value);
						ResumePlayback();
					}
					break;

					default:
					break;
				}
			}
		}

        /// <summary>
        /// The phone connection is closed before the path change is reported, so the next action
        /// starts with a new connection.
        /// </summary>
        private void m_wndAudioPathCtrl_AudioPathChange(object sender, EventArgs e)
        {
			ShoreTrace.TraceLn("[AudioControl]m_wndAudioPathCtrl_AudioPathChange: Entry");
			if ( m_provider == m_audioFilePhonePlayer && m_audioFilePhonePlayer != null ) 
			{
				// this will clear the current state and dial the new number 
				m_audioFilePhonePlayer.CloseConnection();
			}

			OnAudioPathClick(e);
		}

		protected virtual void OnAudioPathClick(EventArgs e)
		{
			if ( AudioPathClick != null)
			{
				AudioPathClick(this, e);
			}
		}

		private void Stop_Click(object sender, EventArgs e)
		{
            ShoreTrace.TraceLn("[AudioControl]Stop_Click: Entry");
			Stop();
        }

        /// <summary>
        /// Marks the recording as new before starting; only this handler sets the flag, and nothing
        /// shown clears it.
        /// </summary>
        private void Record_Click(object sender, EventArgs e)
        {
            ShoreTrace.TraceLn("[AudioControl]m_bnRecord_Click: Entry");
			if (m_provider != null)
			{
				m_bNewRecordedMsg = true;
				BeginRecording();
			}
		}

		/// <summary>
		/// False when there is no provider; otherwise the provider decides.
		/// </summary>
		public bool IsStoppableStatus
		{
			get { return m_provider != null && m_provider.IsStoppableStatus; }
		}

		/// <summary>
		/// Stop is sent only in a stoppable status; otherwise the current status is traced. A
		/// provider exception is traced and not rethrown.
		/// </summary>
		public void Stop()
        {
			if ( IsStoppableStatus )
			{
				try
				{
					if ( m_provider != null )
					{
						m_provider.Stop();
					}
				}
				catch(Exception ex)
				{
					ShoreTrace.TraceLn("[AudioControl]Stop: Exception=" + ex.Message);
				}
			}
			else
			{
				ShoreTrace.TraceLn("[AudioControl]Stop: not a stoppable status="+Status);
			}
		}

		/// <summary>
		/// WaitForRecordingToStop, CloseConnection and DeleteMessage forward to the current
		/// provider, do nothing without one, and trace any exception instead of throwing.
		/// </summary>
		public void WaitForRecordingToStop()
		{
			try
			{
				if ( m_provider != null )
				{
					m_provider.WaitForRecordingToStop();
				}	
			}
			catch (Exception ex)
			{
				ShoreTrace.TraceLn("[AudioControl]WaitForRecordingToStop: Exception=" + ex.Message);
			}
		}

		public void CloseConnection()
		{
			try
			{
				if ( m_provider != null )
				{
					m_provider.CloseConnection();
				}
			}
			catch ( Exception ex )
			{
				ShoreTrace.TraceLn("[AudioControl]CloseConnection: Exception " + ex.Message );
			}
		}

        public void DeleteMessage()
		{
			try
			{
				if ( m_provider != null)
				{
					m_provider.DeleteMessage();
				}
			}
			catch ( Exception ex )
			{
				ShoreTrace.TraceLn("[AudioControl]DeleteMessage: Exception " + ex.Message );
			}
		}

        /// <summary>
        /// Clearing the stored message means a later registry change only refreshes the stored
        /// playback mode and does not reload anything.
        /// </summary>
        public void UnloadMessage()
        {
			try
			{
				ShoreTrace.TraceLn("[AudioControl]UnloadMessage");

				m_bnRecord.Enabled    = false;
				m_bnPlayPause.Enabled = false;
				m_bnStop.Enabled	  = false;

				m_voiceMessage = null;

				if ( m_provider != null )
				{
					m_provider.UnloadMessage();
				}
			}
			catch( Exception ex )
			{
				ShoreTrace.TraceLn("[AudioControl]UnloadMessage: Exception " + ex.Message );
			}
		}

		/// <summary>
		/// Needs a provider, because its status is read before the try block. Recording starts only
		/// from Ready or ReadyToRecord, and other statuses are ignored.
		/// </summary>
		public void BeginRecording()
        {
            switch (m_provider.Status)
            {
                case AudioFileStatus.Ready:
                case AudioFileStatus.ReadyToRecord:
                {
							try
							{
								m_provider.Record();
							}
							catch(Exception ex)
							{
								ShoreTrace.TraceLn("[AudioControl]BeginRecording: Exception=" + ex.Message);
							}
					}
					break;
                
				default:
                {
					}
                break;

            }
        }

		/// <summary>
		/// BeginPlayback, PausePlayback and ResumePlayback forward to the provider inside a try.
		/// Any exception, including one from a missing provider, is traced and swallowed.
		/// </summary>
		public void BeginPlayback()
		{
			try
			{
				m_provider.Play();
			}
			catch( Exception ex )
			{
				ShoreTrace.TraceLn("[AudioControl]BeginPlayback: Exception=" + ex.Message);
			}
		}


		public void PausePlayback()
		{
			try
			{
				m_provider.Pause();
			}
			catch(Exception ex)
			{
				ShoreTrace.TraceLn("[AudioControl]PausePlayback: Exception=" +  ex.Message);
			}
		}

		public void ResumePlayback()
		{
			try
			{
				m_provider.Resume();
			}
			catch(Exception ex)
			{
				ShoreTrace.TraceLn("[AudioControl]ResumePlayback: Exception=" +  ex.Message);
			}
		}

		/// <summary>
		/// The timer runs only in Playing or Recording, which are statuses reported by a provider,
		/// so m_provider is set here.
		/// </summary>
		private void m_timerSliderFeedback_Tick(object sender, EventArgs e)
		{
			if (m_bRecording)
			{
				UpdateTimer();
			}
			else
			{
				UpdateTimer(m_provider.Position, m_provider.Length);
			}

			// wave player watch-dog timer the provider handles this for us
			if ( !IsPhonePlayer && m_provider.Status == AudioFileStatus.Playing && m_provider.Position >= m_provider.Length)
			{
				ShoreTrace.TraceLn(ShoreTrace.Flags.audio, "[AudioControl]m_timerSliderFeedback_Tick: end of message pos=" + m_provider.Position);
				Stop();
			}
		}

		/// <summary>
		/// Values are treated as milliseconds. For 75500 of 125000 the label reads 01:15/02:05,
		/// since 75 s = 1 min 15 s and 125 s = 2 min 5 s. A position past the length leaves the
		/// label and slider unchanged.
		/// </summary>
		private void UpdateTimer(int position, int totalLength)
		{
			if (position <= totalLength)
			{
				int posSecs = position / 1000;
				int totalLengthSecs = totalLength / 1000;

				// Playing: current position/total length
				m_wndLabelTime.Text = String.Format("{0,2:00}:{1,2:00}/{2,2:00}:{3,2:00}",
										posSecs / 60, posSecs % 60,
										totalLengthSecs / 60, totalLengthSecs % 60);

				// The thumb is not moved during a drag or while a stop is pending, so it does not
				// jump while those are in progress.
				if (!m_bMovingSlider && !m_provider.StopPending)
				{
					m_wndSlider.Value = (position > m_wndSlider.Maximum)
					                    ? m_wndSlider.Maximum
					                    : position;
				}

			}
		}

		/// <summary>
		/// Shows the time elapsed since the provider's RecordStart. Only the Minutes and Seconds
		/// parts of the TimeSpan are used, so hours are not displayed.
		/// </summary>
		private void UpdateTimer()
		{
            DateTime dateTime = m_provider.RecordStart;
            TimeSpan tStart = new TimeSpan(dateTime.Ticks);
            TimeSpan tEnd = new TimeSpan(DateTime.Now.Ticks);
            TimeSpan tDuration = tEnd.Subtract(tStart);

            // Recording: current position only
            m_wndLabelTime.Text = String.Format("{0,2:00}:{1,2:00}",
                                  tDuration.Minutes, tDuration.Seconds);
		}

        /// <summary>
        /// Finishes a drag: the release point becomes a new value on the slider's scale. Releasing
        /// at or past the maximum stops playback instead of seeking.
        /// </summary>
        private void m_wndSlider_MouseUp(object sender, MouseEventArgs e)
        {
            if (m_bMovingSlider) 
            {
				m_bMovingSlider = false;

				// Notice that we get the X position relative to control, not the mouse.
				double nWpos = e.X;
				double nWidth = m_wndSlider.Width - SLIDER_PAD_EDGE;

				// The click x is turned into a fraction of the track and scaled to the range. With
				// the designer width 277 the track is 277 - 27 = 250; x=137 with a 0..60000 range
				// gives (137-12)/250*60000 = 30000.
				double dblNewPosFactor = (((nWpos - SLIDER_PAD_LEFT)/(nWidth)) * (m_wndSlider.Maximum - m_wndSlider.Minimum));
                int nNewValue = Convert.ToInt32(dblNewPosFactor);
                // The value is clamped, because clicks on the left pad or past the track give
                // values below 0 or above the maximum.
                if (nNewValue < 0)
                {
                    nNewValue = 0;
                }
                else if (nNewValue > m_wndSlider.Maximum)
                {
                    nNewValue = m_wndSlider.Maximum;
                }

				if ( m_provider != null )
				{
					ShoreTrace.TraceLn(ShoreTrace.Flags.audio, "[AudioControl]m_wndSlider_MouseUp: e.X=" + e.X.ToString() + ", sliderWidth=" + m_wndSlider.Width.ToString() + ", currPos=" + m_provider.Position.ToString() + ", m_wndSlider.Value=" + m_wndSlider.Value.ToString() + ", new sliderValue=" + nNewValue.ToString());
					UpdateTimer(nNewValue, m_provider.Length);

                    if (nNewValue >= m_wndSlider.Maximum)
                    {
                        m_timerSliderFeedback.Enabled = false;
                        m_timerSliderFeedback.Stop();
                        
                        Stop();
                    }
                    else
                    {
                        m_provider.Position = nNewValue;
                    }
				}
            }
        }

        /// <summary>
        /// Starts a drag: the time label previews the clicked position, and m_bMovingSlider then
        /// stops status updates and ticks from moving the thumb until MouseUp.
        /// </summary>
        private void m_wndSlider_MouseDown(object sender, MouseEventArgs e)
        {
			// Notice that we get the X position relative to control, not the mouse.
			double nWpos = e.X;
			double nWidth = m_wndSlider.Width - SLIDER_PAD_EDGE;

            double dblNewPosFactor = (((nWpos - SLIDER_PAD_LEFT)/(nWidth)) * (m_wndSlider.Maximum - m_wndSlider.Minimum));
            int nNewValue = Convert.ToInt32(dblNewPosFactor);
            if (nNewValue < 0)
            {
                nNewValue = 0;
            }
            else if (nNewValue > m_wndSlider.Maximum)
            {
                nNewValue = m_wndSlider.Maximum;
            }
            
			if ( m_provider != null )
			{
				ShoreTrace.TraceLn(ShoreTrace.Flags.audio, "[AudioControl]m_wndSlider_MouseDown: e.X=" + e.X.ToString() + ", sliderWidth=" + m_wndSlider.Width.ToString() + ", currPos=" + m_provider.Position.ToString() + ", m_wndSlider.Value=" + m_wndSlider.Value.ToString() + ", new sliderValue=" + nNewValue.ToString());
				UpdateTimer(nNewValue, m_provider.Length);
			}

			m_bMovingSlider = true;
		}

		/// <summary>
		/// Needs a provider; there is no fallback value when none is set.
		/// </summary>
		public DateTime RecordStart
		{
			get { return m_provider.RecordStart; }
		}
        
		/// <summary>
		/// Uploading applies only to the wave player; with the phone player or no provider the call
		/// does nothing.
		/// </summary>
		public void UploadFile()
		{
			AudioFileWavePlayer am = AudioFileProvider as AudioFileWavePlayer;
			if ( am != null )
			{
				am.UploadFile();
			}
		}

		#endregion // Properties

        #region Status info

		/// <summary>
		/// Status, ServerRecordingID and MessageLength return Undetermined, null and 0 when no
		/// provider is set.
		/// </summary>
		public AudioFileStatus Status
		{
			get
			{
				if ( m_provider != null )
				{
					return m_provider.Status;
				}
                
                return AudioFileStatus.Undetermined;
			}
		}

		public string ServerRecordingID
		{
			get
			{
				if ( m_provider != null )
				{
					return m_provider.ServerRecordingID;
				}

				return null;
			}
		}

		public int MessageLength
		{
			get
			{
				if ( m_provider != null )
				{
					return m_provider.Length;
				}

				return 0;
			}
		}

        public bool IsNewRecordedMessage
        {
            get { return m_bNewRecordedMsg; }
        }

		/// <summary>
		/// If the server is down, only the play button and the slider are disabled, and the
		/// provider and message are left as they were.
		/// </summary>
		public void LoadMessage(VoiceMessage msg)
		{
			ShoreTrace.TraceLn("[AudioControl]LoadMessage: msg ID=" + msg.Guid + ", date=" + msg.DateTimeDisplayable + ", status=" + this.Status);

			if ( VoiceMailStorage.Instance.IsServerRunning )
			{
				// copy the variables from the message to the player
				InitializeVoiceMailPlayer(msg);
			}
			else
			{
				ShoreTrace.TraceLn("[AudioControl]LoadMessage: server not running, disable play buttons, msg ID=" + msg.Guid);
				DisablePlayButtons();
			}

		}

		public void DisablePlayButtons()
		{
			EnablePlayButton    = false;
			EnableSlider = false;
		}

		/// <summary>
		/// Restores the buttons by running DisplayStatus again with the provider's current status,
		/// position and length.
		/// </summary>
		public void EnablePlayButtons()
		{
			if ( m_provider != null )
			{
				DisplayStatus(m_provider.Status, m_provider.Position, m_provider.Length);
			}
		}

        /// <summary>
        /// Shuts down before the dialog closes. Audio that is playing or recording is unloaded, the
        /// provider's events are unhooked, an open phone connection is closed, the provider is
        /// disposed and the registry monitor is stopped.
        /// </summary>
        public void DialogClosing()
        {
			if ( m_provider != null )
			{
				if ( m_provider.Status == AudioFileStatus.Playing || m_provider.Status == AudioFileStatus.Recording)
				{
					// need to wait until the thread rshuts down
					m_provider.UnloadMessage();
					// DoEvents keeps messages flowing while waiting, so status changes posted with
					// BeginInvoke can run and move the provider out of a stoppable status.
					while ( IsStoppableStatus )
					{
						Application.DoEvents();
					}
				}

				m_provider.StatusChanged -= new AudioFileStatusEventHandler(Provider_StatusChanged);
                m_provider.ErrorOccured -= new VoiceMailEvents.ErrorEventHandler(Provider_ErrorOccured);

				if ( m_provider == m_audioFilePhonePlayer )
				{
					m_audioFilePhonePlayer.CloseConnection();
				}

				if ( m_audioFileWavePlayer != null )
				{
					m_audioFileWavePlayer.FileOpError -= new AudioFileOpErrorEventHandler(Provider_FileOpError);
				}

				((IDisposable)m_provider).Dispose();
			}

			if ( m_RegistryMonitor != null)
			{
				m_RegistryMonitor.Stop();
				m_RegistryMonitor.RegChanged -= new EventHandler(RegistryMonitor_RegChanged);
			}
		}

		public string UploadFilename
		{
			get
			{
				return "";
			}
		}

		/// <summary>
		/// Subscribes only once; the handler unsubscribes when the provider reports the file is
		/// ready, so each call gives at most one FileReadyToSaveEvent.
		/// </summary>
		public void PrepareToSaveRecording()
		{
			if ( !m_bFileReadyToSaveEventSubscribed )
			{
				m_bFileReadyToSaveEventSubscribed = true;
				m_provider.FileReadyToSaveEvent += new AudioFileReadyToSaveEventHandler(Provider_FileReadyToSaveEvent);
			}

			m_provider.PrepareToSaveRecording();
		}

		/// <summary>
		/// Unsubscribing before re-raising, and checking the flag, means a repeated notification is
		/// ignored.
		/// </summary>
		private void Provider_FileReadyToSaveEvent(object sender, AudioFileReadyToSaveEventArgs e)
		{
			// fires once
			if ( m_bFileReadyToSaveEventSubscribed )
			{
				AudioFileProvider.FileReadyToSaveEvent -= new AudioFileReadyToSaveEventHandler(Provider_FileReadyToSaveEvent);
				m_bFileReadyToSaveEventSubscribed = false;

				if (FileReadyToSaveEvent != null )
				{
					FileReadyToSaveEvent(this, e);
				}
			}
		}

		/// <summary>
		/// One-shot like the save handler. If the provider has already been cleared, the
		/// notification is traced and the flag stays set.
		/// </summary>
		private void Provider_FileLoadedEvent(object sender, AudioFileLoadedEventArgs e)
		{
			// fires once
			if ( m_bFileLoadedEventSubscribed )
			{
				if ( AudioFileProvider != null )
				{
					AudioFileProvider.FileLoadedEvent -= new AudioFileLoadedEventHandler(Provider_FileLoadedEvent);
					m_bFileLoadedEventSubscribed = false;

					if (FileLoadedEvent != null )
					{
						FileLoadedEvent(sender, e);
					}
				}
				else
				{
					ShoreTrace.TraceLn("[AudioControl]Provider_FileLoadedEvent: no AudioFileProvider");
				}
			}
		}

		#endregion	//Status info
		
        /// <summary>
        /// The container disposes the players it holds, and clearing the provider afterwards
        /// removes this control's handlers from the last provider.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

			AudioFileProvider = null;

            base.Dispose(disposing);
        }
        
		#region Windows Form Designer generated code

        /// <summary>
        /// Three docked panels: buttons and the path control on the left, the slider filling the
        /// middle, and the time label on the right. The feedback timer starts with a 10 ms
        /// interval.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.m_wndLabelTime = new System.Windows.Forms.Label();
            this.m_bnPlayPause = new System.Windows.Forms.Button();
            this.m_bnStop = new System.Windows.Forms.Button();
            this.m_bnRecord = new System.Windows.Forms.Button();
            this.m_wndSlider = new EvroTro.PCM.Controls.CustomTrackBar();
            this.m_timerSliderFeedback = new System.Windows.Forms.Timer(this.components);
            this.m_wndPanelBtns = new System.Windows.Forms.Panel();
            this.m_wndAudioPathCtrl = new EvroTro.PCM.Controls.AudioPathControl();
            this.m_wndPanelSlider = new System.Windows.Forms.Panel();
            this.m_wndPanelTimer = new System.Windows.Forms.Panel();
            this.m_toolTip = new System.Windows.Forms.ToolTip(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.m_wndSlider)).BeginInit();
            this.m_wndPanelBtns.SuspendLayout();
            this.m_wndPanelSlider.SuspendLayout();
            this.m_wndPanelTimer.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_wndLabelTime
            // 
            this.m_wndLabelTime.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_wndLabelTime.Location = new System.Drawing.Point(0, 0);
            this.m_wndLabelTime.Margin = new System.Windows.Forms.Padding(3, 6, 3, 0);
            this.m_wndLabelTime.Name = "m_wndLabelTime";
            this.m_wndLabelTime.Padding = new System.Windows.Forms.Padding(0, 6, 0, 0);
            this.m_wndLabelTime.Size = new System.Drawing.Size(70, 32);
            this.m_wndLabelTime.TabIndex = 0;
            this.m_wndLabelTime.Text = "00:00/00:00";
            this.m_wndLabelTime.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // m_bnPlayPause
            // 
            this.m_bnPlayPause.Location = new System.Drawing.Point(42, 3);
            this.m_bnPlayPause.Name = "m_bnPlayPause";
            this.m_bnPlayPause.Size = new System.Drawing.Size(23, 23);
            this.m_bnPlayPause.TabIndex = 1;
            this.m_bnPlayPause.Click += new System.EventHandler(this.PlayPause_Click);
            // 
            // m_bnStop
            // 
            this.m_bnStop.Location = new System.Drawing.Point(71, 3);
            this.m_bnStop.Name = "m_bnStop";
            this.m_bnStop.Size = new System.Drawing.Size(23, 23);
            this.m_bnStop.TabIndex = 2;
            this.m_bnStop.Click += new System.EventHandler(this.Stop_Click);
            // 
            // m_bnRecord
            // 
            this.m_bnRecord.Location = new System.Drawing.Point(100, 3);
            this.m_bnRecord.Name = "m_bnRecord";
            this.m_bnRecord.Size = new System.Drawing.Size(23, 23);
            this.m_bnRecord.TabIndex = 3;
            this.m_bnRecord.Click += new System.EventHandler(this.Record_Click);
            // 
            // m_wndSlider
            // 
            this.m_wndSlider.AutoSize = false;
            this.m_wndSlider.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_wndSlider.Enabled = false;
            this.m_wndSlider.Location = new System.Drawing.Point(0, 5);
            this.m_wndSlider.MaximumSize = new System.Drawing.Size(0, 24);
            this.m_wndSlider.Name = "m_wndSlider";
            this.m_wndSlider.Size = new System.Drawing.Size(277, 24);
            this.m_wndSlider.TabIndex = 0;
            this.m_wndSlider.TabStop = false;
            this.m_wndSlider.TickStyle = System.Windows.Forms.TickStyle.None;
            this.m_wndSlider.MouseDown += new System.Windows.Forms.MouseEventHandler(this.m_wndSlider_MouseDown);
            this.m_wndSlider.MouseUp += new System.Windows.Forms.MouseEventHandler(this.m_wndSlider_MouseUp);
            // 
            // m_timerSliderFeedback
            // 
            this.m_timerSliderFeedback.Interval = 10;
            this.m_timerSliderFeedback.Tick += new System.EventHandler(this.m_timerSliderFeedback_Tick);
            // 
            // m_wndPanelBtns
            // 
            this.m_wndPanelBtns.Controls.Add(this.m_wndAudioPathCtrl);
            this.m_wndPanelBtns.Controls.Add(this.m_bnPlayPause);
            this.m_wndPanelBtns.Controls.Add(this.m_bnRecord);
            this.m_wndPanelBtns.Controls.Add(this.m_bnStop);
            this.m_wndPanelBtns.Dock = System.Windows.Forms.DockStyle.Left;
            this.m_wndPanelBtns.Location = new System.Drawing.Point(0, 0);
            this.m_wndPanelBtns.Name = "m_wndPanelBtns";
            this.m_wndPanelBtns.Size = new System.Drawing.Size(132, 32);
            this.m_wndPanelBtns.TabIndex = 0;
            // 
            // m_wndAudioPathCtrl
            // 
            this.m_wndAudioPathCtrl.Location = new System.Drawing.Point(3, 3);
            this.m_wndAudioPathCtrl.Name = "m_wndAudioPathCtrl";
            this.m_wndAudioPathCtrl.Size = new System.Drawing.Size(33, 23);
            this.m_wndAudioPathCtrl.TabIndex = 0;
            this.m_wndAudioPathCtrl.UseForRecording = false;
            this.m_wndAudioPathCtrl.AudioPathChange += new System.EventHandler(this.m_wndAudioPathCtrl_AudioPathChange);
            // 
            // m_wndPanelSlider
            // 
            this.m_wndPanelSlider.Controls.Add(this.m_wndSlider);
            this.m_wndPanelSlider.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_wndPanelSlider.Location = new System.Drawing.Point(132, 0);
            this.m_wndPanelSlider.Name = "m_wndPanelSlider";
            this.m_wndPanelSlider.Padding = new System.Windows.Forms.Padding(0, 5, 0, 0);
            this.m_wndPanelSlider.Size = new System.Drawing.Size(277, 32);
            this.m_wndPanelSlider.TabIndex = 1;
            // 
            // m_wndPanelTimer
            // 
            this.m_wndPanelTimer.Controls.Add(this.m_wndLabelTime);
            this.m_wndPanelTimer.Dock = System.Windows.Forms.DockStyle.Right;
            this.m_wndPanelTimer.Location = new System.Drawing.Point(409, 0);
            this.m_wndPanelTimer.Name = "m_wndPanelTimer";
            this.m_wndPanelTimer.Size = new System.Drawing.Size(70, 32);
            this.m_wndPanelTimer.TabIndex = 2;
            // 
            // AudioControl
            // 
            this.Controls.Add(this.m_wndPanelSlider);
            this.Controls.Add(this.m_wndPanelBtns);
            this.Controls.Add(this.m_wndPanelTimer);
            this.Name = "AudioControl";
            this.Size = new System.Drawing.Size(479, 32);
            ((System.ComponentModel.ISupportInitialize)(this.m_wndSlider)).EndInit();
            this.m_wndPanelBtns.ResumeLayout(false);
            this.m_wndPanelSlider.ResumeLayout(false);
            this.m_wndPanelTimer.ResumeLayout(false);
            this.ResumeLayout(false);

        }
		#endregion

		#region  Member

        /// <summary>
        /// Pixel offsets of the slider track inside the track bar, used when turning a mouse x into
        /// a slider value.
        /// </summary>
        private const int SLIDER_PAD_LEFT = 12;
        private const int SLIDER_PAD_RIGHT = 15;

		/// <summary>
		/// Equals SLIDER_PAD_LEFT plus SLIDER_PAD_RIGHT (12 + 15); it is subtracted from the slider
		/// width to get the track length.
		/// </summary>
		private const int SLIDER_PAD_EDGE = 27; 
		
		/// <summary>
		/// The active provider is null or one of the two player fields below. Change it only
		/// through AudioFileProvider so event subscriptions follow it.
		/// </summary>
		private IAudioFilePlaybackProvider	m_provider = null;
		private AudioFilePhonePlayer		m_audioFilePhonePlayer = null;
		private AudioFileWavePlayer			m_audioFileWavePlayer = null;
        
		/// <summary>
		/// True from slider MouseDown until MouseUp; while set, status updates and ticks do not
		/// move the thumb.
		/// </summary>
		private bool m_bMovingSlider;
		private VoiceMessage				m_voiceMessage = null;

		/// <summary>
		/// Set by DisplayStatus. m_bRecording makes the tick show elapsed recording time, and
		/// m_bPlayback lets a registry change rebuild the player.
		/// </summary>
		private bool m_bRecording;
		private bool m_bPlayback;
		private bool m_bNewRecordedMsg;

		/// <summary>
		/// These flags track whether this control is subscribed to the one-shot provider events, so
		/// it is never subscribed twice.
		/// </summary>
		private bool m_bFileReadyToSaveEventSubscribed	= false;
		private bool m_bFileLoadedEventSubscribed		= false;

		/// <summary>
		/// ThreadStatic gives each UI thread its own lazily loaded images, so a bitmap is not
		/// shared across threads.
		/// </summary>
		[ThreadStatic] private static Bitmap ms_bmpPlay;   
		[ThreadStatic] private static Bitmap ms_bmpPause;	
		[ThreadStatic] private static Bitmap ms_bmpStop;	
		[ThreadStatic] private static Bitmap ms_bmpRecord;	


		#region Registry
		private RegistryMonitor m_RegistryMonitor = null;
		/// <summary>
		/// The playback and record modes last applied; RegistryMonitor_RegChanged compares them
		/// with the registry to detect a change.
		/// </summary>
		private bool m_bRegistryPlaybackUsingPC;
		private bool m_bRegistryRecordUsingPC;
		#endregion Registry
		#endregion Member

        #region UIComponent

		private System.ComponentModel.IContainer components;		
		#endregion // UIComponent
		private System.Windows.Forms.Label m_wndLabelTime; 
		private System.Windows.Forms.Button m_bnPlayPause; 
		private System.Windows.Forms.Button m_bnStop; 
		private System.Windows.Forms.Button m_bnRecord; 
		private System.Windows.Forms.Timer m_timerSliderFeedback; 
		private AudioPathControl m_wndAudioPathCtrl;
		private System.Windows.Forms.Panel m_wndPanelBtns;
		private System.Windows.Forms.Panel m_wndPanelSlider;
		private System.Windows.Forms.Panel m_wndPanelTimer;
		private System.Windows.Forms.ToolTip m_toolTip;
		private EvroTro.PCM.Controls.CustomTrackBar m_wndSlider;
		/// <summary>
		/// Load image the first time it is used.
		/// </summary>
		private static Bitmap bmpPlay
		{
			// Loads the resource on first use on this thread and reuses it afterwards; bmpPause,
			// bmpStop and bmpRecord follow the same pattern.
			get
			{
				if ( ms_bmpPlay == null )
				{
					// This is a common resource there for access from this assembly
					ms_bmpPlay = Resources.vmbar_play;
				}
				
				return ms_bmpPlay;
			}
		}

		private static Bitmap bmpPause
		{
			get
			{
				if ( ms_bmpPause == null )
				{
					ms_bmpPause = Resources.vmbar_pause;
				}

				return ms_bmpPause;
			}
		}

		private static Bitmap bmpStop
		{
			get
			{
				if ( ms_bmpStop == null )
				{
					ms_bmpStop = Resources.vmbar_stop;
				}
				
				return ms_bmpStop;
			}
		}

		private static Bitmap bmpRecord
		{
			get
			{
				if ( ms_bmpRecord == null)
				{
					ms_bmpRecord = Resources.vmbar_record;
				}
				
				return ms_bmpRecord;
			}
		}
	}
}
