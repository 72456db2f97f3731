/*
 * Shows one drop-down button that switches voicemail audio between the desk phone and the PC, for
 * playback or for recording depending on UseForRecording. The choice is stored in RegistryData.
 * The two menu click handlers write RecordUsingPC or PlaybackUsingPC and then raise
 * AudioPathChange. UpdateAudioModeButton, the drop-down opening handler and the mouse-enter
 * handler read the same flags back to set the icon, the check marks and the tooltip. The click
 * handlers do not redraw the icon themselves; it changes only when UpdateAudioModeButton runs,
 * either through UseForRecording or from a caller inside the assembly.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

using EvroTro.Tracing;
using EvroTro.PCM.Controls.Properties;
using EvroTro.PCM.Utils;

namespace EvroTro.PCM.Controls
{
    public partial class AudioPathControl : UserControl
    {
        /// <summary>
        /// Decides which RegistryData flag every handler reads and writes: true means
        /// RecordUsingPC, false means PlaybackUsingPC.
        /// </summary>
        private bool m_bForRecording = false;
        /// <summary>
        /// Cached per thread, so each UI thread keeps the first bitmap it gets from Resources and
        /// hands out that same object on later reads.
        /// </summary>
        [ThreadStatic] private static Bitmap ms_bmpPhone = null;
        [ThreadStatic] private static Bitmap ms_bmpPC = null;

        private static Bitmap bmpPhone
        {
            get
            {
                // ThreadStatic fields start out null on every thread, so the first read on each
                // thread loads the resource.
                if (ms_bmpPhone == null)
                {
                    ms_bmpPhone = Resources.vmbar_phone;
                }
                return ms_bmpPhone;
            }
        }

        private static Bitmap bmpPC
        {
            get
            {
                if (ms_bmpPC == null)
                {
                    ms_bmpPC = Resources.vmbar_pc;
                }
                return ms_bmpPC;
            }
        }

        /// <summary>
        /// Occurs when the Playback/Record device is changed.
        /// </summary>
        public event EventHandler AudioPathChange;

        public AudioPathControl()
        {
            this.InitializeComponent();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Matches the strip to the host's background so the strip doesn't show as a separate
            // band; OnBackColorChanged repeats this for later colour changes.
            m_toolStrip.BackColor = this.BackColor;
        }

        protected override void OnBackColorChanged(EventArgs e)
        {
            base.OnBackColorChanged(e);

            m_toolStrip.BackColor = this.BackColor;
        }

        /// <summary>
        /// Used to indicate if the audio device is being on the playback or the record side.
        /// </summary>
        public bool UseForRecording
        {
            get { return m_bForRecording; }
            set
            {
                // Only a real change refreshes the icon; assigning the current value does nothing.
                if (m_bForRecording != value)
                {
                    m_bForRecording = value;

                    this.UpdateAudioModeButton();
                }
            }
        }

        //Updates the button image when the Audio Mode is changed
        internal void UpdateAudioModeButton()
        {
            bool bPC;

            if (m_bForRecording)
            {
                bPC = RegistryData.RecordUsingPC;
            }
            else // For playback
            {
                //We always use phone Audio when playing back Exchange UM files
                bPC = (RegistryData.PlaybackUsingPC && VoiceMailStorage.Instance.IsActionAllowed(VoiceMailUserActions.Playback));
            }

            // Example: with PlaybackUsingPC true but Playback not allowed by VoiceMailStorage, bPC
            // is false and the phone bitmap is shown.
            m_toolStripDropDown.Image = bPC ? bmpPC : bmpPhone;
        }

        protected virtual void OnAudioPathChange(EventArgs e)
        {
            // When no handler is attached the event field is null and nothing is raised.
            if (AudioPathChange != null)
            {
                AudioPathChange(this, e);
            }
        }


        #region Events handlers

        private void DropDown_DropDownOpening(object sender, EventArgs e)
        {
            // Runs each time the menu opens, so captions and check marks follow the current mode
            // and stored flag. The Phone check is derived from the PC check, so exactly one item
            // is ever checked.
            if (m_bForRecording)
            {
                m_menuPhone.Text = LocalizableStrings.AudioControlsRecordTUI;
                m_menuPC.Text = LocalizableStrings.AudioControlsRecordSpeakers;
                m_menuPC.Checked = RegistryData.RecordUsingPC;
                m_menuPhone.Checked = !m_menuPC.Checked;
            }
            else
            {
                m_menuPhone.Text = LocalizableStrings.AudioControlsPlayTUI;
                m_menuPC.Text = LocalizableStrings.AudioControlsPlaySpeakers;
                m_menuPC.Checked = RegistryData.PlaybackUsingPC;
                m_menuPhone.Checked = !m_menuPC.Checked;
            }
        }

        private void MenuPhone_Click(object sender, EventArgs e)
        {
            ShoreTrace.TraceLn("[AudioPathControl]MenuPhone_Click: Entry");

            // Writes false to the flag chosen by m_bForRecording, then raises AudioPathChange.
            // MenuPC_Click mirrors this and writes true.
            if (m_bForRecording)
            {
                RegistryData.RecordUsingPC = false;
            }
            else
            {
                RegistryData.PlaybackUsingPC = false;
            }

            this.OnAudioPathChange(new EventArgs());
        }

        private void MenuPC_Click(object sender, EventArgs e)
        {
            ShoreTrace.TraceLn("[AudioPathControl]MenuPC_Click: Entry");

            if (m_bForRecording)
            {
                RegistryData.RecordUsingPC = true;
            }
            else
            {
                RegistryData.PlaybackUsingPC = true;
            }

            this.OnAudioPathChange(new EventArgs());
        }

        private void DropDown_MouseEnter(object sender, EventArgs e)
        {
            string sTip;

            bool bPC;

            if (m_bForRecording)
            {
                bPC = RegistryData.RecordUsingPC;
            }
            else // For playback
            {
                //We always use phone Audio when playing back Exchange UM files
                bPC = (RegistryData.PlaybackUsingPC && VoiceMailStorage.Instance.IsActionAllowed(VoiceMailUserActions.Playback));
            }


            // bPC follows the same rule as UpdateAudioModeButton, so the tooltip names the same
            // device the icon shows.
            if (m_bForRecording)
            {
                sTip = bPC ?
                    LocalizableStrings.AudioControlsRecordSpeakersTip :
                    LocalizableStrings.AudioControlsRecordTUITip;
            }
            else
            {
                sTip = bPC ?
                    LocalizableStrings.AudioControlsPlaySpeakersTip :
                    LocalizableStrings.AudioControlsPlayTUITip;
            }

            m_toolStripDropDown.ToolTipText = sTip;
        }

        #endregion // Events handlers
    }
}
