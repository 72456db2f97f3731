/*
 * Dialog around an AudioControl for recording a prompt, with a save hook for subclasses. OK stops
 * any running recording. If a new, non-empty recording exists, OK enters WaitingToSaveGreeting,
 * attaches once to FileReadyToSaveEvent and asks the control to prepare the file. The handler runs
 * on the UI thread, returns to Normal and detaches; on success it calls SaveRecordedFile and
 * closes. Closing also stops recording and notifies the control.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using EvroTro.Tracing;
using EvroTro.PCM.Utils;
using EvroTro.PCM.Controls.Properties;

namespace EvroTro.PCM.Controls
{	
	public partial class PromptRecorderForm : DevExpress.XtraEditors.XtraForm
	{
		private string				  m_strPromptFileNameOnServer;
		protected bool				  m_bAudioEventsSubscribed;
		/// <summary>
		/// True while the handler is attached, so it is never attached twice or detached when
		/// absent.
		/// </summary>
		protected bool				  m_bFileReadyToSaveEventSubscribed;
		protected bool				  m_bFileLoadedEventSubscribed;

		protected enum State
		{
			Normal = 0,
			WaitingToSaveGreeting
		};
		/// <summary>
		/// Starts as Normal (0); WaitingToSaveGreeting stops OK from requesting another save before
		/// the ready event comes.
		/// </summary>
		protected State m_state;

		public PromptRecorderForm()
		{
		   InitializeComponent();
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			this.Text = LocalizableStrings.PromptRecdText;
			m_wndBnOK.Text = LocalizableStrings.OK;
			m_wndBnCancel.Text = LocalizableStrings.Cancel;
		}

		protected string PromptFileName 
		{
			get { return m_strPromptFileNameOnServer; }
			set { m_strPromptFileNameOnServer = value; }
		}

	    protected AudioControl AudioControl 
		{
			get { return m_wndAudioControl; }
			set { m_wndAudioControl = value; }
		}

		protected override void OnClosing( CancelEventArgs e )
		{
			ShoreTrace.TraceLn( ShoreTrace.Flags.Minor, "[PromptRecorderForm]OnClosing" );

			base.OnClosing( e );

			// The recording is stopped and waited on so that it has ended before DialogClosing is
			// called.
			if ( AudioControl.Status == AudioFileStatus.Recording )
			{
				AudioControl.Stop();
				AudioControl.WaitForRecordingToStop();
			}

			AudioControl.DialogClosing();
		}

		/// <summary>
		/// Default reports success without saving; subclasses override it to store the file. The
		/// caller below ignores the result.
		/// </summary>
		protected virtual bool SaveRecordedFile()
		{
			return true;
		}

		private void m_wndBnOK_Click( object sender, EventArgs e )
		{
			ShoreTrace.TraceLn( "[PromptRecorderForm]m_wndBnOK_Click" );

			// Only a new recording in Normal state starts a save; otherwise OK just sets the
			// result.
			if ( m_state == State.Normal && AudioControl.IsNewRecordedMessage )
			{
				if ( AudioControl.Status == AudioFileStatus.Recording )
				{
					AudioControl.Stop();
					AudioControl.WaitForRecordingToStop();
				}

				// A zero-length recording is not saved, but the result is still OK.
				if ( AudioControl.MessageLength > 0 )
				{
					m_state = State.WaitingToSaveGreeting;
					if ( !m_bFileReadyToSaveEventSubscribed )
					{
						m_bFileReadyToSaveEventSubscribed = true;
						AudioControl.FileReadyToSaveEvent += new EvroTro.PCM.Utils.AudioFileReadyToSaveEventHandler( this.AudioControl_FileReadyToSaveEvent );
					}

					// The outcome arrives later through FileReadyToSaveEvent.
					AudioControl.PrepareToSaveRecording();
				}
			}

			this.DialogResult= System.Windows.Forms.DialogResult.OK;            
		}
        
		private void AudioControl_FileReadyToSaveEvent( object sender, AudioFileReadyToSaveEventArgs e )
		{
			// Re-posts the same call with the same arguments to the form's thread, then returns.
			if ( InvokeRequired )
			{
				BeginInvoke( new AudioFileReadyToSaveEventHandler( AudioControl_FileReadyToSaveEvent ),
						   new object[] { sender, e } );
				return;
			}

			ShoreTrace.TraceLn( "[PromptRecorderForm]AudioControl_FileReadyToSaveEvent" );

			// Reset and detach first, so each request gets one handler run and a later OK can
			// start a new save.
			m_state = State.Normal;
			if ( m_bFileReadyToSaveEventSubscribed )
			{
				m_bFileReadyToSaveEventSubscribed = false;
				AudioControl.FileReadyToSaveEvent -= new EvroTro.PCM.Utils.AudioFileReadyToSaveEventHandler( this.AudioControl_FileReadyToSaveEvent );
			}

			switch ( e.EventStatusCode )
			{
				case AudioFileReadyToSaveEventArgs.StatusCode.SuccessA:
					SaveRecordedFile();
					Close();
					break;

				// The form stays open, back in Normal, so OK can try again.
				case AudioFileReadyToSaveEventArgs.StatusCode.ErrorFileException:
					XtraMessageBox.Show( this, LocalizableStrings.AudioControlErrSaveProblems,
						Application.ProductName, MessageBoxButtons.OK );
					break;

				// State is already reset and the handler detached.
				case AudioFileReadyToSaveEventArgs.StatusCode.Unknown:
					break; // ignore this event

				default:
					ShoreTrace.TraceLn( "[PromptRecorderForm]AudioControl_FileReadyToSaveEvent: ERR-missing status code" );
					break;
			}
		}
	}
}
