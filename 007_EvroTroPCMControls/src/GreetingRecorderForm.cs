using System;
using System.ComponentModel;
using System.Windows.Forms;

using DevExpress.XtraEditors;

using EvroTro.PCM.Utils;
using EvroTro.PCM.Controls.Properties;
using EvroTro.Tracing;

namespace EvroTro.PCM.Controls
{
    /// <summary>
    /// Represent data for greeting recorder
    /// </summary>
    public class GreetingRecorderForm : PromptRecorderForm
    {
        private GreetingKind m_eKind;

        /// <summary>
        /// Initialize form to process provided greeting
        /// </summary>
        /// <param name="eKind"></param>
        public GreetingRecorderForm(GreetingKind eKind)
        {
            m_eKind = eKind;
        }

        /// <summary>
        /// Form Load event handler method
        /// </summary>
        /// <param name="e"></param>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            if (DesignMode)
            {
                return;
            }

            this.AudioControl.AudioPathClick += new EventHandler(AudioControl_AudioPathClick);

            m_bAudioEventsSubscribed = true;
            this.AudioControl.InitializeRecorder();

            if (false == m_bFileLoadedEventSubscribed)
            {
                m_bFileLoadedEventSubscribed = true;
                this.AudioControl.FileLoadedEvent += new AudioFileLoadedEventHandler(AudioControl_FileLoadedEvent);
            }

            this.AudioControl.InitializeGreeting(m_eKind);
        }

        /// <summary>
        /// Form Closing event handler method
        /// </summary>
        /// <param name="e"></param>
        protected override void OnClosing(CancelEventArgs e)
        {
            ShoreTrace.TraceLn(ShoreTrace.Flags.FRONTEND1, "[GreetingRecorderForm]OnClosing");
            if (m_bFileReadyToSaveEventSubscribed)
            {
                ShoreTrace.TraceLn(ShoreTrace.Flags.FRONTEND1, "[GreetingRecorderForm]OnClosing: cancel closing");
                e.Cancel = true;
                return;
            }

            if (m_bAudioEventsSubscribed)
            {
                this.AudioControl.AudioPathClick -= new EventHandler(AudioControl_AudioPathClick);
                m_bAudioEventsSubscribed = false;
            }

            base.OnClosing(e);
        }

        /// <summary>
        /// Invoked when user click on AudioPath object
        /// (static text "Record/Play to..." or "Record/play from...")
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AudioControl_AudioPathClick(object sender, EventArgs e)
        {
            this.AudioControl.InitializeRecorder();

            if (false == m_bFileLoadedEventSubscribed)
            {
                m_bFileLoadedEventSubscribed = true;
                this.AudioControl.FileLoadedEvent += new AudioFileLoadedEventHandler(AudioControl_FileLoadedEvent);
            }

            this.AudioControl.InitializeGreeting(m_eKind);
        }

        /// <summary>
        /// Save current file, if exists, back to server
        /// </summary>
        protected override bool SaveRecordedFile()
        {
            VoiceMailStorage.Instance.SetGreeting(m_eKind, this.AudioControl.ServerRecordingID,
                new VoiceMailStorage.ResponseHandler(OnSetGreetingResponseHandler));

            return true;
        }

        /// <summary>
        /// Set greeting command response handler
        /// </summary>
        /// <param name="responseCode"></param>
        private void OnSetGreetingResponseHandler(int responseCode)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new VoiceMailStorage.ResponseHandler(OnSetGreetingResponseHandler), new object[] { responseCode });
                return;
            }
        }

        /// <summary>
        /// Handle audio file loaded event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AudioControl_FileLoadedEvent(object sender, AudioFileLoadedEventArgs e)
        {
            m_bFileLoadedEventSubscribed = false;
            this.AudioControl.FileLoadedEvent -= new AudioFileLoadedEventHandler(AudioControl_FileLoadedEvent);

            if (AudioFileLoadedEventArgs.StatusCode.ERROR == e.EventStatusCode)
            {
                XtraMessageBox.Show(this, LocalizableStrings.AudioControlErrGreetingLoad, Application.ProductName, MessageBoxButtons.OK);
            }
        }
    }
}
