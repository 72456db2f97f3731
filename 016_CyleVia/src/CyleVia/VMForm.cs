/*
 * Outlook form region that either plays back a received voice message or composes a new one. It
 * decides which on every FormRegionShowing by trying to deserialize a voice message from the mail
 * item. In read mode it fills the From, Sent, To and Subject fields, shows Private/Urgent notes
 * and loads the message into the audio control. In compose mode it hides those fields, turns on
 * recording, and reads the reply/forward mode and the original message from the item's Body.
 * Sending starts in Send_Click, which may wait for recording to stop and for the audio control to
 * save the file through an event before SendMessage hands recipients, flags and the recording ID
 * to VoiceMailStorage. Events from the audio control and the add-in's login state may arrive on
 * other threads, so they are marshalled onto the UI thread with BeginInvoke before any control is
 * touched.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Text;

using Microsoft.Office;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Outlook;
using Microsoft.Office.Tools;
using Microsoft.Office.Tools.Outlook;

using EvroTro.CAS.Connection;
using EvroTro.PCM.Controls;
using EvroTro.PCM.Utils;
using EvroTro.UI;
using EvroTro.OutlookAddins.Utils;
using ContactItem = EvroTro.PCM.Utils.ContactItem;

namespace CyleVia
{
    /// <summary>
    /// This is an Outlook form region with a custom control placed on it.  The form region is hosted by an Outlook inspector.  It appears on multiple inspectors.
    /// </summary>
    /// <remarks>The object FormRegionName must match the Name property of the Outlook form region for it to work properly. If the two values have mismatched, a Microsoft Visual Studio Tools for Office error will be thrown when the form region is created, and it cannot find the form region's name.</remarks>

    [System.ComponentModel.ToolboxItemAttribute(false)]
    internal partial class VMForm : Microsoft.Office.Tools.Outlook.FormRegionBase
    {
        /// <summary>
        /// Static constructor runs once, before the first VMForm is created, and sets the
        /// UIUtilities selection gradient to vertical between two pale yellow colors; these are
        /// process-wide static settings, not per-form ones.
        /// </summary>
        static VMForm()
        {
            UIUtilities.SelectionGradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            UIUtilities.Selection1 = System.Drawing.Color.FromArgb(254, 231, 150);
            UIUtilities.Selection2 = System.Drawing.Color.FromArgb(254, 239, 180);
        }

        /// <summary>
        /// Compose mode.
        /// </summary>
        public enum Mode { Default, Compose, Reply, ReplyAll, Forward };

        /// <summary>
        /// Custom Outlook message class, a subclass of IPM.Note, for voice mail items of this
        /// add-in.
        /// </summary>
        public const string MessageClass = "IPM.Note.EvroTroVoicemail";

        /// <summary>
        /// Set only by ExtractComposeInfo; it keeps its initial Default value when the item is
        /// being read or its Body carries no compose information.
        /// </summary>
        public Mode ComposeMode
        {
            get { return _mode; }
        }

        /// <summary>
        /// When in compose mode, this is the original voice message being replied/forwarded.
        /// </summary>
        public VoiceMessage OriginalVM
        {
            // Null in read mode and whenever the compose Body is empty or fails to deserialize;
            // otherwise SendMessage passes its Guid to VoiceMailStorage.
            get { return _originalVM; }
        }

        /// <summary>
        /// These four options are read only when sending: Urgent and Private by GetMessageFlags,
        /// ReturnReceipt by GetSendFlags, and IncludeOriginal directly by SendMessage. Within this
        /// class only ExtractComposeInfo writes one of them, forcing IncludeOriginal on for
        /// Forward.
        /// </summary>
        public bool Urgent
        {
            get { return _urgent; }
            set { _urgent = value; }
        }
        public bool Private
        {
            get { return _private; }
            set { _private = value; }
        }
        public bool ReturnReceipt
        {
            get { return _returnReceipt; }
            set { _returnReceipt = value; }
        }
        public bool IncludeOriginal
        {
            get { return _includeOriginal; }
            set { _includeOriginal = value; }
        }

        public MailItem OutlookItem
        {
            get
            {
                // The base item is untyped; anything other than a MailItem is logged and yields
                // null, and FormRegionShowing then does nothing.
                object outlookItem=base.OutlookItem;
                if (!(outlookItem is MailItem))
                {
                    Utils.Log("This form should only be associated with email items!");
                }
                return outlookItem as MailItem;
            }
        }

        public string Subject
        {
            // Returns the read-mode subject box, which the user can edit, not the compose subject
            // box.
            get { return _textSubjectRead.Text; }
        }

        // Note: This event gets raised each time that an Outlook inspector appears on screen using this form region.
        // It may be raised multiple times for the same instance of the form, for example switching back-and-forth 
        // between standard view and ribbon view.
        private void VMForm_FormRegionShowing(object sender, System.EventArgs e)
        {
            // Exceptions are logged and swallowed so that a failure while filling the region does
            // not propagate out of Outlook's showing event; the region may then be left partly
            // filled in.
            try
            {
              VMForm_FormRegionShowingEx();
            }
            catch (System.Exception ex)
            {
                Utils.Log("VMForm.VMForm_FormRegionShowing failed:");
                Utils.Log(ex.ToString());
            }
        }
        void VMForm_FormRegionShowingEx()
        {
            // Order matters below: captions are set, handlers are re-attached, the item is
            // classified as read or compose, and only then does UpdateControls enable or disable
            // panels for the current login state.
            MailItem item = OutlookItem;
            if (item == null)
            {
                EvroTro.Tracing.ShoreTrace.TraceLn("[VMForm]VMForm_FormRegionShowing: return due to no Outlook item");
                return;
            }

            this.ChangeBackColor();

            _btnSend.Text = CyleVia.Properties.LocalizableStrings.ButtonSend;
            _labelFromRead.Text = CyleVia.Properties.LocalizableStrings.LabelFrom;
            _labelSentRead.Text = CyleVia.Properties.LocalizableStrings.LabelSent;
            _labelTo.Text = _labelToComp.Text = CyleVia.Properties.LocalizableStrings.LabelTo;
            _labelSubjectComp.Text = CyleVia.Properties.LocalizableStrings.LabelSubject;
            _labelSubjectRead.Text = PCMUtilities.Strip(CyleVia.Properties.LocalizableStrings.LabelSubject, PCMUtilities.StripChars.Ampersand);

            // Each handler is removed before it is added because this method can run several times
            // for the same form; delegates compare equal by target and method, so the remove finds
            // the earlier subscription and the pair leaves exactly one.
            _audioControl.AudioPathClick -= new EventHandler(AudioControl_AudioPathClick);
            _audioControl.AudioPathClick += new EventHandler(AudioControl_AudioPathClick);
            _audioControl.FileOpError -= new AudioFileOpErrorEventHandler(AudioControl_FileOpError);
            _audioControl.FileOpError += new AudioFileOpErrorEventHandler(AudioControl_FileOpError);
            // A non-null result means the item already holds a voice message and the form shows it
            // for reading; null means a new message is being composed.
            _vm = Utils.DeserializeMessage(item);
            if (_vm != null)
            {
                // Reading a message.
                _panelCompose.Hide();
                _textFromRead.Text = _vm.Sender.ToString();
                // The format gives a short day name, an unpadded month and day, a four-digit year,
                // a 12-hour hour without a leading zero, minutes, and the culture's AM/PM
                // designator.
                _textSentRead.Text = item.ReceivedTime.ToString("ddd M/d/yyyy h:mm tt");
                _textToRead.Text = _vm.AddressListDisplayable;
                _textSubjectRead.Text = _vm.Subject;

                // Flags:
                StringBuilder sb = new StringBuilder();
                // Each flag adds one line. With both flags set, the label has two lines once the
                // trailing newline is trimmed, and the panel is sized for two lines of text.
                if (_vm.IsPrivate)
                    sb.AppendLine(CyleVia.Properties.LocalizableStrings.LabelDescPrivate);
                if (_vm.IsUrgent)
                    sb.AppendLine(CyleVia.Properties.LocalizableStrings.LabelDescUrgent);
                _labelFlags.Text = sb.ToString().Trim(); // need Trim to strip off Environment.NewLine on end
                if (string.IsNullOrEmpty(_labelFlags.Text))
                    _panelFlags.Hide();     // nothing to see
                else
                {
                    // Resize _panelFlags to fit _labelFlags
                    Size textSize=System.Windows.Forms.TextRenderer.MeasureText(_labelFlags.Text, _labelFlags.Font);
                    // Height is the measured text plus the panel's top and bottom padding (5 + 5)
                    // plus the label's vertical margin and padding (3 + 3 from the designer). For
                    // text measuring 26 pixels, that is 26 + 10 + 6 plus the label margin.
                    _panelFlags.Height = textSize.Height + _panelFlags.Padding.Vertical + _labelFlags.Margin.Vertical + _labelFlags.Padding.Vertical;
                }

                _audioControl.LoadMessage(_vm);
                // Recording is hidden after loading, so a received message can only be played, not
                // re-recorded.
                _audioControl.ShowRecordButton = false;
            }
            else
            {
                // Composing a message.
                _panelFlags.Hide();
                // The read-mode header is hidden while the compose panel stays visible.
                _splitCtrlRead.Hide();
                // The recorder is prepared for UserConfig.Instance.UserDN before compose data is
                // read, so recording works even when the Body carries no original message.
                _audioControl.InitializeMessageRecorder(UserConfig.Instance.UserDN, null);
                _audioControl.ShowRecordButton = true;
                ExtractComposeInfo(item);
                // Enter in the recipient box is swallowed by _qdToComp_KeyDown, so the key never
                // reaches the box.
                _qdToComp.KeyDown += new System.Windows.Forms.KeyEventHandler(_qdToComp_KeyDown);
            }

            UpdateControls();
            // The login handler is re-attached on each showing and detached in FormRegionClosed.
            Globals.ThisAddIn.LoggedInChanged -= new EventHandler(ThisAddIn_LoggedInChanged);
            Globals.ThisAddIn.LoggedInChanged += new EventHandler(ThisAddIn_LoggedInChanged);
        }
        void _qdToComp_KeyDown(object sender, KeyEventArgs e)
        {
          if (e.KeyCode == Keys.Return)
          {
            // Setting SuppressKeyPress also marks the key handled, so neither KeyPress nor the
            // control's own key processing sees the Enter.
            e.SuppressKeyPress = true;
          }
        }

        void ThisAddIn_LoggedInChanged(object sender, EventArgs e)
        {
            // When CASClient.LoginStateChange event comes back, the handler assigned to it here
            // is executed by CASClient in a non-UI thread, because CASClient has no knowledge of the main thread.
            // It would be hilariously bad to use Control methods in this thread (it would freeze Outlook immediately).
            // So now, we use a classic BeginInvoke trick to make sure the code in UpdateControls gets executed in the main thread.
            if (InvokeRequired)
            {
                // Re-posts this same handler with the same arguments to the UI thread and returns;
                // the posted call then sees InvokeRequired as false and runs UpdateControls.
                BeginInvoke(new EventHandler(ThisAddIn_LoggedInChanged), new object[] { sender, e });
                return;
            }

            UpdateControls();
        }

        void AudioControl_AudioPathClick(object sender, EventArgs e)
        {
            EvroTro.Tracing.ShoreTrace.TraceLn("[VMForm]AudioControl_AudioPathClick: Entry");
            // When recording is allowed, the recorder is reset for a new recording; otherwise a
            // received message is reloaded into the player.
            if (_audioControl.ShowRecordButton)
            {
                _audioControl.InitializeMessageRecorder(UserConfig.Instance.UserDN, null);
            }
            else if (_vm != null)
            {   //After a send... a previously loaded message, disallow re-recording. <see 23846> User might get confused.
                _audioControl.LoadMessage(_vm); //this will set the ShowRecordButton == false
            }
        }

        /// <summary>
        /// Extract the mode, compose flags, and original VM (if applicable) from the compose-specific Body text of the item.
        /// </summary>
        /// <param name="item"></param>
        void ExtractComposeInfo(MailItem item)
        {
            // Initialize instance variables.
            _mode = Mode.Default;
            _originalVM = null;

            // Extract the mode and original VM from the Outlook Body
            if (string.IsNullOrEmpty(item.Body))
                return;
            // Expected Body layout: the first line is the mode name for Utils.ModeFromString, and
            // all remaining text together is the serialized original message. A non-empty Body
            // always yields a first line, so ReadLine is not null here.
            using (StringReader sr = new StringReader(item.Body))
            {
                _mode = Utils.ModeFromString(sr.ReadLine().Trim());
                string serializedVM = sr.ReadToEnd();
                _originalVM = Utils.DeserializeMessage(serializedVM);
                sr.Close();
            }
            // When the original cannot be read, _mode keeps the value parsed from the first line,
            // but no subject or recipients are filled in.
            if (_originalVM == null)
            {
                Utils.Log("Could not deserialize original VM for compose!");
                return;
            }

            // Set some fields depending on the mode.
            List<ContactItem> addresses = new List<ContactItem>();
            string itemPrefix = null;
            // Default and Compose return without touching the subject or recipients. Example:
            // ReplyAll on a message from a sender with a mailbox, addressed to you and two others
            // with mailboxes, yields the sender plus those two; you are skipped by UserDN, and any
            // party without a mailbox is skipped.
            switch (_mode)
            {
                default:
                    return;
                case Mode.Compose:
                    return;
                case Mode.Reply:
                    itemPrefix = Properties.LocalizableStrings.PrefixReply;
                    if (_originalVM.Sender.HasMailbox)  // only populate with sender if not bridged call
                        addresses.Add(new ContactItem(_originalVM.Sender));
                    break;
                case Mode.ReplyAll:
                    itemPrefix = Properties.LocalizableStrings.PrefixReply;
                    if (_originalVM.Sender.HasMailbox)  // only populate with sender if not bridged call
                        addresses.Add(new ContactItem(_originalVM.Sender));
                    foreach (VoiceMessage.Party party in _originalVM.GetAddressList())
                    {
                        if (party.Number == UserConfig.Instance.UserDN)
                            continue;      // don't reply to yourself
                        if (!party.HasMailbox)
                            continue;       // a bridged call will be resolved to a mailbox (hopefully)
                        addresses.Add(new ContactItem(party));
                    }
                    break;
                case Mode.Forward:
                    itemPrefix = Properties.LocalizableStrings.PrefixForward;
                    _includeOriginal = true;    // the ribbon shows Include Original pressed, and locked, when forwarding
                    // Don't populate when forwarding.
                    break;
            }
            Utils.IgnoreChange = true;
            // The prefix is prepended to the original subject and written to both the Outlook item
            // and the compose box; Utils.IgnoreChange is true only across this write.
            item.Subject = _textSubjectComp.Text = itemPrefix + _originalVM.Subject;
            Utils.IgnoreChange = false;
            // With no addresses, as in Forward or when no party has a mailbox, the recipient box
            // is left as it was.
            if (addresses.Count > 0)
            {
                _qdToComp.SetResolvedContacts(addresses, true); // true to skip live resolves this is from original message.
            }
        }

        void ChangeBackColor()
        {
            // The read-mode text boxes and the audio control take the region's own back color,
            // while the flags label gets its colors from Utils.ApplyColorScheme.
            _audioControl.BackColor = _textFromRead.BackColor = _textSentRead.BackColor = _textToRead.BackColor = _textSubjectRead.BackColor = this.BackColor;

            Utils.ApplyColorScheme(_labelFlags);
        }
        /// <summary>
        /// Both this setter and OnBackColorChanged call ChangeBackColor. A set that changes the
        /// color therefore recolors the children twice: once through the change event raised by the
        /// base setter and once here.
        /// </summary>
        public override Color BackColor
        {
            get { return base.BackColor; }
            set
            {
                base.BackColor = value; 
                this.ChangeBackColor();
            }
        }
        protected override void OnBackColorChanged(EventArgs e)
        {
            base.OnBackColorChanged(e);
            this.ChangeBackColor();
        }

        void AudioControl_FileOpError(object sender, AudioFileOpErrorEventArgs e)
        {
            // Audio control calls this event handler in a non-UI thread so InvokeRequired is true.
            // Use classic BeginInvoke trick to make the right thing happen.
            if (InvokeRequired)
            {
                BeginInvoke(new AudioFileOpErrorEventHandler(AudioControl_FileOpError), new object[] { sender, e });
                return;
            }

            // Every error code is logged, but only the missing-player and missing-recorder codes
            // are shown to the user.
            Utils.Log(string.Format("AudioControl_FileOpError: errorCode={0}", e.AudioErrorCode));
            switch (e.AudioErrorCode)
            {
                default:
                    break;
                case AudioFileOpErrorEventArgs.ErrorCode.NoWavePlayer:
                    MessageBox.Show(CyleVia.Properties.LocalizableStrings.ErrorNoWavePlayer);
                    break;
                case AudioFileOpErrorEventArgs.ErrorCode.NoWaveRecorder:
                    MessageBox.Show(CyleVia.Properties.LocalizableStrings.ErrorNoWaveRecorder);
                    break;
            }
        }

        private void VMForm_FormRegionClosed(object sender, System.EventArgs e)
        {
            Globals.ThisAddIn.LoggedInChanged -= new EventHandler(ThisAddIn_LoggedInChanged);
            // Detaching here means a later login change no longer calls UpdateControls on this
            // closed region; the audio control is then told the dialog is closing.
            _audioControl.DialogClosing();
        }

        internal void Send_Click(object sender, EventArgs e)
        {
            // Can't send if the audio control is recording, so attempt to end that operation.
            if (_audioControl.Status == AudioFileStatus.Recording)
            {
                EvroTro.Tracing.ShoreTrace.TraceLn("[VMForm]Send_Click - AudioControl is currently recording, attempting to stop record");
                // Stop may not finish at once. The loop polls IsStoppableStatus every 200 ms for
                // about 3 seconds at most, so this click can hold the UI thread for up to that
                // long.
                _audioControl.Stop();

                TimeSpan timeOut = new TimeSpan(0, 0, 3); //allow stop 3 seconds to stop recording, then timeout with user message
                DateTime timeEntered = DateTime.Now;

                while (_audioControl.IsStoppableStatus && DateTime.Now - timeEntered <= timeOut)
                {
                    System.Threading.Thread.Sleep(200); // Loop till control takes action from send
                }

                // Still being stoppable after the timeout means the recording did not end, so
                // sending is abandoned with an error.
                if (_audioControl.IsStoppableStatus)
                {
                    System.Windows.Forms.MessageBox.Show(CyleVia.Properties.LocalizableStrings.ErrorStopRec,
                        "EvroTro Voice Mail Add-In", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    EvroTro.Tracing.ShoreTrace.TraceLn("[VMForm]Send_Click - AudioControl recording did not stop - timed out.");
                    return;
                }
                else
                {
                    EvroTro.Tracing.ShoreTrace.TraceLn("[VMForm]Send_Click - AudioControl recording stopped");
                }
            }

            // Forward may send with no new audio because the original is included; every other
            // mode needs a recording of nonzero length.
            if (_mode != Mode.Forward && _audioControl.MessageLength == 0)
            {
                System.Windows.Forms.MessageBox.Show(CyleVia.Properties.LocalizableStrings.ErrorNoMessage,
                         "EvroTro Voice Mail Add-In", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            if (!_qdToComp.ValidateContacts(null))  //<see 24853>
            {
                EvroTro.Tracing.ShoreTrace.TraceLn("[VMForm]Send_Message - Could not validate contacts");
                return;
            }

            // There are three ways to send. A phone player or an empty recording sends at once. A
            // non-empty local recording is first saved by the audio control, and SendMessage runs
            // later from AudioControl_FileReadyToSaveEvent.
            if (!_audioControl.IsPhonePlayer)
            {   
                if (_audioControl.MessageLength > 0)    // don't save file if there's no message, such as forwarding
                {
                  // If the file needs to be saved let audioControl do the save and then send on the 
                  // event which will happen on the UI thread.
                  if (!_bFileReadyToSaveEventSubscribed)
                  {
                    // The flag stops a second click, made before the save event arrives, from
                    // attaching the handler twice; the handler clears the flag when it detaches
                    // itself.
                    _bFileReadyToSaveEventSubscribed = true;
                    _audioControl.FileReadyToSaveEvent += new AudioFileReadyToSaveEventHandler(AudioControl_FileReadyToSaveEvent);
                  }
                  _audioControl.PrepareToSaveRecording();

                }
                else
                {
                    SendMessage();  // no record to save, just send
                }

            }
            else
            {   // We do not want to save if the UI player is a phone.
                SendMessage();
            }
        }

        void AudioControl_FileReadyToSaveEvent(object sender, AudioFileReadyToSaveEventArgs e)
        {
            // Audio control calls this event handler in a non-UI thread so InvokeRequired is true.
            // Use classic BeginInvoke trick to make the right thing happen.
            if (InvokeRequired)
            {
                BeginInvoke(new AudioFileReadyToSaveEventHandler(AudioControl_FileReadyToSaveEvent), new object[] { sender, e });
                return;
            }
            EvroTro.Tracing.ShoreTrace.TraceLn("[VMForm]AudioControl_FileReadyToSaveEvent");

            // One-shot subscription: the handler is detached on the first save event, so each save
            // request leads to at most one SendMessage.
            if (_bFileReadyToSaveEventSubscribed)
            {
               _audioControl.FileReadyToSaveEvent -= new AudioFileReadyToSaveEventHandler(AudioControl_FileReadyToSaveEvent);
              _bFileReadyToSaveEventSubscribed = false;
            }

            // Only a successful export sends. Save failures show a tray notifier, and any other
            // status does nothing, leaving the inspector open.
            switch (e.EventStatusCode)
            {
                default:
                    break;
                case AudioFileReadyToSaveEventArgs.StatusCode.FileExportSucceeded:
                    SendMessage();
                    break;
                case AudioFileReadyToSaveEventArgs.StatusCode.FileCannotSave:
                case AudioFileReadyToSaveEventArgs.StatusCode.FileSaveFailed:
                    // Errors occurred while saving the recording.
                    EvroTro.OutlookAddins.Utils.AddinSharedSysTray.Instance.ShowNotifier(NotifierID.VMOutlookAddin, "EvroTro Voice Mail Add-In", Properties.LocalizableStrings.ErrorUpload);
                    break;
            }
        }

        public void SendMessage()
        {
            // See VoiceMailStorage.SendMessage for details of message recipients dictionary.
            Dictionary<string, List<string>> recipients = _qdToComp.GetMessageRecipientList();
            // The dictionary keys are ignored and only the value lists are sent. Example: values
            // ["101"] and ["102;103"] flatten to the array ["101", "102;103"].
            if (recipients.Count == 0)
            {
                System.Windows.Forms.MessageBox.Show(CyleVia.Properties.LocalizableStrings.ErrorNoRecipients,
                    "EvroTro Voice Mail Add-In", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // VoiceMailStorage.Instance.SendMessage expects an array of strings where each string 
            // may have multiple semicolon-delimited destinations.  All the recipients are still the same.
            List<string> recipientArray=new List<string>();
            foreach (List<string> curList in recipients.Values)
            {
                recipientArray.AddRange(curList);
            }

            // The original's Guid is passed only when replying or forwarding with a readable
            // original; the outcome arrives later through OnSendMessageResponse.
            VoiceMailStorage.Instance.SendMessage(UserConfig.Instance.UserDN,
                        this.GetMessageFlags(), this.GetSendFlags(), recipientArray.ToArray(),
                        _audioControl.ServerRecordingID, _textSubjectComp.Text, (_originalVM == null) ? null : _originalVM.Guid,
                        _includeOriginal, OnSendMessageResponse);

            // The inspector is closed with olDiscard right after the request is issued, without
            // waiting for the response, so the composed Outlook item itself is not saved.
            MailItem item = OutlookItem;
            if (item != null)
            {
                // Close the inspector since the message was sent.
                item.Close(OlInspectorClose.olDiscard);
            }
        }
        /// <summary>
        /// May be called on a non-UI thread, so like the other handlers it re-posts itself through
        /// BeginInvoke. Success shows nothing. Any other code shows a generic error with the code,
        /// then one information box listing whichever bad addresses, full mailboxes and missing
        /// mailboxes were reported.
        /// </summary>
        void OnSendMessageResponse(int responseCode, List<string> badAddresses, List<string> fullMailboxes, List<string> noMailboxes)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new VoiceMailStorage.SendMessageResponseHandler(OnSendMessageResponse), new object[] { responseCode, badAddresses, fullMailboxes, noMailboxes });
                return;
            }

            if (responseCode == (int)MessageError.Success)
                return;

            // {0:X} logs the code in hexadecimal; for example, 255 is written as FF.
            Utils.Log(string.Format("OnSendMessageResponse: responseCode {0:X}", responseCode));
            // The localized format receives the response code and a zero as its two arguments.
            MessageBox.Show(string.Format(CyleVia.Properties.LocalizableStrings.ErrorGeneric, responseCode, 0),
                "EvroTro Voice Mail Add-In", MessageBoxButtons.OK, MessageBoxIcon.Error);

            // Also display a more specific error for specific addresses.
            StringBuilder sb = new StringBuilder();
            if (badAddresses != null && badAddresses.Count > 0)
            {
                sb.AppendLine(string.Format(CyleVia.Properties.LocalizableStrings.ErrorBadAddresses,
                    ListToString(badAddresses)));
            }
            if (fullMailboxes != null && fullMailboxes.Count > 0)
            {
                sb.AppendLine(string.Format(CyleVia.Properties.LocalizableStrings.ErrorFullMailboxes,
                    ListToString(fullMailboxes)));
            }
            if (noMailboxes != null && noMailboxes.Count > 0)
            {
                sb.AppendLine(string.Format(CyleVia.Properties.LocalizableStrings.ErrorNoMailboxes,
                    ListToString(noMailboxes)));
            }
            if (sb.Length > 0)
            {
                MessageBox.Show(sb.ToString(), "EvroTro Voice Mail Add-In", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        /// <summary>
        /// Joins the items with ", ". Null or empty input gives an empty string, and ["101", "102"]
        /// gives "101, 102".
        /// </summary>
        string ListToString(List<string> list)
        {
            if (list == null)
                return string.Empty;
            StringBuilder sb = new StringBuilder();
            foreach (string item in list)
            {
                if (sb.Length > 0)
                    sb.Append(", ");
                sb.Append(item);
            }
            return sb.ToString();
        }

        MessageFlags GetMessageFlags()
        {
            // Starts with no flags, and Urgent and Private are ORed in independently, so with both
            // set the result is Urgent | Private.
            MessageFlags flags = 0;
            if (_urgent)
                flags |= MessageFlags.Urgent;
            if (_private)
                flags |= MessageFlags.Private;
            return flags;
        }
        MessageSendFlags GetSendFlags()
        {
            // The mode picks exactly one of Compose, Reply or Forward, and ReplyAll sends as
            // Reply. Example: Reply with ReturnReceipt on and an empty ServerRecordingID gives
            // Reply | ReturnReceipt | SendAudioData.
            MessageSendFlags flags = 0;
            switch (_mode)
            {
                case Mode.Default:
                case Mode.Compose:
                    flags |= MessageSendFlags.Compose;
                    break;
                case Mode.Reply:
                case Mode.ReplyAll:
                    flags |= MessageSendFlags.Reply;
                    break;
                case Mode.Forward:
                    flags |= MessageSendFlags.Forward;
                    break;
            }
            if (_returnReceipt)
                flags |= MessageSendFlags.ReturnReceipt;

            if (string.IsNullOrEmpty(_audioControl.ServerRecordingID))  // no server recording ID, must send audio directly
                flags |= MessageSendFlags.SendAudioData;

            return flags;
        }

        /// <summary>
        /// Set focus to the subject field for editing (ie, renaming a recording).
        /// </summary>
        public void EditSubject()
        {
            // Put cursor at end of subject (necessary since control uses classic CE and there's no doc.scroll);
            _textSubjectRead.Focus();
            // Selecting zero characters at the end of the text places the caret after the last
            // character.
            _textSubjectRead.Select(_textSubjectRead.Text.Length, 0);
        }

        /// <summary>
        /// KeyPress fires before the typed character reaches the box, so the value rewritten below
        /// is the item's current subject, not the box text.
        /// </summary>
        void TextSubjectRead_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            // MailItem.Subject property must be set to inform Outlook that the subject (and thus the VM filename) was changed.
            // After we do this, an Outlook event will be raised to let us know everything worked.
            string curSubject = this.OutlookItem.Subject;
            // Writing an empty subject and then the old one makes Outlook see a change even though
            // the final value is the same.
            this.OutlookItem.Subject = string.Empty;
            this.OutlookItem.Subject = curSubject;

            // In preview there may be no active inspector; then only a trace is written and
            // SubjectChanged is not set.
            Microsoft.Office.Interop.Outlook.Inspector insp  = Globals.ThisAddIn.Application.ActiveInspector();
            if (insp!=null)
            {
                Globals.ThisAddIn.InspectorWrappers[insp].SubjectChanged = true;
            }
            else
            {            
              EvroTro.Tracing.ShoreTrace.TraceLn("[VMForm]TextSubjectRead_KeyPress: Cannot get Outlook.Inspector for the active form or in Preview Mode");
            }
        }

        void UpdateControls()
        {
            // All three panels follow the shared client's login state together.
            bool enableControls = CASSharedClient.Instance.LoggedIn;
            _panelCompose.Enabled = _splitCtrlRead.Enabled = _panelAudio.Enabled = enableControls;

            // There can also be a configuration issue that would make this control disabled -- disabled 
            // _textSubjectRead Control could squeeze its horizontal width.  So only disable textbox.
            if (!_splitCtrlRead.Enabled)
            {
              _textSubjectRead.ReadOnly = true;
              EvroTro.Tracing.ShoreTrace.TraceLn("[VMForm]UpdateControls: Edit Subject is disabled since  its Parent Control is disabled");
            }
            else
            {
              _textSubjectRead.ReadOnly = false;
            }

            // If the form region is open in preview mode, disallow subject editing.
            if (this.OpenMode == OlFormRegionMode.olFormRegionPreview)
            {
                // Preview is checked last so that it overrides the enabled branch: in preview the
                // subject is read-only even when logged in.
                _textSubjectRead.ReadOnly = true;
                EvroTro.Tracing.ShoreTrace.TraceLn("[VMForm]UpdateControls: Edit Subject is disabled in PreviewMode");
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Releases designer components only on an explicit dispose, then lets the base region
            // release its own resources.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private System.ComponentModel.IContainer components;

        #region Windows Form Designer generated code

        /// <summary> 
        /// Required method for Form Region designer support. 
        /// </summary> 
        private void InitializeComponent()
        {
            this._audioControl = new EvroTro.PCM.Controls.AudioControl();
            this._panelCompose = new System.Windows.Forms.Panel();
            this._labelToComp = new System.Windows.Forms.Label();
            this._textSubjectComp = new System.Windows.Forms.TextBox();
            this._qdToComp = new EvroTro.PCM.Controls.QuickDialerMailboxChooser();
            this._labelSubjectComp = new System.Windows.Forms.Label();
            this._btnSend = new System.Windows.Forms.Button();
            this._labelFromRead = new System.Windows.Forms.Label();
            this._splitCtrlRead = new System.Windows.Forms.SplitContainer();
            this._labelSubjectRead = new System.Windows.Forms.Label();
            this._labelTo = new System.Windows.Forms.Label();
            this._labelSentRead = new System.Windows.Forms.Label();
            this._textSentRead = new System.Windows.Forms.TextBox();
            this._textSubjectRead = new System.Windows.Forms.TextBox();
            this._textToRead = new System.Windows.Forms.TextBox();
            this._textFromRead = new System.Windows.Forms.TextBox();
            this._panelAudio = new System.Windows.Forms.Panel();
            this._labelFlags = new System.Windows.Forms.Label();
            this._panelFlags = new System.Windows.Forms.Panel();
            this._panelCompose.SuspendLayout();
            this._splitCtrlRead.Panel1.SuspendLayout();
            this._splitCtrlRead.Panel2.SuspendLayout();
            this._splitCtrlRead.SuspendLayout();
            this._panelAudio.SuspendLayout();
            this._panelFlags.SuspendLayout();
            this.SuspendLayout();
            // 
            // _audioControl
            // 
            this._audioControl.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this._audioControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this._audioControl.EnablePlayButton = false;
            this._audioControl.EnableSlider = false;
            this._audioControl.Location = new System.Drawing.Point(3, 0);
            this._audioControl.Name = "_audioControl";
            this._audioControl.ShowRecordButton = false;
            this._audioControl.Size = new System.Drawing.Size(519, 35);
            this._audioControl.TabIndex = 0;
            // 
            // _panelCompose
            // 
            this._panelCompose.Controls.Add(this._labelToComp);
            this._panelCompose.Controls.Add(this._textSubjectComp);
            this._panelCompose.Controls.Add(this._qdToComp);
            this._panelCompose.Controls.Add(this._labelSubjectComp);
            this._panelCompose.Controls.Add(this._btnSend);
            this._panelCompose.Dock = System.Windows.Forms.DockStyle.Top;
            this._panelCompose.Location = new System.Drawing.Point(0, 57);
            this._panelCompose.Name = "_panelCompose";
            this._panelCompose.Padding = new System.Windows.Forms.Padding(3);
            this._panelCompose.Size = new System.Drawing.Size(525, 63);
            this._panelCompose.TabIndex = 1;
            // 
            // _labelToComp
            // 
            this._labelToComp.Location = new System.Drawing.Point(90, 10);
            this._labelToComp.Name = "_labelToComp";
            this._labelToComp.Size = new System.Drawing.Size(72, 13);
            this._labelToComp.TabIndex = 1;
            this._labelToComp.Text = "_To:";
            // 
            // _textSubjectComp
            // 
            this._textSubjectComp.Anchor = (System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right));
            this._textSubjectComp.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this._textSubjectComp.Location = new System.Drawing.Point(168, 34);
            this._textSubjectComp.Name = "_textSubjectComp";
            this._textSubjectComp.Size = new System.Drawing.Size(354, 20);
            this._textSubjectComp.TabIndex = 4;
            // 
            // _qdToComp
            // 
            this._qdToComp.Anchor = (System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right));
            this._qdToComp.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this._qdToComp.DefaultMatchWindowHeight = 108;
            this._qdToComp.ExternalMatchWindow = null;
            this._qdToComp.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this._qdToComp.Location = new System.Drawing.Point(168, 8);
            this._qdToComp.Name = "_qdToComp";
            this._qdToComp.QuickDialerFilter = EvroTro.PCM.Utils.QuickDialerFilter.Extensions;
            this._qdToComp.QuickDialerPrompt = "";
            this._qdToComp.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.None;
            this._qdToComp.SelectSingleContacts = true;
            this._qdToComp.ShowFunctionButtons = false;
            this._qdToComp.Size = new System.Drawing.Size(354, 20);
            this._qdToComp.TabIndex = 2;
            this._qdToComp.TagForSkippingOutdatedRequests = null;
            this._qdToComp.Text = "";
            this._qdToComp.UseMatchWindow = true;
            this._qdToComp.NoDevExpressUI = true;
            // 
            // _labelSubjectComp
            // 
            this._labelSubjectComp.AutoSize = true;
            this._labelSubjectComp.Location = new System.Drawing.Point(87, 37);
            this._labelSubjectComp.Name = "_labelSubjectComp";
            this._labelSubjectComp.Size = new System.Drawing.Size(52, 13);
            this._labelSubjectComp.TabIndex = 3;
            this._labelSubjectComp.Text = "_S&ubject:";
            // 
            // _btnSend
            // 
            this._btnSend.Image = global::CyleVia.Properties.Resources.Send;
            this._btnSend.Location = new System.Drawing.Point(3, 6);
            this._btnSend.Name = "_btnSend";
            this._btnSend.Size = new System.Drawing.Size(75, 48);
            this._btnSend.TabIndex = 0;
            this._btnSend.Text = "_&Send";
            this._btnSend.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this._btnSend.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this._btnSend.UseVisualStyleBackColor = true;
            this._btnSend.Click += new System.EventHandler(this.Send_Click);
            // 
            // _labelFromRead
            // 
            this._labelFromRead.Anchor = (System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right));
            this._labelFromRead.Location = new System.Drawing.Point(3, 6);
            this._labelFromRead.Name = "_labelFromRead";
            this._labelFromRead.Size = new System.Drawing.Size(86, 13);
            this._labelFromRead.TabIndex = 0;
            this._labelFromRead.Text = "_From:";
            // 
            // _splitCtrlRead
            // 
            this._splitCtrlRead.Dock = System.Windows.Forms.DockStyle.Top;
            this._splitCtrlRead.Location = new System.Drawing.Point(0, 120);
            this._splitCtrlRead.Name = "_splitCtrlRead";
            // 
            // _splitCtrlRead.Panel1
            // 
            this._splitCtrlRead.Panel1.Controls.Add(this._labelSubjectRead);
            this._splitCtrlRead.Panel1.Controls.Add(this._labelTo);
            this._splitCtrlRead.Panel1.Controls.Add(this._labelFromRead);
            // 
            // _splitCtrlRead.Panel2
            // 
            this._splitCtrlRead.Panel2.Controls.Add(this._labelSentRead);
            this._splitCtrlRead.Panel2.Controls.Add(this._textSentRead);
            this._splitCtrlRead.Panel2.Controls.Add(this._textSubjectRead);
            this._splitCtrlRead.Panel2.Controls.Add(this._textToRead);
            this._splitCtrlRead.Panel2.Controls.Add(this._textFromRead);
            this._splitCtrlRead.Size = new System.Drawing.Size(525, 61);
            this._splitCtrlRead.SplitterDistance = 92;
            this._splitCtrlRead.TabIndex = 2;
            this._splitCtrlRead.TabStop = false;
            // 
            // _labelSubjectRead
            // 
            this._labelSubjectRead.Anchor = (System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right));
            this._labelSubjectRead.Location = new System.Drawing.Point(3, 44);
            this._labelSubjectRead.Name = "_labelSubjectRead";
            this._labelSubjectRead.Size = new System.Drawing.Size(86, 13);
            this._labelSubjectRead.TabIndex = 2;
            this._labelSubjectRead.Text = "_Subject:";
            // 
            // _labelTo
            // 
            this._labelTo.Anchor = (System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right));
            this._labelTo.Location = new System.Drawing.Point(3, 25);
            this._labelTo.Name = "_labelTo";
            this._labelTo.Size = new System.Drawing.Size(86, 13);
            this._labelTo.TabIndex = 1;
            this._labelTo.Text = "_To:";
            // 
            // _labelSentRead
            // 
            this._labelSentRead.Anchor = (System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right));
            this._labelSentRead.Location = new System.Drawing.Point(209, 6);
            this._labelSentRead.Name = "_labelSentRead";
            this._labelSentRead.Size = new System.Drawing.Size(71, 13);
            this._labelSentRead.TabIndex = 1;
            this._labelSentRead.Text = "_Sent:";
            this._labelSentRead.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // _textSentRead
            // 
            this._textSentRead.Anchor = (System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right));
            this._textSentRead.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this._textSentRead.Location = new System.Drawing.Point(286, 6);
            this._textSentRead.Name = "_textSentRead";
            this._textSentRead.ReadOnly = true;
            this._textSentRead.Size = new System.Drawing.Size(140, 13);
            this._textSentRead.TabIndex = 2;
            this._textSentRead.Text = "Wed 12/30/2099 12:59 AM";
            this._textSentRead.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // _textSubjectRead
            // 
            this._textSubjectRead.Anchor = (System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right));
            this._textSubjectRead.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this._textSubjectRead.Location = new System.Drawing.Point(3, 44);
            this._textSubjectRead.Name = "_textSubjectRead";
            this._textSubjectRead.Size = new System.Drawing.Size(423, 13);
            this._textSubjectRead.TabIndex = 4;
            this._textSubjectRead.Text = "Subject";
            this._textSubjectRead.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.TextSubjectRead_KeyPress);
            // 
            // _textToRead
            // 
            this._textToRead.Anchor = (System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right));
            this._textToRead.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this._textToRead.Location = new System.Drawing.Point(3, 25);
            this._textToRead.Name = "_textToRead";
            this._textToRead.ReadOnly = true;
            this._textToRead.Size = new System.Drawing.Size(423, 13);
            this._textToRead.TabIndex = 3;
            this._textToRead.Text = "Recipient(s)";
            // 
            // _textFromRead
            // 
            this._textFromRead.Anchor = (System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right));
            this._textFromRead.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this._textFromRead.Location = new System.Drawing.Point(3, 6);
            this._textFromRead.Name = "_textFromRead";
            this._textFromRead.ReadOnly = true;
            this._textFromRead.Size = new System.Drawing.Size(200, 13);
            this._textFromRead.TabIndex = 0;
            this._textFromRead.Text = "Sender";
            // 
            // _panelAudio
            // 
            this._panelAudio.Controls.Add(this._audioControl);
            this._panelAudio.Dock = System.Windows.Forms.DockStyle.Top;
            this._panelAudio.Location = new System.Drawing.Point(0, 181);
            this._panelAudio.Name = "_panelAudio";
            this._panelAudio.Padding = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this._panelAudio.Size = new System.Drawing.Size(525, 35);
            this._panelAudio.TabIndex = 3;
            // 
            // _labelFlags
            // 
            this._labelFlags.Dock = System.Windows.Forms.DockStyle.Fill;
            this._labelFlags.Location = new System.Drawing.Point(5, 5);
            this._labelFlags.Name = "_labelFlags";
            this._labelFlags.Padding = new System.Windows.Forms.Padding(3);
            this._labelFlags.Size = new System.Drawing.Size(517, 47);
            this._labelFlags.TabIndex = 0;
            this._labelFlags.Text = "_This voice message was marked Private.\r\n_This voice message was marked Urgent.";
            // 
            // _panelFlags
            // 
            this._panelFlags.Controls.Add(this._labelFlags);
            this._panelFlags.Dock = System.Windows.Forms.DockStyle.Top;
            this._panelFlags.Location = new System.Drawing.Point(0, 0);
            this._panelFlags.Name = "_panelFlags";
            this._panelFlags.Padding = new System.Windows.Forms.Padding(5, 5, 3, 5);
            this._panelFlags.Size = new System.Drawing.Size(525, 57);
            this._panelFlags.TabIndex = 0;
            // 
            // VMForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._panelAudio);
            this.Controls.Add(this._splitCtrlRead);
            this.Controls.Add(this._panelCompose);
            this.Controls.Add(this._panelFlags);
            this.Name = "VMForm";
            this.Size = new System.Drawing.Size(525, 252);
            this.FormRegionClosed += new System.EventHandler(this.VMForm_FormRegionClosed);
            this.FormRegionShowing += new System.EventHandler(this.VMForm_FormRegionShowing);
            this._panelCompose.ResumeLayout(false);
            this._panelCompose.PerformLayout();
            this._splitCtrlRead.Panel1.ResumeLayout(false);
            this._splitCtrlRead.Panel2.ResumeLayout(false);
            this._splitCtrlRead.Panel2.PerformLayout();
            this._splitCtrlRead.ResumeLayout(false);
            this._panelAudio.ResumeLayout(false);
            this._panelFlags.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Describes the form region to Outlook.
        /// </summary>
        private static void InitializeManifest(Microsoft.Office.Tools.Outlook.FormRegionManifest manifest)
        {
            // The resource manager is keyed by the form type and used only to load the region
            // icon.
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VMForm));
            manifest.Description = "This is the form used to display voice mails from your EvroTro system.";
            manifest.FormRegionName = "VMForm";
            // Replacement makes the region take the place of Outlook's default page for items of
            // its message class.
            manifest.FormRegionType = Microsoft.Office.Tools.Outlook.FormRegionType.Replacement;
            manifest.Icons.Default = ((System.Drawing.Icon)(resources.GetObject("VMForm.Manifest.Icons.Default")));
            manifest.Title = "EvroTro Voice Mail Form";
        }

        #endregion

        /// <summary>
        /// UpdateControls compares this with olFormRegionPreview to lock the subject in the reading
        /// pane.
        /// </summary>
        public Microsoft.Office.Interop.Outlook.OlFormRegionMode OpenMode;

        /// <summary>
        /// The message shown in read mode, null while composing; AudioControl_AudioPathClick
        /// reloads it into the player.
        /// </summary>
        VoiceMessage _vm;
        /// <summary>
        /// True only while AudioControl_FileReadyToSaveEvent is attached to the audio control.
        /// </summary>
        bool _bFileReadyToSaveEventSubscribed;

        /// <summary>
        /// Compose state filled by ExtractComposeInfo and the option properties, and read when
        /// sending.
        /// </summary>
        Mode _mode;
        VoiceMessage _originalVM;
        bool _urgent;
        bool _private;
        bool _returnReceipt;
        bool _includeOriginal;

        /// <summary>
        /// Controls created by InitializeComponent: _panelCompose is hidden in read mode, and
        /// _splitCtrlRead and _panelFlags are hidden in compose mode.
        /// </summary>
        private AudioControl _audioControl;
      private System.Windows.Forms.Panel _panelCompose;
      private System.Windows.Forms.Button _btnSend;
      private System.Windows.Forms.TextBox _textSubjectComp;
      private QuickDialerMailboxChooser _qdToComp;
      private System.Windows.Forms.Label _labelSubjectComp;
      private System.Windows.Forms.SplitContainer _splitCtrlRead;
      private System.Windows.Forms.Label _labelFromRead;
      private System.Windows.Forms.TextBox _textFromRead;
      private System.Windows.Forms.Label _labelSubjectRead;
      private System.Windows.Forms.Label _labelTo;
      private System.Windows.Forms.TextBox _textSubjectRead;
      private System.Windows.Forms.TextBox _textToRead;
      private System.Windows.Forms.Panel _panelAudio;
      private System.Windows.Forms.Label _labelToComp;
      private System.Windows.Forms.Label _labelFlags;
      private System.Windows.Forms.Panel _panelFlags;
      private System.Windows.Forms.TextBox _textSentRead;
      private System.Windows.Forms.Label _labelSentRead;
    }
}
